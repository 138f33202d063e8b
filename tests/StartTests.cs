/*
 * Checks start-up: the first launch's starting gold, items and notifications, the reload of saved
 * progress after NewProcess, and the daily bonus that StartGame opens from two saved PlayerPrefs
 * entries. SaveLastClaim writes the last claim time and the streak count encrypted with DGCipher,
 * and SavedCount reads the count back the same way. This lets tests set and check the bonus state
 * around StartGame without going through the popup.
 */
using System.Linq;
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using Xunit;

/// <summary>The start: Intro to the title, first launch, saved progress and the daily bonus.</summary>
public class StartTests : GameTest
{
    /// <summary>
    /// The popup's first child carries the Animator, whose playing state names the day shown.
    /// </summary>
    static Animator BonusAnimator => GameManager.Instance.m_popDailyBonus.transform.GetChild(0).GetComponent<Animator>();

    static void SaveLastClaim(long hoursAgo, int count)
    {
        // Stores the claim time as NowTime minus the hours in seconds; for example, 30 hours ago
        // is NowTime() - 108000.
        PlayerPrefs.SetString("DailyBonusTimer", DGCipher.EncryptXOR((Static.NowTime() - hoursAgo * 3600).ToString()));
        PlayerPrefs.SetString("DailyBonusCount", DGCipher.EncryptXOR(count.ToString()));
        // Saving before StartGame makes the entries available to the next start.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Decrypts and parses the saved streak count.
    /// </summary>
    static int SavedCount => int.Parse(DGCipher.DecryptXOR(PlayerPrefs.GetString("DailyBonusCount", "")));

    [Fact]
    public void FirstLaunchGivesStartingItemsAndASecondStartLoadsThem()
    {
        StartGame();
        Assert.Equal("Main", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal(1000, Static.s_goldCount);
        Assert.Equal("1,000", TitleUI.Instance.m_textGold.text);
        Assert.Single(Static.s_itemHead);
        Assert.Equal(Static.s_headIndex, Static.s_itemHead[0].m_index);
        Assert.Contains(2, NotificationManager.Cancelled);
        Assert.True(OneSignal.Subscription);
        Assert.True(GameManager.Instance.m_popDailyBonus.activeSelf);
        Assert.True(BonusAnimator.IsPlaying("POP_Daily (1)"));
        Assert.Contains(NotificationManager.Scheduled, n => n.id == 0);
        // Keeps the worn item indices to compare after the restart.
        int head = Static.s_headIndex, body = Static.s_bodyIndex, stick = Static.s_stickIndex;

        NewProcess();
        StartGame();
        Assert.Equal(1000, Static.s_goldCount);
        Assert.Equal(new[] { head, body, stick }, new[] { Static.s_headIndex, Static.s_bodyIndex, Static.s_stickIndex });
        Assert.Equal(stick, Static.s_itemStick.Single().m_index);
        // The second start comes right after the first, inside 24 hours, so the bonus stays
        // closed.
        Assert.False(GameManager.Instance.m_popDailyBonus.activeSelf);
        AssertNoErrors();
    }

    [Fact]
    public void TheNextDayIsDueBetween24And48HoursAndItsButtonPays()
    {
        StartGame();
        NewProcess();
        // Thirty hours with a count of 1 falls in the 24–48 hour window, so day 2 opens and the
        // count is saved as 2.
        SaveLastClaim(30, 1);
        StartGame();
        Assert.True(BonusAnimator.IsPlaying("POP_Daily (2)"));
        Assert.Equal(2, SavedCount);

        PopDailyBonus bonus = BonusAnimator.GetComponent<PopDailyBonus>();
        // Gives 200 gold and one cube, then closes; 1000 + 200 shows as 1,200, and both values
        // survive the restart below.
        bonus.GiveCoinBonus(200);
        bonus.GiveCubeBonus(1);
        bonus.OnClose();
        Assert.Equal("1,200", TitleUI.Instance.m_textGold.text);
        Assert.False(GameManager.Instance.m_popDailyBonus.activeSelf);
        NewProcess();
        StartGame();
        Assert.Equal(1200, Static.s_goldCount);
        Assert.Equal(1, Static.s_cubeCount);
    }

    [Theory]
    [InlineData(10, 3, false, 3)]   // within 24 hours nothing opens and nothing is saved
    [InlineData(50, 3, true, 1)]    // after 48 hours the streak starts again at day 1
    public void TheBonusFollowsTheTimeSinceTheLastClaim(long hoursAgo, int count, bool opens, int savedCount)
    {
        SaveLastClaim(hoursAgo, count);
        StartGame();
        Assert.Equal(opens, GameManager.Instance.m_popDailyBonus.activeSelf);
        Assert.Equal(savedCount, SavedCount);
    }

    [Fact]
    public void AfterDay7TheNextRewardStillWaits24Hours()
    {
        // A count of 6 opens day 7, after which the saved count wraps to 0.
        SaveLastClaim(30, 6);
        StartGame();
        Assert.True(BonusAnimator.IsPlaying("POP_Daily (7)"));
        Assert.Equal(0, SavedCount);

        NewProcess();
        // The next start is inside 24 hours, so nothing opens even though the count is 0.
        StartGame();
        Assert.False(GameManager.Instance.m_popDailyBonus.activeSelf);

        NewProcess();
        // Thirty hours later, a count of 0 opens day 1.
        SaveLastClaim(30, 0);
        StartGame();
        Assert.True(BonusAnimator.IsPlaying("POP_Daily (1)"));
    }
}
