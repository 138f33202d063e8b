/*
 * Registers the scenes and resources that the stage tests load: the title with skill buttons and a
 * life-refill popup, the Game scene with the slingshot, ball and stage UI, three stage prefabs,
 * ball particles and a background sound. Build wires the Game scene so that LifeTimer exists
 * before StageManager. Popups are made inactive by Hidden, which also fills their named Button
 * fields by reflection. The public helpers let tests wait for a round, drag the mouse, release the
 * shot and send the hole trigger, in that order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The "Game" scene (what the stage code reaches), the title with what the stage jobs add, and the
/// stage prefabs "Stages/L1".."L3" (one per endless level); the player's drag and the ball's holing.
/// </summary>
public static class StageScene
{
    public static void Register()
    {
        // Build runs when the Game scene loads.
        Engine.RegisterScene("Game", Build);
        Engine.RegisterScene("Main", () =>
        {
            // Starts from the shared title build and adds what stage runs need on top.
            GameManager game = Scenes.BuildMain();
            Make<InitAds>("InitAds");
            // There are three skill slots: slot 0 keeps SkillInfo's default type, 1 is BackSpin
            // and 2 is WeakWind. The skill test selects them by index.
            game.skills = new[] { new SkillInfo(), new SkillInfo { type = Skill.BackSpin }, new SkillInfo { type = Skill.WeakWind } };
            for (int i = 0; i < game.skills.Length; i++)
            {
                // Each button gets its slot index and a highlight object that the title toggles on
                // selection.
                SkillButtonUI button = Make<SkillButtonUI>("Skill" + i);
                button.skillIndex = i;
                button.highlightObject = new GameObject("Highlight");
            }
            // The refill popup: child 0 is its panel, then the balls that fly to the count.
            LifeTimer lives = Object.FindObjectOfType<LifeTimer>();
            // The refill popup starts hidden and gets a CanvasGroup.
            lives.m_fullPopup = Hidden("FullPopup");
            lives.m_fullPopup.AddComponent<CanvasGroup>();
            lives.m_ballParents = lives.m_fullPopup.transform;
            // Adds 21 balls, i from 0 to 20 inclusive, all parented under m_ballParents.
            for (int i = 0; i <= 20; i++)
                Child("Ball", lives.m_ballParents);
        });
        for (int level = 1; level <= 3; level++)
            Engine.RegisterResource("Stages/L" + level, BuildStage);
        for (int i = 1; i <= Scenes.ModelCount; i++)
            Engine.RegisterResource(string.Format("Prefab/Par_Ball/Par_ball_{0:00}", i), () => Make<ParticleSystem>("Par").gameObject);
        // Registers the clip for the name that m_soundInfinite holds.
        Engine.RegisterResource("Sounds/background/infinite", new AudioClip());
    }

    /// <summary>HoleManager on the ground, a "Tee", a "StageNumber", a "Hole" trigger, a bunker, a real-time tween, flags along a rail.</summary>
    static Object BuildStage()
    {
        GameObject root = new GameObject("Stage");
        root.AddComponent<HoleManager>();
        root.AddComponent<BoxCollider>();
        Child("Tee", root.transform);
        Child("StageNumber", root.transform);
        // Hole is the third child, after Tee and StageNumber, and HoleIn finds its collider with
        // GetChild(2); adding a child before it would break that lookup.
        GameObject hole = Child("Hole", root.transform);
        // The Hole tag lets code tell this trigger from the other colliders.
        hole.tag = "Hole";
        hole.transform.position = new Vector3(8, 0, 0);
        hole.AddComponent<BoxCollider>();
        Child("Bunker", root.transform).AddComponent<BunkerArea>();
        ColorChanger sign = Make<Image>("Sign", root.transform).gameObject.AddComponent<ColorChanger>();
        // A real-time tween 10 long toward black, used to check that the tween runs from its
        // start.
        sign.isRealTime = true;
        sign.time = 10;
        sign.endColor = Color.black;
        BezierSpline rail = Child("Rail", root.transform).AddComponent<BezierSpline>();
        // The four control points of one cubic curve from (0,0,0) to (3,0,0).
        rail.points = new[] { Vector3.zero, new Vector3(1, 1, 0), new Vector3(2, 1, 0), new Vector3(3, 0, 0) };
        SplineDecorator flags = rail.gameObject.AddComponent<SplineDecorator>();
        flags.spline = rail;
        // The stage test expects three children on the rail, the second at (1.5, 0.75, 0), which
        // is the cubic's midpoint, and the third at the end point (3,0,0).
        flags.frequency = 3;
        flags.items = new[] { Child("Flag", root.transform).transform };
        return root;
    }

    static GameObject Child(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        return go;
    }

    static T Make<T>(string name, Transform parent = null) where T : Component => Scenes.Make<T>(name, parent);

    static GameObject Hidden(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Makes the component on an inactive object with an Animation. Each given name must be a
    /// public field of T: it receives a new Button child, and a name that is not a public field
    /// makes GetField return null and SetValue throw.
    /// </summary>
    static T Hidden<T>(string name, params string[] buttons) where T : Component
    {
        T t = Make<T>(name);
        t.gameObject.SetActive(false);
        t.gameObject.AddComponent<Animation>();
        foreach (string field in buttons)
            typeof(T).GetField(field).SetValue(t, Make<Button>(field, t.transform));
        return t;
    }

    static Text Label(string name, Component parent) => Make<Text>(name, parent.transform);

    static void Build()
    {
        Camera camera = Make<Camera>("Main Camera");
        // The MainCamera tag lets Camera.main find it, which the skill test uses to follow the
        // ball.
        camera.tag = "MainCamera";
        camera.fieldOfView = 45;
        camera.transform.position = new Vector3(0, 3, -25);
        camera.gameObject.AddComponent<GameCamera>();
        Make<InitAds>("InitAds");

        SlingShot sling = Make<SlingShot>("Shooter");
        sling.gameObject.AddComponent<AudioSource>();
        sling.prefabLine = Make<SpriteRenderer>("Dot").gameObject;
        // The ball's Rigidbody is shared by SlingShot and Ball; StageScene.Ball reads it back
        // through Ball.
        sling.rigidBody = Make<Rigidbody>("Ball");
        sling.rigidBody.gameObject.AddComponent<BoxCollider>();
        sling.rigidBody.gameObject.AddComponent<AudioSource>();
        sling.rigidBody.gameObject.AddComponent<Ball>().rigidBody = sling.rigidBody;
        // ShotAnimation and SlingShot reference each other.
        sling.shotAnimation = Make<Animator>("Character").gameObject.AddComponent<ShotAnimation>();
        sling.shotAnimation.slingShot = sling;

        StageUI ui = new StageUI();
        ui.goldText = Make<Text>("Gold");
        ui.gainGoldText = Make<Text>("GainGold", new GameObject("GainGoldPanel").transform);
        ui.gainGoldBg = new GameObject("GainGoldBg");
        ui.tutorialParent = Hidden("Tutorial");
        // Index 0 is left null and index 1 is a 1x1 sprite; the first-stage test expects
        // stageFlags[0] to show flagImages[1] once the ball is holed.
        ui.flagImages = new[] { null, Sprite.Create(new Texture2D(1, 1, TextureFormat.RGBA32, false), new Rect(0, 0, 1, 1), Vector2.zero, 100f) };
        ui.stageFlags = new[] { Make<Image>("Flag") };
        ui.balls = Make<BallCounter>("Balls");
        ui.balls.isAnimation = true;
        // Five ball icons that start hidden; the first-stage test expects all five active once the
        // round is ready.
        ui.balls.balls = new AnimationUI[5];
        for (int i = 0; i < 5; i++)
            (ui.balls.balls[i] = Make<Image>("Ball", ui.balls.transform).gameObject.AddComponent<AnimationUI>()).gameObject.SetActive(false);

        ClearUI clear = ui.clearUI = Hidden<ClearUI>("ClearUI");
        clear.m_medals = new[] { new GameObject("Medal0"), new GameObject("Medal1"), new GameObject("Medal2") };
        clear.m_textLevel = Label("Level", clear);
        // Format strings: stage 1 shows as "Stage 1" and 5 gold as "+5".
        clear.m_stringLevel = "Stage {0}";
        clear.m_textGold = Label("Gold", clear);
        clear.m_stringGold = "+{0}";

        FailedUI failed = ui.failedUI = Hidden<FailedUI>("FailedUI");
        failed.m_textLevel = Label("Level", failed);
        failed.m_stringLevel = "Stage {0}";
        failed.m_normalDescript = Label("Cheer", failed);
        failed.m_buttonReplay = new GameObject("Replay");
        failed.m_buttonAds = new GameObject("Ads");
        failed.m_buttonCost = new GameObject("Cost");
        failed.m_descFailed = new[] { new GameObject("Desc0"), new GameObject("Desc1") };

        // Signed in, the endless run's end shows the dialog with the leaderboard.
        ContinueUI more = ui.continueUI2 = Hidden<ContinueUI>("ContinueUI2");
        more.m_textLevel = Label("Level", more);
        more.m_textGold = Label("Gold", more);
        more.m_textContinueGold = Label("ContinueGold", more);
        more.m_stringLevel = "{0}";
        more.m_stringGold = "+{0}";
        more.m_buttonAds = new GameObject("Ads");
        more.m_ranksParent = new GameObject("Ranks").transform;
        more.m_myRank = Make<RankList>("MyRank");
        more.m_myRank.m_score = Label("Score", more.m_myRank);
        // PopDouble is a child of ContinueUI2 and is handed to it as a GameObject.
        PopDouble pop = Make<PopDouble>("PopDouble", more.transform);
        more.m_popDouble = pop.gameObject;
        pop.m_textOriginGold = Label("Origin", pop);
        pop.m_textDoubleGold = Label("Double", pop);
        pop.m_btnAds = Make<Button>("Ads", pop.transform);

        // The names listed are public Button fields that Hidden<T> fills; for example, the clear
        // test invokes m_btnClose to dismiss the endless popup.
        ui.ratePop = Hidden<PopRate>("PopRate", "m_btnRate", "m_btnClose");
        ui.infinitePop = Hidden<PopProfessional>("PopInfinite", "m_btnInfinite", "m_btnClose");
        ui.stageSceneSwitcher = Hidden<StageSwitch>("StageSwitch");
        ui.stageSceneSwitcher.m_textStageNum = Label("Num", ui.stageSceneSwitcher);
        ui.stageSceneSwitcher.m_textChallenge = new GameObject("Challenge");
        ui.stageToMain = Hidden<StageSwitch>("StageToMain");
        ui.sceneSwitcher = Hidden<InfiniteSwitch>("InfiniteSwitch");
        ui.sceneSwitcher.m_textInfiniteCount = Label("Count", ui.sceneSwitcher);
        ui.sceneSwitcher.m_textBest = Label("Best", ui.sceneSwitcher);
        ui.infiniteToMain = Hidden<InfiniteSwitch>("InfiniteToMain");

        // The game's life counter, made before StageManager, whose InitGame reads it.
        LifeTimer lives = Make<LifeTimer>("LifeTimer");
        lives.m_isInGame = true;
        lives.m_ballCountText = Label("BallCount", lives);
        // Gives the life counter the failed screen built above.
        lives.m_failedUI = failed;

        StageManager stage = Make<StageManager>("StageManager");
        stage.gameObject.AddComponent<AudioSource>().clip = new AudioClip();
        // The chained assignment gives the clip's name and m_soundNormal the same value.
        stage.GetComponent<AudioSource>().clip.name = stage.m_soundNormal = "normal";
        stage.m_soundInfinite = "infinite";
        stage.shooter = sling.transform;
        stage.ui = ui;
        stage.m_ballAnim = Make<Animation>("BallAnim");
        stage.GameOverEffect = Make<AnimationCallback>("GameOverEffect");
        stage.GameOverEffect.gameObject.AddComponent<Animation>();
        stage.GameOverEffect.m_animationName = "GameOver";
        stage.m_rankList = Make<RankList>("RankRow").gameObject;
        stage.m_infiniteLevelRange = new[] { 0, 1, 2, 3 };   // pools L1+L2, L2, L2+L3, L3 from rounds 2..5
        stage.stages = new List<StageInfo>();
        // Thirty stages, ten per level: i / 10 picks L1 for 0–9, L2 for 10–19 and L3 for 20–29,
        // with stageLevel 0..2 in step. Only index 2 (stage 3) has wind 2, which the skill test
        // reads as Physics.gravity.x.
        for (int i = 0; i < 30; i++)
            stage.stages.Add(new StageInfo { prefabName = "Stages/L" + (i / 10 + 1), stageLevel = (StageLevel)(i / 10), wind = i == 2 ? 2f : 0f });
        // One hard stage, built from L1.
        stage.hardStages = new List<StageInfo> { new StageInfo { prefabName = "Stages/L1" } };
    }

    /// <summary>Waits out the round's opening pause, so the slingshot takes input.</summary>
    public static void WaitReady()
    {
        // Waits for an unpaused StageManager and a loaded stage with its HoleManager, then runs
        // two more frames.
        Engine.RunUntil(() => StageManager.Instance != null && !StageManager.Instance.m_isPause && Object.FindObjectOfType<HoleManager>() != null);
        Engine.Frames(2);
    }

    /// <summary>Presses and drags 100 px right, 40 up; Release swings and shoots at the impact.</summary>
    public static void Aim()
    {
        // Presses at (600,300) and holds for two frames, then drags to (700,340) while still
        // pressed; the first-stage test derives the ball's x velocity from this 100 px drag.
        Engine.SetMouse(new Vector3(600, 300, 0), true);
        Engine.Frames(2);
        Engine.SetMouse(new Vector3(700, 340, 0), true);
        Engine.Frames(2);
    }

    public static void Release()
    {
        // Lifting at the current position ends the drag where Aim left it. Once the ball is no
        // longer kinematic, the shot has been fired.
        Engine.SetMouse(Input.mousePosition, false);
        Engine.RunUntil(() => !Ball.isKinematic);
    }

    /// <summary>
    /// Finds the Ball on every read, so it follows the ball across scene reloads.
    /// </summary>
    public static Rigidbody Ball => Object.FindObjectOfType<Ball>().rigidBody;

    /// <summary>Shoots; the ball flies out of view; waits until the next shot is set up.</summary>
    public static void LoseBall()
    {
        // Remembers the ball count before the shot, so the wait below can see it drop.
        int balls = StageManager.Instance.GetHitCount();
        Aim();
        Release();
        // The condition stays false while the game is over, so it expects a shot that leaves at
        // least one ball.
        Engine.RunUntil(() => StageManager.Instance.GetHitCount() < balls && !StageManager.Instance.isGameOver);
    }

    /// <summary>The ball drops into the hole: the trigger messages physics sends to both sides.</summary>
    public static void HoleIn()
    {
        HoleManager stage = Object.FindObjectOfType<HoleManager>();
        // The ball is told about the Hole child's collider (child 2) and the stage about the
        // ball's collider, as a physics trigger contact would do for both sides.
        Engine.SendMessage(Ball.gameObject, "OnTriggerEnter", stage.transform.GetChild(2).GetComponent<Collider>());
        Engine.SendMessage(stage.gameObject, "OnTriggerEnter", Ball.GetComponent<Collider>());
    }

    /// <summary>Plays the loading stage into the hole, up to its clear screen (or until done).</summary>
    public static void PlayToClear(System.Func<bool> done = null)
    {
        WaitReady();
        Aim();
        Release();
        HoleIn();
        // Without done, it waits for the clear screen to show; a caller's done replaces that
        // condition.
        Engine.RunUntil(done ?? (() => StageManager.Instance.ui.clearUI.gameObject.activeSelf));
    }
}
