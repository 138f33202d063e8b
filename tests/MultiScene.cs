/*
 * Registers builders with Engine for a two-player "MultiScene", a reduced "Main" that holds only
 * the map's PvP switch, and the named resources those scenes load. Register only stores lambdas;
 * Build and Player run each time the scene loads. Build makes the camera, top panel and one
 * manager with its transport, then asks Player for both sides. Player gets its ball, dot and
 * particle objects through Resources.Load by the names Register gave them, so Register has to run
 * before MultiScene is loaded.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The PvP scene "MultiScene" as its scene file would hold it: the match manager with its transport
/// (online: MultiManager + Multiplay; nearby: NearByManager + NearByPlay), the top panel's seven wind
/// icons, the camera, the floor trigger the balls land on, and the two players (this one on the left)
/// with their UI, ball and character. Also a "Main" with the title's PvP button: MapController and
/// its switch animation. A ball hits for BallPower; health is 1.
/// </summary>
public static class MultiScene
{
    /// <summary>
    /// Written into both m_power and m_originPower of every ball the "Ball" resource builds, so the
    /// two start equal.
    /// </summary>
    public const float BallPower = 0.2f;

    /// <summary>
    /// The flag is captured by the MultiScene builder, so every later load of that scene uses the
    /// value from this call.
    /// </summary>
    public static void Register(bool online)
    {
        Engine.RegisterScene("MultiScene", () => Build(online));
        Engine.RegisterScene("Main", () =>
        {
            Scenes.BuildMain();
            // The map itself (MapController.Start) is the map job's; only the PvP button's path runs here.
            MapController map = Scenes.Make<MapController>("Map", null);
            // Only the PvP switch is set up below; the switch starts inactive and carries both an
            // Animator and an AnimatorCallback.
            map.enabled = false;
            map.m_multiSwitch = new GameObject("MultiSwitch");
            map.m_multiSwitch.AddComponent<Animator>();
            map.m_multiSwitch.AddComponent<AnimatorCallback>();
            map.m_multiSwitch.SetActive(false);
        });
        Engine.RegisterResource("Ball", () =>
        {
            GameObject ball = new GameObject("Ball");
            ball.AddComponent<Rigidbody>();
            ball.AddComponent<MeshRenderer>();
            ball.AddComponent<BoxCollider>();
            MultiBall info = ball.AddComponent<MultiBall>();
            info.m_power = info.m_originPower = BallPower;
            return ball;
        });
        Engine.RegisterResource("Dot", () => { GameObject dot = new GameObject("Dot"); dot.AddComponent<SpriteRenderer>(); return dot; });
        Engine.RegisterResource("Par", () => new GameObject("Par"));
        Engine.RegisterResource("ParDestroy", () =>
        {
            // The particle tree is ParDestroy, then head, then body; the returned root is the
            // head's parent, the ParDestroy object.
            ParticleSystem head = Scenes.Make<ParticleSystem>("head", new GameObject("ParDestroy").transform);
            Scenes.Make<ParticleSystem>("body", head.transform);
            return head.transform.parent.gameObject;
        });
        // Runs from 1 up to and including ModelCount, with the number padded to two digits: for i
        // = 3 the name is "Prefab/Par_Ball/Par_ball_03". Each lambda makes a new object on every
        // load.
        for (int i = 1; i <= Scenes.ModelCount; i++)
            Engine.RegisterResource(string.Format("Prefab/Par_Ball/Par_ball_{0:00}", i), () => Scenes.Make<ParticleSystem>("Par_ball", null).gameObject);
        Engine.RegisterResource("Prefab/Par_Ball/Par_ball_Critical", () => Scenes.Make<ParticleSystem>("Par_ball_Critical", null).gameObject);
    }

    static void Build(bool online)
    {
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0f, 0f, -20f);
        // The floor collider is made at the root, with no parent.
        Scenes.Make<BoxCollider>("Collider_bottom", null);
        MultiTopPanel top = Scenes.Make<MultiTopPanel>("TopPanel", null);
        // Seven plain GameObjects, one for each wind icon slot of the top panel.
        top.m_wind = new GameObject[7];
        for (int i = 0; i < top.m_wind.Length; i++)
            top.m_wind[i] = new GameObject("Wind" + i);

        GameObject managerObject = new GameObject("MultiManager");
        MultiManagerBase manager;
        // Both branches put the manager and its transport on the same MultiManager object; only
        // the online branch sets the emoticon and cancel panels.
        if (online)
        {
            MultiManager multi = managerObject.AddComponent<MultiManager>();
            multi.m_emoticonPanel = new GameObject("EmoticonPanel");
            multi.m_cancelPanel = (RectTransform)Scenes.Make<Image>("CancelPanel", null).transform;
            managerObject.AddComponent<Multiplay>();
            manager = multi;
        }
        else
        {
            manager = managerObject.AddComponent<NearByManager>();
            managerObject.AddComponent<NearByPlay>();
        }
        // These fields are set through the MultiManagerBase reference, so both transports get the
        // same camera, turn, result and player objects.
        manager.m_camera = camera.AddComponent<Camera>();
        manager.m_myTurn = new GameObject("MyTurn");
        manager.m_opTurn = new GameObject("OpTurn");
        manager.m_result = new GameObject("Result");
        manager.m_win = new GameObject("Win");
        manager.m_lose = new GameObject("Lose");
        // This player stands at x = -8 on the left and the opponent at x = 8, both at y = 0 and z
        // = 0.
        manager.m_player = Player("Me", true, -8f);
        manager.m_opPlayer = Player("Op", false, 8f);
    }

    static PlayerController Player(string name, bool isMine, float x)
    {
        PlayerController p = Scenes.Make<PlayerController>(name, null);
        p.tag = "MultiPlayer";
        p.transform.position = new Vector3(x, 0f, 0f);
        p.isMyCharacter = isMine;
        p.m_collider = p.gameObject.AddComponent<BoxCollider>();
        // The UI root has no parent, so it is not moved with the player's transform.
        Transform ui = new GameObject(name + "UI").transform;
        p.m_health = Scenes.Make<Image>("Health", ui);
        p.m_timer = Scenes.Make<Image>("Timer", ui);
        p.m_topHealth = Scenes.Make<Image>("TopHealth", ui);
        p.m_topTimer = Scenes.Make<Image>("TopTimer", ui);
        p.m_flag = Scenes.Make<Image>("Flag", ui);
        p.m_name = Scenes.Make<Text>("Name", ui);
        p.m_topHeadImage = Scenes.Make<Image>("TopHead", ui);
        p.m_item1 = Scenes.Make<Image>("Item1", ui);
        p.m_item2 = Scenes.Make<Image>("Item2", ui);
        p.m_item3 = Scenes.Make<Image>("Item3", ui);
        p.m_healthLine5 = new GameObject("HealthLine5");
        p.m_healthLine6 = new GameObject("HealthLine6");
        p.m_topHealthLine5 = new GameObject("TopHealthLine5");
        p.m_topHealthLine6 = new GameObject("TopHealthLine6");
        p.m_emoticonBg = Scenes.Make<Animator>("Emoticon", ui).gameObject;
        p.ball = Resources.Load<GameObject>("Ball");
        p.prefabLine = Resources.Load<GameObject>("Dot");
        // Damage and critical hits share one particle prefab.
        p.m_parDamage = p.m_parCritical = Resources.Load<GameObject>("Par");
        p.m_parDestroy = Resources.Load<GameObject>("ParDestroy");

        // The aim arrow: child 0 is tinted per side, its child 0 shows on this player's side only.
        p.m_arrow = Child("Arrow", p.transform).gameObject;
        Child("Hand", Scenes.Make<SpriteRenderer>("Tip", p.m_arrow.transform).transform);

        // The character: body and head meshes each under a pivot that takes the offsets.
        p.character = Scenes.Make<MultiCharacter>("Character", p.transform);
        // Each mesh sits under its own pivot child of the character; the offsets go on the pivot,
        // not on the mesh.
        p.character.m_body = Scenes.Make<MeshFilter>("Body", Child("BodyPivot", p.character.transform));
        p.character.m_head = Scenes.Make<MeshFilter>("Head", Child("HeadPivot", p.character.transform));
        p.character.m_stick = Scenes.Make<MeshFilter>("Stick", Child("StickPivot", p.character.transform));
        p.character.gameObject.AddComponent<Animator>();
        p.shotAnimation = p.character.gameObject.AddComponent<MultiShotAnimation>();
        p.shotAnimation.m_player = p;
        // The look-at target is the head's pivot (HeadPivot), not the head mesh itself.
        p.shotAnimation.m_lookAt = p.character.m_head.transform.parent;
        return p;
    }

    /// <summary>
    /// Makes an empty object and parents it, for pivots and the aim arrow's parts.
    /// </summary>
    static Transform Child(string name, Transform parent)
    {
        Transform child = new GameObject(name).transform;
        child.SetParent(parent);
        return child;
    }
}
