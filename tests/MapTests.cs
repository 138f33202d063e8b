using System.Linq;
using HedgehogTeam.EasyTouch;
using UnityEngine;
using Xunit;

/// <summary>The title map with the saved progress, its drag, and Facebook on it.</summary>
public class MapTests : GameTest
{
    static MapController Map => MapController.Instance;
    static float MapZ => Map.m_mapParent.position.z;
    static Transform Level(int i) => Map.m_mapParent.GetChild(i / 10 + 2).GetChild(i % 10);

    void Title()
    {
        TitleMap.Register();
        StartGame();
        Engine.RunSeconds(3.5f);
    }

    /// <summary>A finger put down, moved dy pixels over `steps` frames, held still `hold` frames and lifted, as EasyTouch reports it.</summary>
    static void Drag(float dy, int steps, int hold)
    {
        Gesture g = new Gesture();
        Vector3 finger = new Vector3(640, 300, 0);
        Engine.SetMouse(finger, true);
        Map.OnTouchStart(g);
        Map.OnDragStart(g);
        for (int i = 0; i < steps + hold; i++)
        {
            Engine.Frame();
            finger.y += i < steps ? dy / steps : 0;
            Engine.SetMouse(finger, true);
            Map.OnDrag(g);
        }
        Engine.SetMouse(finger, false);
        Map.OnDragEnd(g);
        Engine.RunSeconds(3.5f);
    }

    [Fact]
    public void TheMapShowsSavedProgressAndADragFlingsIt()
    {
        Title();
        Static.s_mapData[0].SetData(true, 2, 1);
        Static.s_mapData[1].SetData(true, 0, 3);
        Static.s_themeOpenData[0].SetData(true, 1, 1, true);
        Static.s_highLevel = 25;
        Static.SaveStageData();
        Static.SaveThemeOpenData();
        Static.SaveUserData();
        NewProcess();
        Title();

        Transform gold = Level(0).GetChild(1), bronze = Level(1).GetChild(1), hard = Map.m_hardMapParent.GetChild(0).GetChild(0);
        Assert.Same(GameManager.Instance.m_medals[2], gold.GetComponent<MeshFilter>().mesh);
        Assert.True(gold.gameObject.activeSelf && gold.GetChild(0).gameObject.activeSelf);
        Assert.True(bronze.gameObject.activeSelf && !bronze.GetChild(0).gameObject.activeSelf);
        Assert.False(Level(2).GetChild(1).gameObject.activeSelf);
        Assert.Same(GameManager.Instance.m_medals[1], hard.GetComponent<MeshFilter>().mesh);
        Assert.False(Map.m_hardMapParent.GetChild(1).GetChild(0).gameObject.activeSelf);
        Assert.Equal("Arrow(Clone)", Level(25).GetChild(2).name);
        Assert.Equal(228f, Map.m_ganpan.localPosition.z);
        Assert.Equal(65f - 25 * TitleMap.StageGap, MapZ, 3);
        Assert.Equal(-MapZ + 5f, Map.m_mapCharacter.localPosition.z, 2);

        // An upward stroke pulls the map toward the first stage, and it flings on past the finger.
        float z = MapZ;
        Drag(144, 4, 0);
        Assert.True(MapZ > z + 144 * 55f / 720 + 50, "flung to " + MapZ);
        Assert.Equal(-MapZ + 5f, Map.m_mapCharacter.localPosition.z, 2);
        AssertNoErrors();
    }

    [Fact]
    public void TheCharacterFollowsASmallDragTowardTheNextStages()
    {
        Title();
        float z = MapZ;
        Drag(-72, 2, 3);
        Assert.Equal(z - 72 * 55f / 720, MapZ, 2);
        Assert.Equal(-MapZ + 5f, Map.m_mapCharacter.localPosition.z, 2);
    }

    /// <summary>The warning picket's end runs once: a later run to a stage is not cut short by the idle loop.</summary>
    [Fact]
    public void AfterTheWarningPicketTheCharacterRunsToAStageWithoutIdling()
    {
        Title();
        CharacterAnimation walker = Map.m_mapCharacter.GetComponent<CharacterAnimation>();
        walker.animation = walker.gameObject.AddComponent<Animation>();
        walker.runClip = new AnimationClip { name = "Run" };
        walker.warningClip = new AnimationClip { name = "Warning" };
        walker.idleClip = new[] { new AnimationClip { name = "Idle" } };
        Map.OnShowWarningPicket();
        Engine.RunSeconds(1.5f);
        Assert.True(walker.animation.isPlaying);   // idle after the warning

        Map.MoveMapToLevel(20, 3f);
        Engine.RunSeconds(1.5f);   // the run clip is over, the character still on its way
        Assert.False(walker.animation.isPlaying);
        Engine.RunSeconds(2f);
        Assert.Equal(-MapZ + 5f, Map.m_mapCharacter.localPosition.z, 2);
        Assert.True(walker.animation.isPlaying);   // idle once there
        AssertNoErrors();
    }

    [Fact]
    public void TheFacebookLoginBonusIsGivenOnce()
    {
        StageScene.Register();
        Title();
        Assert.True(TitleUI.Instance.m_facebookBtn.activeSelf && TitleUI.Instance.m_facebookGoldText.activeSelf);
        Map.OnFacebookLogin();
        Assert.Equal(2000, Static.s_goldCount);
        Assert.Equal("2,000", TitleUI.Instance.m_textGold.text);
        Engine.Frames(2);
        Assert.False(TitleUI.Instance.m_facebookBtn.activeSelf);

        // A clear of a new high stage posts it; back on the title the player's face stands there.
        GameManager.Instance.MoveGame();
        StageScene.PlayToClear(() => StageManager.Instance.ui.clearUI.gameObject.activeSelf);
        StageManager.Instance.ui.clearUI.MoveTitle();
        Engine.RunUntil(() => MapController.Instance != null);
        Engine.Frames(2);
        Transform stage = Level(1);
        Assert.Contains(Enumerable.Range(0, stage.childCount), i => stage.GetChild(i).GetComponent<FaceButton>()?.m_isMe == true);

        int gold = Static.s_goldCount;
        TitleMap.Setting.OnFacebookLogInOut();
        Engine.Frames(2);
        Assert.True(TitleUI.Instance.m_facebookBtn.activeSelf);
        Assert.False(TitleUI.Instance.m_facebookGoldText.activeSelf);
        TitleMap.Setting.OnFacebookLogInOut();
        Engine.Frames(2);
        Assert.Equal(gold, Static.s_goldCount);

        NewProcess();
        Title();
        Assert.Equal(gold, Static.s_goldCount);
        Assert.False(TitleUI.Instance.m_facebookGoldText.activeSelf);
        AssertNoErrors();
    }
}
