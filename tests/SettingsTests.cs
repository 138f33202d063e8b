/*
 * Covers the settings popup, cloud save and load, pausing a round, and the rating popup. Each test
 * builds the title or a stage round itself, acts on it, and often calls NewProcess and then Title
 * again, so the later checks can only pass if the values were saved. SetProgress and
 * AssertProgress work as a pair: a cloud save is taken after SetProgress(true), SetProgress(false)
 * then overwrites every checked value, and AssertProgress proves the load brought each one back.
 * Stage builds the pause button and its popup by hand and returns the PauseChecker that two tests
 * drive.
 */
using Assets.SimpleAndroidNotifications;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Settings, cloud save and load, pause and resume, and the popups around them.</summary>
public class SettingsTests : GameTest
{
    /// <summary>
    /// Read through TitleMap on every use, so after NewProcess it gives the popup of the new
    /// process, not a stale one.
    /// </summary>
    static PopSetting Setting => TitleMap.Setting;
    /// <summary>
    /// The tests use index 0 as the flag that is on by default, and index 1 as the flag that
    /// switches the language to Korean.
    /// </summary>
    static Toggle Flag(int i) => Setting.m_flagParent.GetChild(i).GetComponent<Toggle>();

    /// <summary>
    /// Registering the title map before StartGame is repeated after each NewProcess, so the fresh
    /// process builds the same title.
    /// </summary>
    void Title()
    {
        TitleMap.Register();
        StartGame();
    }

    [Fact]
    public void ASettingIsSavedAndReloaded()
    {
        Title();
        TitleMap.OpenSetting();
        Assert.True(Setting.m_sound.isOn && Setting.m_notifications.isOn && Flag(0).isOn && !Flag(1).isOn);
        Assert.Equal("Facebook Login", Setting.m_facebookLogInOut.text);

        // Setting isOn raises each toggle's onValueChanged, which is why volume, subscription,
        // language and notification cancelling change here with no further calls.
        Setting.m_sound.isOn = false;
        Setting.m_notifications.isOn = false;
        Flag(1).isOn = true;
        Assert.Equal(0f, AudioListener.volume);
        Assert.False(OneSignal.Subscription);
        // A count of 1 shows that turning notifications off cancelled the scheduled ones exactly
        // once.
        Assert.Equal(1, NotificationManager.CancelAllCount);
        Assert.Equal("페이스북 로그인", Setting.m_facebookLogInOut.text);
        Setting.OnShowAchieve();
        Assert.Equal(new[] { "achievements" }, Engine.socialUI);

        // From here, the volume, subscription and language can only come from what the toggles
        // saved.
        NewProcess();
        Title();
        Assert.Equal(0f, AudioListener.volume);
        Assert.False(OneSignal.Subscription);
        Assert.Equal("Korean", LocalizationManager.CurrentLanguage);
        TitleMap.OpenSetting();
        Assert.True(!Setting.m_sound.isOn && !Setting.m_notifications.isOn && Flag(1).isOn);
        Assert.Equal("페이스북 로그인", Setting.m_facebookLogInOut.text);
        AssertNoErrors();
    }

    /// <summary>Progress in each of the five records and a flag: made (true) or not (false).</summary>
    static void SetProgress(bool made)
    {
        // Every value written with made false differs from the one AssertProgress expects (for
        // example gold 0 against 4321, medal -1 against 2, head level 1 against 5), so a load that
        // skipped any record would fail.
        Static.s_goldCount = made ? 4321 : 0;
        Static.s_mapData[4].SetData(made, made ? 2 : -1, made ? 7 : 0);
        Static.s_achieveData[0] = made;
        Static.s_themeOpenData[0].SetData(made, made ? 1 : -1, 0, made);
        Static.s_itemHead[0].m_level = made ? 5 : 1;
        PlayerPrefs.SetInt("IsDoneTutorial", made ? 1 : 0);
    }

    static void AssertProgress()
    {
        Assert.Equal(4321, Static.s_goldCount);
        Assert.Equal(2, Static.s_mapData[4].GetMedalIndex());
        Assert.Equal(7, Static.s_mapData[4].GetPlayCount());
        Assert.True(Static.s_achieveData[0]);
        Assert.True(Static.s_themeOpenData[0].GetIsOpen() && Static.s_themeOpenData[0].GetIsPlayHard());
        Assert.Equal(5, Static.s_itemHead[0].m_level);
        Assert.Equal(1, PlayerPrefs.GetInt("IsDoneTutorial", 0));
    }

    [Fact]
    public void ACloudSaveThenLoadBringsTheFiveRecordsBack()
    {
        Title();
        SetProgress(true);
        TitleMap.OpenSetting();
        Setting.OnCloudSave();
        PopCloudAsk ask = TitleMap.Ask;
        Assert.Equal(LocalizationManager.GetTermTranslation("golf_078"), ask.m_textDesc.text);
        ask.m_btnYes.onClick.Invoke();
        // Answering yes must close both the question and the save spinner.
        Assert.False(Setting.m_popCloudAsk.activeSelf || Setting.m_loadingSave.activeSelf);

        SetProgress(false);
        Setting.OnCloudLoad();
        ask = TitleMap.Ask;
        Assert.Equal(LocalizationManager.GetTermTranslation("golf_079"), ask.m_textDesc.text);
        ask.m_btnYes.onClick.Invoke();
        // Two frames give the load time to apply before the records are read.
        Engine.Frames(2);
        AssertProgress();

        NewProcess();
        Title();
        AssertProgress();
        TitleMap.OpenSetting();
        Assert.False(Setting.m_btnLoad.activeSelf);
        AssertNoErrors();
    }

    [Fact]
    public void ALoadWithNoCloudSaveHidesTheSpinner()
    {
        Title();
        TitleMap.OpenSetting();
        Setting.OnLoad();
        Assert.False(Setting.m_loadingLoad.activeSelf);
        // The gold stays at the starting 1000 because nothing was loaded.
        Assert.Equal(1000, Static.s_goldCount);
    }

    /// <summary>A round of stage 1 with the pause button and its popup, as the "Game" scene holds them.</summary>
    PauseChecker Stage()
    {
        StageScene.Register();
        StartGame();
        GameManager.Instance.MoveGame();
        StageScene.WaitReady();
        StageManager.Instance.light = Scenes.Make<Light>("Light", null);
        PopPause pop = Scenes.Make<PopPause>("PopPause", Scenes.Make<Animator>("PausePanel", null).transform);
        pop.m_toggleSound = Scenes.Make<Toggle>("Sound", pop.transform);
        // The listeners are wired here so that setting isOn later reaches OnSetSound and
        // OnSetShadow.
        pop.m_toggleSound.onValueChanged.AddListener(pop.OnSetSound);
        pop.m_toggleShadow = Scenes.Make<Toggle>("Shadow", pop.transform);
        pop.m_toggleShadow.onValueChanged.AddListener(pop.OnSetShadow);
        pop.m_shadowSwitch = Scenes.Make<ShadowSwitch>("ShadowSwitch", null);
        // The popup starts hidden, so a pause has to show it.
        pop.gameObject.SetActive(false);
        PauseChecker checker = Scenes.Make<PauseChecker>("PauseButton", null);
        checker.m_pausePop = pop.gameObject;
        return checker;
    }

    [Fact]
    public void LeavingTheAppPausesTheRoundAndClosingThePopupResumesIt()
    {
        PauseChecker checker = Stage();
        Static.s_lifeCount = 3;
        // Three lives with a refill 600 seconds ahead means the lives are not full, so going to
        // the background schedules notification 2.
        Static.s_lifeTime = (int)Static.NowTime() + 600;
        Engine.SendApplicationPause(true);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(checker.m_pausePop.transform.parent.GetComponent<Animator>().IsPlaying("POP_on"));
        Assert.Contains(NotificationManager.Scheduled, n => n.id == 2);

        // Back after more than 10 seconds: an interstitial, and the lives notification is cancelled.
        Static.s_playTime -= 11;
        Engine.SendApplicationPause(false);
        Assert.Equal(1, GoogleMobileAds.Api.InterstitialAd.ShownCount);
        Assert.DoesNotContain(NotificationManager.Scheduled, n => n.id == 2);

        PopPause pop = checker.m_pausePop.GetComponent<PopPause>();
        // Activating the popup and running one frame lets it start up before its toggles are
        // changed.
        pop.gameObject.SetActive(true);
        Engine.Frame();
        pop.m_toggleSound.isOn = false;
        pop.m_toggleShadow.isOn = false;
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(LightShadows.None, StageManager.Instance.light.shadows);
        // Closing the popup must undo the pause's time scale of 0.
        pop.OnClosePause();
        Assert.Equal(1f, Time.timeScale);
        AssertNoErrors();
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void LeavingThroughThePausePopupRunsTimeAgain(bool toTitle)
    {
        PauseChecker checker = Stage();
        // Both ways out of the pause popup must set the time scale back to 1. The three seconds
        // let the restart or the change of scene finish.
        checker.OnPause();
        PopPause pop = checker.m_pausePop.GetComponent<PopPause>();
        if (toTitle)
            pop.MoveTitle();
        else
            pop.Restart();
        Engine.RunSeconds(3);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(toTitle ? TitleUI.Instance != null : !StageManager.Instance.m_isPause);
    }

    [Fact]
    public void RatingFromTheClearScreenOpensTheStorePage()
    {
        Stage();
        // Selecting stage 9 and then restarting from the clear screen brings up the rating popup
        // that is checked below.
        GameManager.Instance.SelectStage(9);
        StageManager.Instance.ui.clearUI.Restart();
        PopRate rate = StageManager.Instance.ui.ratePop;
        Assert.True(rate.gameObject.activeSelf);
        rate.m_btnRate.onClick.Invoke();
        Assert.False(rate.gameObject.activeSelf);
        Assert.Equal(new[] { Define._rateUrl }, Engine.openedURLs);
        Assert.False(Static.IsShowReviewPop2(40));
        AssertNoErrors();
    }
}
