using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Hard stages and the theme they open; endless mode, its continue and leaderboard.</summary>
public class HardInfiniteTests : GameTest
{
    public HardInfiniteTests() { StageScene.Register(); }

    static StageUI Ui => StageManager.Instance.ui;

    static (bool, int, int, bool) Theme0 => (Static.s_themeOpenData[0].GetIsOpen(), Static.s_themeOpenData[0].GetMedalIndex(),
        Static.s_themeOpenData[0].GetPlayCount(), Static.s_themeOpenData[0].GetIsPlayHard());

    static void ToTitle()
    {
        Engine.RunUntil(() => TitleUI.Instance != null);
        Engine.RunSeconds(2);
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
        Assert.Null(StageManager.Instance);
    }

    /// <summary>The hard branch of StageManager.NextStage also reloaded the stage after the title (:1339).</summary>
    [Fact]
    public void AHardClearOpensItsTheme()
    {
        StartGame();
        // Stages 1-20 with the top medal: the block's achievement is reported. Theme 1 (stages
        // 21-40) is closed, so stage 20's next goes to the title, which opens its popup.
        GameManager.Instance.MoveGame();
        for (int i = 0; i < 20; i++)
        {
            if (i > 0)
                StageManager.Instance.NextStage();   // the clear screen's next, past its popups
            StageScene.PlayToClear();
        }
        double achieved = 0;
        Social.LoadAchievements(a => achieved = a[0].percentCompleted);
        Assert.Equal(100, achieved);
        Ui.clearUI.NextStage();
        Ui.ratePop.m_btnClose.onClick.Invoke();   // the review popup shows first, once
        ToTitle();
        Assert.True(Static.s_isOpenThemePop);

        GameManager.Instance.selectedHellStage = 0;
        GameManager.Instance.PlayHard();
        Assert.Equal("20.5", GameManager.Instance.m_stageSwitcher.m_textStageNum.text);
        StageScene.WaitReady();
        Assert.Equal("10", Ui.gainGoldText.text);
        StageScene.PlayToClear();
        Assert.Equal(new[] { "Stage 20.5", "+10" }, new[] { Ui.clearUI.m_textLevel.text, Ui.clearUI.m_textGold.text });
        Assert.Equal((true, 2, 1, true), Theme0);   // open, top medal, one play, by the hard stage
        Ui.clearUI.NextStage();
        Ui.infinitePop.m_btnClose.onClick.Invoke();   // the endless popup's turn
        ToTitle();
        AssertNoErrors();

        NewProcess();
        StartGame();
        Assert.Equal((true, 2, 1, true), Theme0);
        Assert.All(Static.s_mapData.Take(20), map => Assert.Equal(2, map.GetMedalIndex()));
        Assert.Equal(1000 + 10 * 5 + 10 * 10 + 10, Static.s_goldCount);
    }

    /// <summary>A stage chosen on the map after a hard stage is a normal stage.</summary>
    [Fact]
    public void AStageChosenOnTheMapAfterAHardStageIsNormal()
    {
        StartGame();
        GameManager.Instance.selectedHellStage = 0;
        GameManager.Instance.PlayHard();
        StageScene.WaitReady();
        StageScene.PlayToClear();
        Ui.clearUI.NextStage();
        ToTitle();

        GameManager.Instance.SelectStage(20);   // the map's stage button
        GameManager.Instance.MoveGame();
        Assert.Equal("21", GameManager.Instance.m_stageSwitcher.m_textStageNum.text);
        StageScene.WaitReady();
        Assert.Equal("21", Ui.stageSceneSwitcher.m_textStageNum.text);
        AssertNoErrors();
    }

    /// <summary>Waits until the current stage is gone: the next round's scene has loaded.</summary>
    static void NextScene()
    {
        HoleManager stage = Object.FindObjectOfType<HoleManager>();
        Engine.RunUntil(() => stage == null);
        StageScene.WaitReady();
    }

    static string PlayRound()
    {
        string name = Object.FindObjectOfType<HoleManager>().name;
        StageScene.Aim();
        StageScene.Release();
        StageScene.HoleIn();
        NextScene();
        return name;
    }

    static ContinueUI LoseRun()
    {
        for (int i = 0; i < 3; i++)
            StageScene.LoseBall();
        Engine.RunUntil(() => Ui.continueUI2.gameObject.activeSelf);   // signed in: with the leaderboard
        return Ui.continueUI2;
    }

    static string[] Shown(ContinueUI c) => new[] { c.m_textLevel.text, c.m_textGold.text, c.m_textContinueGold.text,
        c.m_ranksParent.childCount.ToString(), c.m_myRank.m_score.text, c.m_buttonAds.activeSelf.ToString() };

    /// <summary>The last pool (ten L3 stages from round 5 on) is shuffled again once it is used up.</summary>
    [Fact]
    public void AnEndlessRunGoesOnPastTheLastPool()
    {
        StartGame();
        GameManager.Instance.PlayInfinite();
        StageScene.WaitReady();
        string[] stages = Enumerable.Range(0, 14).Select(i => PlayRound()).ToArray();
        Assert.All(stages.Skip(4), name => Assert.Equal("L3(Clone)", name));
        Assert.Equal("L3(Clone)", Object.FindObjectOfType<HoleManager>().name);
        Assert.Equal(14, StageManager.Instance.InfiniteCount);
        AssertNoErrors();
    }

    /// <summary>
    /// Five rounds climb the pools (L1, L1+L2, L2, L2+L3, L3); the run is continued with gold,
    /// then with an ad, and restarted: Restart starts again from the L1 pool, and the payout is
    /// credited.
    /// </summary>
    [Fact]
    public void EndlessRoundsSetANewBestAndGoldBuysAContinue()
    {
        StartGame();
        GameManager.Instance.PlayInfinite();
        StageScene.WaitReady();
        Assert.Equal(3, Ui.balls.balls.Count(b => b.gameObject.activeSelf));
        string[] stages = Enumerable.Range(0, 4).Select(i => PlayRound()).ToArray();
        Assert.Equal(new[] { "L1(Clone)", "L2(Clone)" }, new[] { stages[0], stages[2] });
        Assert.Equal("L3(Clone)", Object.FindObjectOfType<HoleManager>().name);
        Assert.Equal(4, Static.s_infiniteCount);
        long best = 0;
        Social.LoadScores(HoleInOne.leaderboard_infinite_mode, scores => best = scores.Single().value);
        Assert.Equal(5, best);

        ContinueUI shown = LoseRun();
        Assert.Equal(new[] { "5", "+10", "100", "1", "5", "True" }, Shown(shown));   // payout 1+2+3+4
        shown.OnUseGoldForContinue();
        NextScene();
        Assert.Equal(new[] { 900, 3, 4 }, new[] { Static.s_goldCount, StageManager.Instance.GetHitCount(), StageManager.Instance.InfiniteCount });
        LoseRun().GetDoubleCoin(null);   // a rewarded ad pays the payout once more
        Assert.Equal(910, Static.s_goldCount);
        LifeTimer.Instance.OnShowAdsForContinue();
        NextScene();
        shown = LoseRun();
        Assert.Equal(new[] { "5", "+10", "200", "1", "5", "False" }, Shown(shown));
        shown.Restart();
        NextScene();
        Assert.Equal(920, Static.s_goldCount);   // 1000 - 100 + 10 doubled
        Assert.Equal(0, StageManager.Instance.InfiniteCount);
        Assert.Equal("L1(Clone)", Object.FindObjectOfType<HoleManager>().name);
        AssertNoErrors();

        NewProcess();
        StartGame();
        Assert.Equal(new[] { 4, 920 }, new[] { Static.s_infiniteCount, Static.s_goldCount });
    }
}
