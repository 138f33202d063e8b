using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the first scenes hold, built in code as Unity would load them from their scene files: only
/// the objects and settings that their own Awake and Start code reaches. Missing art is a blank
/// placeholder registered under the path the code loads.
/// </summary>
public static class Scenes
{
    public const int ModelCount = 5;

    /// <summary>Registers "Intro" and "Main" and the placeholder meshes CharacterManager loads.</summary>
    public static void Register()
    {
        Engine.RegisterScene("Intro", BuildIntro);
        Engine.RegisterScene("Main", () => BuildMain());
        foreach (string part in new[] { "Stick", "Head", "Body" })
            for (int i = 1; i <= ModelCount; i++)
                Engine.RegisterResource(string.Format("Character/{0}_{1:00}", part, i), new Mesh());
    }

    static void BuildIntro()
    {
        GameObject intro = new GameObject("Intro");
        Animator animator = intro.AddComponent<Animator>();
        intro.AddComponent<AnimatorCallback>();
        intro.AddComponent<Intro>().m_animator = animator;
    }

    /// <summary>Builds the title scene and returns its GameManager.</summary>
    public static GameManager BuildMain()
    {
        // The title canvas and the character models come first: GameManager.Awake shows the gold
        // through TitleUI.Instance and picks the first launch's items from CharacterManager's meshes.
        TitleUI title = Make<TitleUI>("TitleUI", null);
        title.m_textGold = Make<Text>("Gold", title.transform);
        title.m_gotchaBtn = Make<CubeGotch>("Gotcha", title.transform);
        title.m_gotchaBtn.m_price = new GameObject("Price");
        title.m_gotchaBtn.m_usage = new GameObject("Usage");
        title.m_gotchaBtn.m_usageCount = Make<Text>("UsageCount", title.transform);
        title.m_btnShop = Make<Button>("Shop", title.transform);

        CharacterManager characters = Make<CharacterManager>("CharacterManager", null);
        characters.m_modelCount = ModelCount;
        characters.m_path = "Character/";
        characters.m_stickName = "Stick";
        characters.m_headName = "Head";
        characters.m_bodyName = "Body";
        characters.m_indexingName = "{0:00}";
        for (int i = 0; i < ModelCount; i++)
        {
            characters.m_headImages.Add(Sprite.Create(new Texture2D(1, 1, TextureFormat.RGBA32, false), new Rect(0, 0, 1, 1), Vector2.zero, 100f));
            characters.m_bodiesPosY.Add(-100f);
        }

        GameObject manager = new GameObject("GameManager");
        GameManager game = manager.AddComponent<GameManager>();
        game.titleScene = "Main";
        game.stageCount = 300;
        game.s_maxBallCount = 20;
        game.skills = new SkillInfo[0];
        game.m_stageSwitcher = Make<StageSwitch>("StageSwitch", null);
        game.m_stageSwitcher.m_textStageNum = Make<Text>("StageNum", game.m_stageSwitcher.transform);
        game.m_stageSwitcher.m_textChallenge = new GameObject("Challenge");
        game.m_stageSwitcher.gameObject.AddComponent<Animation>();
        game.m_stageToMain = Make<StageSwitch>("StageToMain", null);
        game.m_stageToMain.gameObject.AddComponent<Animation>();
        game.m_infiniteSwitcher = Make<InfiniteSwitch>("InfiniteSwitch", null);
        game.m_infiniteSwitcher.m_textInfiniteCount = Make<Text>("InfiniteCount", game.m_infiniteSwitcher.transform);
        game.m_infiniteSwitcher.gameObject.AddComponent<Animation>();
        game.m_infiniteToMain = Make<InfiniteSwitch>("InfiniteToMain", null);
        game.m_infiniteToMain.gameObject.AddComponent<Animation>();

        // The daily-bonus popup is inactive until GameManager opens it; its first child animates.
        game.m_popDailyBonus = new GameObject("PopDailyBonus");
        game.m_popDailyBonus.SetActive(false);
        GameObject bonusPanel = new GameObject("Panel");
        bonusPanel.transform.SetParent(game.m_popDailyBonus.transform);
        bonusPanel.AddComponent<Animator>();
        bonusPanel.AddComponent<PopDailyBonus>();

        LifeTimer lives = Make<LifeTimer>("LifeTimer", null);
        lives.m_timerText = Make<Text>("Timer", lives.transform);
        lives.m_ballCountText = Make<Text>("BallCount", lives.transform);
        return game;
    }

    public static T Make<T>(string name, Transform parent) where T : Component
    {
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent);
        return go.AddComponent<T>();
    }
}
