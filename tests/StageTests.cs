using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>A normal stage, from the map's stage button to the clear screen and its buttons.</summary>
public class StageTests : GameTest
{
    public StageTests() { StageScene.Register(); }

    static StageUI Ui => StageManager.Instance.ui;

    static void PlayStage(int index)
    {
        GameManager.Instance.SelectStage(index);
        GameManager.Instance.MoveGame();
        StageScene.PlayToClear();
    }

    [Fact]
    public void AStageIsPlayedFromTheMapToTheClearScreen()
    {
        StartGame();
        GameManager.Instance.SelectStage(0);   // the map's stage button
        GameManager.Instance.MoveGame();
        Assert.Equal("1", GameManager.Instance.m_stageSwitcher.m_textStageNum.text);
        StageScene.WaitReady();
        Assert.True(Ui.tutorialParent.activeSelf);
        Assert.Equal("5", Ui.gainGoldText.text);
        Assert.Equal(5, Ui.balls.balls.Count(b => b.gameObject.activeSelf));

        StageScene.Aim();
        Transform line = Object.FindObjectOfType<SlingShot>().transform.GetChild(0);
        Assert.Equal(20 + 3 + 5, line.childCount);   // steps, plus the three level-1 items worn, plus 5
        StageScene.Release();
        Assert.Equal((1 + 100 * 0.05f * 640 / 720) * 8, StageScene.Ball.velocity.x, 3);   // the 100 px drag on a 720 px screen
        StageScene.HoleIn();
        Assert.Same(Ui.flagImages[1], Ui.stageFlags[0].sprite);
        Engine.RunUntil(() => Ui.clearUI.gameObject.activeSelf);

        Assert.True(Ui.clearUI.m_medals[2].activeSelf);
        Assert.Equal(new[] { "Stage 1", "+5" }, new[] { Ui.clearUI.m_textLevel.text, Ui.clearUI.m_textGold.text });
        Assert.Equal(1005, Static.s_goldCount);
        AssertNoErrors();

        NewProcess();
        StartGame();
        Assert.Equal(new[] { 1, 2, 1, 1005 }, new[] { Static.s_highLevel, Static.s_mapData[0].GetMedalIndex(), Static.s_mapData[0].GetPlayCount(), Static.s_goldCount });
    }

    /// <summary>Share on the clear screen writes the picture and starts one send-intent with the text and the file.</summary>
    [Fact]
    public void SharingTheClearScreenSendsThePicture()
    {
        StartGame();
        PlayStage(2);
        Ui.clearUI.OnShare(Camera.main);

        string file = Application.persistentDataPath + "/image.png";
        Texture2D picture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
        Assert.True(picture.LoadImage(System.IO.File.ReadAllBytes(file)));
        Assert.Equal(new[] { 1280, 720 }, new[] { picture.width, picture.height });
        AndroidJavaObject chooser = Assert.Single(AndroidJavaObject.startedActivities);
        AndroidJavaObject send = (AndroidJavaObject)chooser.values["android.intent.extra.INTENT"];
        Assert.Equal(new object[] { Define._shareText, "android.intent.action.SEND", "image/*", Define._shareText, file },
            new[] { chooser.values["android.intent.extra.TITLE"], send.values["action"], send.values["type"],
                send.values["android.intent.extra.TEXT"], ((AndroidJavaObject)send.values["android.intent.extra.STREAM"]).values["path"] });
        AssertNoErrors();
    }

    [Fact]
    public void TheClearScreensButtons()
    {
        StartGame();
        PlayStage(0);
        Ui.clearUI.GetDoubleCoin(null);
        Assert.Equal(1000 + 5 + 5, Static.s_goldCount);

        Static.s_playCount = 4;
        Ui.clearUI.NextStage();
        Assert.Equal(1, InterstitialAd.ShownCount);   // the fifth play
        StageScene.PlayToClear();
        Assert.Equal("Stage 2", Ui.clearUI.m_textLevel.text);
        Assert.False(Ui.tutorialParent.activeSelf);   // the first stage only

        Ui.clearUI.Restart();
        StageScene.WaitReady();
        Assert.Equal("4", Ui.gainGoldText.text);       // one play more: one share less
        StageScene.PlayToClear();
        Assert.Equal(1000 + 10 + 5 + 4, Static.s_goldCount);

        Ui.clearUI.MoveTitle();
        Engine.RunUntil(() => TitleUI.Instance != null);
        Assert.Equal(2, InterstitialAd.ShownCount);
        Assert.Null(StageManager.Instance);

        // From stage 5 on, the endless popup shows once, before the next stage.
        PlayStage(4);
        Ui.clearUI.NextStage();
        Assert.True(Ui.infinitePop.gameObject.activeSelf);
        Ui.infinitePop.m_btnClose.onClick.Invoke();
        StageScene.PlayToClear();
        Assert.Equal("Stage 6", Ui.clearUI.m_textLevel.text);
        Ui.clearUI.NextStage();
        Assert.False(Ui.infinitePop.gameObject.activeSelf);
        AssertNoErrors();
    }

    /// <summary>Stage 3 blows 2 to the right; the ball then comes to rest on the ground.</summary>
    [Theory]
    [InlineData(0, 2f, 4)]   // no skill: the stopped ball is lost
    [InlineData(1, 2f, 5)]   // BackSpin: the ball gets one push back instead
    [InlineData(2, 1f, 4)]   // WeakWind: one unit less wind
    public void ASkillChosenOnTheTitleActsInTheStage(int skill, float wind, int ballsLeft)
    {
        StartGame();
        SkillButtonUI[] buttons = Object.FindObjectsOfType<SkillButtonUI>().OrderBy(b => b.skillIndex).ToArray();
        buttons[skill].Select();
        Assert.Equal(new[] { skill == 0, skill == 1, skill == 2 }, buttons.Select(b => b.highlightObject.activeSelf));
        GameManager.Instance.SelectStage(2);
        GameManager.Instance.MoveGame();
        StageScene.WaitReady();
        Assert.Equal(wind, Physics.gravity.x);

        StageScene.Aim();
        StageScene.Release();
        Rigidbody ball = StageScene.Ball;
        Engine.RunUntil(() => Camera.main.WorldToViewportPoint(ball.transform.position).y > 0);   // in view again after the swing
        Engine.SendMessage(ball.gameObject, "OnCollisionStay", new Collision(Object.FindObjectOfType<HoleManager>().GetComponent<Collider>(), ball.transform.position));
        ball.velocity = Vector3.zero;
        Engine.Frame();
        Assert.Equal(skill == 1 ? 1f : 0f, Mathf.Abs(ball.velocity.x));
        Engine.RunSeconds(0.5f);
        Assert.Equal(ballsLeft, StageManager.Instance.GetHitCount());
        AssertNoErrors();
    }

    /// <summary>Ball.cs:54 tested Count > index, true for -1: a worn stick missing from the owned list threw.</summary>
    [Fact]
    public void AWornStickMissingFromTheOwnedListStillPlays()
    {
        StartGame();
        Static.s_stickIndex = (Static.s_itemStick[0].m_index + 1) % Scenes.ModelCount;
        PlayStage(0);
        AssertNoErrors();
    }

    /// <summary>
    /// A stage's props: a real-time tween (10 s, white to black) runs from its start (Tween.cs:21
    /// jumped to its end at once), and a bunker lets go of StageManager.nextAction when the stage
    /// is left (BunkerArea.cs:22 unsubscribed in a Destroy() no one calls).
    /// </summary>
    [Fact]
    public void TheStagesPropsRunFromTheirStartAndLetGoWhenTheStageIsLeft()
    {
        StartGame();
        Engine.RunSeconds(60);   // a minute on the map
        GameManager.Instance.MoveGame();
        StageScene.WaitReady();
        Engine.RunSeconds(3);
        Assert.InRange(Object.FindObjectOfType<ColorChanger>().GetComponent<Image>().color.r, 0.4f, 0.6f);
        Transform rail = Object.FindObjectOfType<SplineDecorator>().transform;
        Assert.Equal(3, rail.childCount);
        Assert.True((rail.GetChild(1).position - new Vector3(1.5f, 0.75f, 0)).magnitude < 1e-4f);
        Assert.True((rail.GetChild(2).position - new Vector3(3, 0, 0)).magnitude < 1e-4f);

        StageScene.PlayToClear();
        Ui.clearUI.NextStage();
        StageScene.WaitReady();
        Assert.All(StageManager.nextAction.GetInvocationList(), d => Assert.True((Object)d.Target != null));
        AssertNoErrors();
    }
}
