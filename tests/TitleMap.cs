/*
 * Builds the "Main" scene's stage map and settings popup, and registers the factories those pieces
 * load by name. Register binds the resource names and the scene; Build then fills in the
 * GameManager, TitleUI and a new MapController. Stage Levels are placed in Arrays of ten, and the
 * map's start and end positions are derived from the stage count. The settings popup is kept in
 * the static Setting, which OpenSetting and Ask read, so the scene must be built before either is
 * used.
 */
using HedgehogTeam.EasyTouch;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// "Main" with what the start's title lacks: the stage map (map parent: the character, the sign
/// board, then 30 arrays of 10 "Level" cells 20 units apart, each with a medal as child 1), the
/// hard-stage medals, the Facebook button and the settings popup with its cloud question.
/// </summary>
public static class TitleMap
{
    /// <summary>
    /// Gap along local z between consecutive Levels; Build also uses it to derive the map's end
    /// position.
    /// </summary>
    public const float StageGap = 20f;
    /// <summary>
    /// Assigned only by Build; OpenSetting and Ask dereference it, so calling them before the scene
    /// is built throws.
    /// </summary>
    public static PopSetting Setting;

    /// <summary>
    /// Build loads Arrow, FaceFrame and PopCloudAsk through Resources.Load using these same names.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterResource("Arrow", () => new GameObject("Arrow"));
        // The face frame carries a sprite, button, touch trigger and collider on one object, plus
        // a Picture sprite child.
        Engine.RegisterResource("FaceFrame", () =>
        {
            GameObject face = new GameObject("Face");
            face.AddComponent<SpriteRenderer>();
            face.AddComponent<FaceButton>();
            face.AddComponent<EasyTouchTrigger>();
            face.AddComponent<BoxCollider>();
            Scenes.Make<SpriteRenderer>("Picture", face.transform);
            return face;
        });
        // Builds a cloud question whose description text and Yes, No and Close buttons are its own
        // children.
        Engine.RegisterResource("PopCloudAsk", () =>
        {
            PopCloudAsk ask = Scenes.Make<PopCloudAsk>("Ask", null);
            ask.m_textDesc = Scenes.Make<Text>("Desc", ask.transform);
            ask.m_btnYes = Scenes.Make<Button>("Yes", ask.transform);
            ask.m_btnNo = Scenes.Make<Button>("No", ask.transform);
            ask.m_btnClose = Scenes.Make<Button>("Close", ask.transform);
            return ask.gameObject;
        });
        Engine.RegisterScene("Main", Build);
    }

    /// <summary>
    /// A null parent leaves the object at the scene root; the active flag is applied after
    /// parenting.
    /// </summary>
    static GameObject Child(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        go.SetActive(active);
        return go;
    }

    static void Build()
    {
        // Build looks up the TitleUI left by the shared build, and three empty meshes fill the
        // medal slots.
        GameManager game = Scenes.BuildMain();
        game.m_medals = new[] { new Mesh(), new Mesh(), new Mesh() };
        game.m_levelArrowObject = Resources.Load<GameObject>("Arrow");
        Scenes.Make<Camera>("Main Camera", null).tag = "MainCamera";

        TitleUI title = Object.FindObjectOfType<TitleUI>();
        title.m_facebookBtn = Child("Facebook", title.transform);
        title.m_facebookGoldText = Child("Bonus", title.m_facebookBtn.transform);
        // The theme-open popup starts hidden.
        title.m_popupThemeOpen = Scenes.Make<StagePopupUI>("PopThemeOpen", title.transform).gameObject;
        title.m_popupThemeOpen.SetActive(false);
        Scenes.Make<Image>("Head", title.transform).gameObject.AddComponent<HeadImage>();

        MapController map = Scenes.Make<MapController>("Map", null);
        map.m_mapParent = Child("MapParent", null).transform;
        map.m_mapCharacter = Scenes.Make<CharacterAnimation>("Character", map.m_mapParent).transform;
        map.m_ganpan = Child("Ganpan", map.m_mapParent).transform;
        // A new Array opens at i = 0, 10, 20 and so on. Other stages join the map parent's last
        // child, which is always the newest Array because Character and Ganpan were added before
        // it. Each Level holds Base as child 0 and Medal, with its Shine, as child 1.
        for (int i = 0; i < game.stageCount; i++)
        {
            Transform array = i % 10 == 0 ? Child("Array", map.m_mapParent).transform : map.m_mapParent.GetChild(map.m_mapParent.childCount - 1);
            Transform level = Child("Level", array).transform;
            // z counts from the Array's origin using the global index, so stage 12 sits at z = 240
            // inside the second Array.
            level.localPosition = new Vector3(0, 0, i * StageGap);
            Child("Base", level);
            Child("Shine", Scenes.Make<MeshFilter>("Medal", level).transform);
        }
        map.m_hardMapParent = Child("HardMap", null).transform;
        // Integer division gives one hard medal per 20 stages, less one: 300 stages give 14. Fewer
        // than 40 stages give none.
        for (int i = 0; i < game.stageCount / 20 - 1; i++)
            Child("Shine", Scenes.Make<MeshFilter>("Medal", Child("Hard", map.m_hardMapParent).transform).transform);
        map.m_faceFrame = Resources.Load<GameObject>("FaceFrame");
        map.m_startPos = 65f;
        // The start position minus one gap for each stage after the first: 300 stages give 65 -
        // 299 * 20 = -5915.
        map.m_endPos = 65f - (game.stageCount - 1) * StageGap;
        map.m_mapInitPos = 30f;
        map.m_startCameraFieldOfView = 30f;
        map.m_endCameraFieldOfView = 45f;

        // Only the sound and notification toggles get listeners here.
        Setting = Scenes.Make<PopSetting>("PopSetting", title.transform);
        Setting.m_music = Scenes.Make<Toggle>("Music", Setting.transform);
        Setting.m_sound = Scenes.Make<Toggle>("Sound", Setting.transform);
        Setting.m_sound.onValueChanged.AddListener(Setting.OnSoundSetting);
        Setting.m_shadow = Scenes.Make<Toggle>("Shadow", Setting.transform);
        Setting.m_notifications = Scenes.Make<Toggle>("Notifications", Setting.transform);
        Setting.m_notifications.onValueChanged.AddListener(Setting.OnNotiSetting);
        Setting.m_facebookLogInOut = Scenes.Make<Text>("Facebook", Setting.transform);
        Setting.m_flagParent = Child("Flags", Setting.transform).transform;
        // Flags are added in order under an empty parent, so childCount - 1 gives English index 0
        // and Korean index 1.
        foreach (string language in new[] { "English", "Korean" })
        {
            LanguageToggle flag = Scenes.Make<Toggle>(language, Setting.m_flagParent).gameObject.AddComponent<LanguageToggle>();
            flag.m_language = language;
            flag.m_languageIndex = Setting.m_flagParent.childCount - 1;
        }
        Setting.m_btnSave = Child("Save", Setting.transform);
        Setting.m_btnLoad = Child("Load", Setting.transform);
        Setting.m_btnAchieve = Child("Achieve", Setting.transform);
        // The two spinners and the cloud-question holder start inactive.
        Setting.m_loadingSave = Child("SavingSpinner", Setting.transform, false);
        Setting.m_loadingLoad = Child("LoadingSpinner", Setting.transform, false);
        Setting.m_popCloudAsk = Child("PopCloudAsk", Setting.transform, false);
        // The holder's auto-loader gets the prefab registered as PopCloudAsk; Ask later reads the
        // instance from the holder's children.
        Setting.m_popCloudAsk.AddComponent<PopAutoLoader>().m_prefab = Resources.Load<GameObject>("PopCloudAsk");
        // Stays closed until OpenSetting activates it.
        Setting.gameObject.SetActive(false);
    }

    /// <summary>Opens the settings popup as its button does.</summary>
    public static void OpenSetting()
    {
        // The popup is activated before OnShowSetting is called, and one frame is run afterwards.
        Setting.gameObject.SetActive(true);
        Setting.OnShowSetting();
        Engine.Frame();
    }

    /// <summary>The cloud question, once its Start has run.</summary>
    public static PopCloudAsk Ask
    {
        get
        {
            // One frame runs before the read, then the holder's last child is taken. GetChild
            // throws if the holder is still empty, and a child without PopCloudAsk yields null.
            Engine.Frame();
            Transform loader = Setting.m_popCloudAsk.transform;
            return loader.GetChild(loader.childCount - 1).GetComponent<PopCloudAsk>();
        }
    }
}
