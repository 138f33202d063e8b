using System;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using I2.Loc;
using UnityEngine;
using Xunit;

/// <summary>Losing balls and failing a stage; the ball lives and their refill.</summary>
public class LivesTests : GameTest
{
    public LivesTests() { StageScene.Register(); }

    static StageUI Ui => StageManager.Instance.ui;

    [Fact]
    public void LosingEveryBallFailsTheStageAndGoldRefillsTheLives()
    {
        StartGame();
        GameManager.Instance.MoveGame();
        StageScene.WaitReady();
        StageScene.LoseBall();
        Assert.Equal(19, Static.s_lifeCount);
        Assert.Equal(4, Ui.balls.balls.Count(b => b.gameObject.activeSelf));
        Assert.Equal("4", Ui.gainGoldText.text);
        Assert.True(StageScene.Ball.isKinematic);
        Assert.Equal(Vector3.zero, StageScene.Ball.transform.position);   // back on the tee
        for (int i = 0; i < 4; i++)
            StageScene.LoseBall();

        FailedUI failed = Ui.failedUI;
        Assert.True(failed.gameObject.activeSelf);
        Assert.Equal("Stage 1", failed.m_textLevel.text);
        Assert.Contains(failed.m_normalDescript.text, Enumerable.Range(2, 4).Select(i => LocalizationManager.GetTermTranslation(string.Format("G_Cheers_{0:000}", i))));
        Assert.Equal(new[] { true, true, false }, new[] { failed.m_buttonReplay.activeSelf, failed.m_buttonAds.activeSelf, failed.m_buttonCost.activeSelf });
        Assert.Equal(15, Static.s_lifeCount);
        Assert.InRange(Static.s_lifeTime - Static.NowTime(), 5 * 300 - 2, 5 * 300);

        failed.OnUseCoinForFullLives(100);
        Assert.Equal(900, Static.s_goldCount);
        Assert.Equal(20, Static.s_lifeCount);
        Assert.Equal(new[] { true, false, false }, new[] { failed.m_buttonReplay.activeSelf, failed.m_buttonAds.activeSelf, failed.m_buttonCost.activeSelf });
        failed.Restart();
        StageScene.WaitReady();
        Assert.Equal(5, StageManager.Instance.GetHitCount());
        Ui.balls.SetBallCount(2, false);   // without animation, every icon past the count goes at once
        Assert.Equal(2, Ui.balls.balls.Count(b => b.gameObject.activeSelf));
        AssertNoErrors();
    }

    /// <summary>The last two lives lost: the dialog offers the ad and the gold refill, and the gold refills them.</summary>
    [Fact]
    public void LosingTheLastLivesOffersARefillAndGoldBuysIt()
    {
        StartGame();
        Static.s_lifeCount = 2;
        Static.s_lifeTime = (int)Static.NowTime() + 18 * 300;
        GameManager.Instance.MoveGame();
        StageScene.WaitReady();
        FailedUI failed = Ui.failedUI;
        failed.m_descFailed = new[] { failed.m_descFailed[0] };   // a dialog with one message: SetDesc(1) shows none
        Assert.Equal(2, StageManager.Instance.GetHitCount());
        StageScene.LoseBall();
        StageScene.LoseBall();
        Assert.True(failed.gameObject.activeSelf);
        Assert.Equal(new[] { false, true, true }, new[] { failed.m_buttonReplay.activeSelf, failed.m_buttonAds.activeSelf, failed.m_buttonCost.activeSelf });

        failed.OnUseCoinForFullLives(100);
        Assert.Equal(new[] { 900, 20 }, new[] { Static.s_goldCount, Static.s_lifeCount });
        Assert.Equal(new[] { true, false, false }, new[] { failed.m_buttonReplay.activeSelf, failed.m_buttonAds.activeSelf, failed.m_buttonCost.activeSelf });
        AssertNoErrors();
    }

    /// <summary>
    /// On the title: one life comes back each 5 minutes; leaving the app schedules the "lives full"
    /// notification; the refill by gold took no gold (LifeTimer.cs:286) and the one by ad threw on
    /// the title, where there is no StageManager (LifeTimer.cs:237).
    /// </summary>
    [Theory]
    [InlineData(false, 900)]
    [InlineData(true, 1000)]
    public void LivesComeBackWithTimeAndTheTitleRefillsThem(bool byAd, int gold)
    {
        StartGame();
        LifeTimer lives = LifeTimer.Instance;
        for (int i = 0; i < 3; i++)
            lives.OnReduceLife();   // three balls lost
        Engine.RunSeconds(1.1f);
        Assert.Equal("x17", lives.m_ballCountText.text);
        Assert.Matches("0[45]:[0-5][0-9]", lives.m_timerText.text);

        Static.s_lifeTime -= 5 * 60;   // five minutes later
        Engine.RunSeconds(1.1f);
        Assert.Equal("x18", lives.m_ballCountText.text);
        Engine.SendApplicationPause(true);
        ScheduledNotification full = NotificationManager.Scheduled.Single(n => n.id == 2);
        Assert.InRange((full.fireTime - DateTime.Now).TotalSeconds, 2 * 300 - 3, 2 * 300 + 1);

        if (byAd)
            lives.OnShowAdsForFullLives();
        else
            lives.OnUseCoinForFullLives(100);
        Engine.RunSeconds(1.1f);
        Assert.Equal(new[] { "x20", "FULL", gold.ToString("N0") }, new[] { lives.m_ballCountText.text, lives.m_timerText.text, TitleUI.Instance.m_textGold.text });
        AssertNoErrors();
        NewProcess();
        StartGame();
        Assert.Equal(new[] { 20, gold }, new[] { Static.s_lifeCount, Static.s_goldCount });
    }
}
