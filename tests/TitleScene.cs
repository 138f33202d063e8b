/*
 * Extends the shared "Main" scene with the character popup and dummies, the shop and its two
 * packs, the ad-question driller, the spin result and two chapter buttons. Build runs right after
 * Scenes.BuildMain and fills the TitleUI that build leaves in the scene. It exposes the parts
 * callers need through static fields. Small helpers create children: Make allows a root, Go
 * requires a parent, and Part inserts a pivot. MissLives sets the saved life count and refill time
 * directly.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>"Main" plus the character popup and dummies, the shop, the driller, the spin result and two chapter rewards.</summary>
public static class TitleScene
{
    /// <summary>
    /// These stay null until the Main scene is built, and each build overwrites them.
    /// </summary>
    public static PopMainShop Shop;
    public static ShopItemScript GoldPack, CubePack;
    public static Driller Driller;
    public static PopSpinResult Spin;
    public static ButtonInit[] Chapters;
    public static TouchCharacter Touch;

    public static void Register()
    {
        // The shared Main build must run first because Build finds TitleUI with FindObjectOfType.
        Engine.RegisterScene("Main", () => { Scenes.BuildMain(); Build(); });
    }

    /// <summary>Lives that many short of full (saved), the timer half a period short of that many periods away.</summary>
    public static void MissLives(int missing)
    {
        // Example: with missing 2 and s_fillTime 5, the count becomes max - 2 and the time becomes
        // now + 1.5 * 5 * 60 = now + 450, truncated to int. A missing of 0 places the time half a
        // period before now.
        Static.s_lifeCount = Static.s_maxLifeCount - missing;
        Static.s_lifeTime = (int)(Static.NowTime() + (missing - 0.5f) * Static.s_fillTime * 60);
        Static.SaveUserData();
    }

    /// <summary>
    /// A null or destroyed parent makes a root object; Go below has no such check and throws on
    /// null.
    /// </summary>
    static T Make<T>(string name, Component parent) where T : Component => Scenes.Make<T>(name, parent ? parent.transform : null);

    static GameObject Go(string name, Component parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        go.SetActive(active);
        return go;
    }

    /// <summary>A mesh under its own pivot: the dummies move the pivot (transform.parent).</summary>
    static MeshFilter Part(Component dummy, string name) => Make<MeshFilter>(name, Go(name + "Pivot", dummy).transform);

    static void Build()
    {
        TitleUI title = Object.FindObjectOfType<TitleUI>();
        // The title gets an Animator. Making and Camera start inactive, Infinite and Pvp active.
        title.gameObject.AddComponent<Animator>();
        (title.m_btnInfinite, title.m_btnPvp, title.m_btnGatchaMaking, title.m_cameraCharacter) = (Go("Infinite", title), Go("Pvp", title), Go("Making", title, false), Go("Camera", title, false));
        title.m_characterCube = Make<Animator>("CharacterCube", title).gameObject;
        // The character cube and the four popups below start inactive.
        title.m_characterCube.SetActive(false);
        (title.m_guideDot, title.m_popupAdCoin, title.m_popupAdEmpty, title.m_popupEmptyBall) = (Go("GuideDot", title, false), Go("AdCoin", title, false), Go("AdEmpty", title, false), Go("EmptyBall", title, false));
        Make<Image>("HeadImage", title).gameObject.AddComponent<HeadImage>();
        Make<InitAds>("InitAds", null);

        // Each dummy part is a mesh under its own Pivot child, so moving the pivot moves the mesh.
        CharacterDummy dummy = Make<CharacterDummy>("CharacterDummy", null);
        (dummy.m_head, dummy.m_body, dummy.m_stick) = (Part(dummy, "Head"), Part(dummy, "Body"), Part(dummy, "Stick"));
        dummy.gameObject.AddComponent<Tween>();
        Touch = Make<TouchCharacter>("TouchCharacter", null);
        // The touch handler is pointed at the character dummy, not the stage dummy.
        Touch.m_character = dummy.transform;
        CharacterStageDummy stage = Make<CharacterStageDummy>("CharacterStageDummy", null);
        (stage.m_head, stage.m_body, stage.m_stick) = (Part(stage, "Head"), Part(stage, "Body"), Part(stage, "Stick"));

        // The character popup sits under a root carrying an Animator and AnimatorCallback.
        GameObject root = Go("PopCharacterRoot", title);
        root.AddComponent<Animator>();
        root.AddComponent<AnimatorCallback>();
        PopCharacter pop = Make<PopCharacter>("PopCharacter", root.transform);
        // Each item type gets one scroll of toggles, built by Scroll.
        pop.m_scrollHead = Scroll(pop, CharacterItem.ItemType.Head);
        pop.m_scrollBody = Scroll(pop, CharacterItem.ItemType.Body);
        pop.m_scrollStick = Scroll(pop, CharacterItem.ItemType.Stick);
        (pop.m_textHeadName, pop.m_textBodyName, pop.m_textTotalLine, pop.m_textGold) = (Make<Text>("HeadName", pop), Make<Text>("BodyName", pop), Make<Text>("TotalLine", pop), Make<Text>("Gold", pop));
        (pop.m_btnHead, pop.m_btnBody, pop.m_btnStick) = (PartButton(pop, "BtnHead"), PartButton(pop, "BtnBody"), PartButton(pop, "BtnStick"));
        // The card sits inside a CardSlot and gets Item, ItemShadow and Name children.
        pop.m_gotchaObj = Make<Image>("Card", Make<Image>("CardSlot", pop)).transform;
        Make<Image>("Item", pop.m_gotchaObj);
        Make<Image>("ItemShadow", pop.m_gotchaObj);
        Make<Text>("Name", pop.m_gotchaObj);
        pop.m_btnGotcha = Go("BtnGotcha", pop);
        PopEnchant enchant = pop.m_popEnchant = Make<PopEnchant>("PopEnchant", pop);
        (enchant.m_imageBg, enchant.m_imageItem) = (Make<Image>("Bg", enchant), Make<Image>("Item", enchant));
        (enchant.m_textLevelFrom, enchant.m_textLevelTo, enchant.m_textGold) = (Make<Text>("From", enchant), Make<Text>("To", enchant), Make<Text>("Gold", enchant));
        enchant.m_btnEnchant = Make<Button>("Enchant", enchant);
        (enchant.m_parHead, enchant.m_parBody, enchant.m_parStick) = (Go("Head", enchant), Go("Body", enchant), Go("Stick", enchant));
        // The enchant popup is hidden once all its fields are set.
        enchant.gameObject.SetActive(false);

        Shop = Make<PopMainShop>("PopMainShop", title);
        (Shop.m_btnAdsForLife, Shop.m_btnAdsForGold, Shop.m_btnClose) = (Make<Button>("AdsForLife", Shop), Make<Button>("AdsForGold", Shop), Make<Button>("Close", Shop));
        ItemParent items = Make<ItemParent>("Items", Shop);
        items.m_mainShop = Shop;
        // The gold pack has value 5000 and the no-ads flag; the cube pack has values 10 and 5
        // without it.
        GoldPack = Pack(items, ShopType.Gold, 5000, 0, true);
        CubePack = Pack(items, ShopType.Cube, 10, 5, false);
        // Only the gold pack's NoAds object is listed as an ad image.
        Shop.m_adsImages = new[] { GoldPack.m_imageNoAds };

        PopAdQuestion question = Make<PopAdQuestion>("PopAdQuestion", title);
        // The ad question rewards 300 and has an inactive Panel; the driller's gold box also
        // starts inactive.
        question.m_rewardCount = 300;
        Go("Panel", question, false);
        Driller = Make<Driller>("Driller", title);
        Driller.m_goldBox = Go("GoldBox", Driller, false);
        Driller.m_popAdQuestion = question;

        Spin = Make<PopSpinResult>("PopSpinResult", title);
        (Spin.m_gold, Spin.m_cube, Spin.m_ball) = (Go("Gold", Spin), Go("Cube", Spin), Go("Ball", Spin));
        (Spin.m_textGold, Spin.m_textCube, Spin.m_textBall) = (Make<Text>("GoldText", Spin), Make<Text>("CubeText", Spin), Make<Text>("BallText", Spin));
        Spin.m_btnOK = Make<Button>("OK", Spin);
        // OK calls OnGetResult, and the result popup then starts hidden.
        Spin.m_btnOK.onClick.AddListener(Spin.OnGetResult);
        Spin.gameObject.SetActive(false);

        GameObject chapters = Go("Chapters", title);
        Chapters = new ButtonInit[2];
        // Two chapter buttons with m_index 0 and 1, each with its check, clear, dot, cool image,
        // reward button and medal text.
        for (int i = 0; i < Chapters.Length; i++)
        {
            ButtonInit chapter = Chapters[i] = Make<ButtonInit>("Chapter" + i, chapters.transform);
            chapter.m_index = i;
            (chapter.m_imageCheck, chapter.m_imageClear, chapter.m_dot) = (Go("Check", chapter), Go("Clear", chapter), Go("Dot", chapter));
            (chapter.m_imageCool, chapter.m_btnReward, chapter.m_textMedal) = (Make<Image>("Cool", chapter), Make<Button>("Reward", chapter), Make<Text>("Medal", chapter));
        }
    }

    /// <summary>One toggle per model; a toggle turned on equips it, its enchant button opens the popup for it.</summary>
    static Transform Scroll(PopCharacter pop, CharacterItem.ItemType type)
    {
        Transform scroll = Make<Image>("Scroll" + type, pop).transform;
        // One toggle per model index, named type_index. Each carries a CharacterItem and an
        // ItemData on the same object.
        for (int i = 0; i < Scenes.ModelCount; i++)
        {
            Toggle toggle = Make<Toggle>(type + "_" + i, scroll);
            CharacterItem item = toggle.gameObject.AddComponent<CharacterItem>();
            (item.m_itemType, item.m_itemIndex, item.m_itemName, item.m_bodyPosY) = (type, i, type + " " + i, -0.05f * i);
            ItemData data = toggle.gameObject.AddComponent<ItemData>();
            data.m_imageItem = Make<Image>("Image", toggle);
            // A 1x1 texture with pivot at the corner and 100 pixels per unit gives the image a
            // non-null sprite.
            data.m_imageItem.sprite = Sprite.Create(new Texture2D(1, 1, TextureFormat.RGBA32, false), new Rect(0, 0, 1, 1), Vector2.zero, 100f);
            data.m_textLevel = Make<Text>("Level", toggle);
            data.m_btnEnchant = Make<Button>("Enchant", toggle);
            // toggle and item are declared inside the loop body, so each closure captures its own
            // toggle rather than the last one.
            data.m_btnEnchant.onClick.AddListener(() => pop.OnShowEnchantPop(toggle.transform));
            // The listener ignores the new value and calls OnSetItem on every change, both on and
            // off.
            toggle.onValueChanged.AddListener(on => item.OnSetItem());
        }
        return scroll;
    }

    static Button PartButton(PopCharacter pop, string name)
    {
        Button button = Make<Button>(name, pop);
        Make<Image>("Image", button);
        Make<Text>("Text", button);
        return button;
    }

    /// <summary>
    /// Creates a shop item named after its type and gives it Value and Price texts and a NoAds
    /// child.
    /// </summary>
    static ShopItemScript Pack(ItemParent items, ShopType type, int value, int value2, bool noAds)
    {
        ShopItemScript pack = Make<ShopItemScript>(type + "Pack", items);
        (pack.m_type, pack.m_value, pack.m_value2, pack.m_isNoAds) = (type, value, value2, noAds);
        pack.m_textValue = Make<Text>("Value", pack);
        pack.m_textPrice = Make<Text>("Price", pack);
        pack.m_imageNoAds = Go("NoAds", pack);
        return pack;
    }
}
