/*
 * Tests that start the game up to its title and drive the character popup, the gacha, the enchant
 * popup, the chapter reward and the spin result through toggles, button events, simulated mouse
 * input and UI hits, then check the game's static state, the dummies' meshes and the UI text.
 * Every test calls Open before it touches Pop, TitleUI or the title's scene objects. Persistence
 * is checked by calling NewProcess and then Open again, which resets the statics and restarts the
 * game while keeping only the save folder, so anything still asserted after that must have been
 * saved and read back.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The title's character popup (equip, preview, rotate, gacha, enchant), the chapter reward and the spin result.</summary>
public class CharacterTests : GameTest
{
    static PopCharacter Pop => PopCharacter.Instance;
    /// <summary>
    /// The tests treat a scroll's child order as the model index, so child i is the item whose
    /// m_index is i.
    /// </summary>
    static Transform Item(Transform scroll, int index) => scroll.GetChild(index);
    static float HeadY(Component dummy) => dummy.transform.GetChild(0).localPosition.y;   // the head's pivot

    /// <summary>
    /// This is also called after each NewProcess, so the restarted game again runs from Intro to
    /// the title with the title scene registered.
    /// </summary>
    void Open()
    {
        TitleScene.Register();
        StartGame();
    }

    /// <summary>
    /// The one-element array is a box that the listener can write and the caller can read later. It
    /// turns true only if something invokes the shop button's onClick, and the tests take that as
    /// the shop opening.
    /// </summary>
    static bool[] WatchShop()
    {
        bool[] opened = { false };
        TitleUI.Instance.m_btnShop.onClick.AddListener(() => opened[0] = true);
        return opened;
    }

    /// <summary>The level of every item of the three scrolls, 0 when not owned.</summary>
    static int[] Levels() => new[] { Static.s_itemHead, Static.s_itemBody, Static.s_itemStick }
        .SelectMany(list => Enumerable.Range(0, Scenes.ModelCount).Select(i => list.FirstOrDefault(x => x.m_index == i)?.m_level ?? 0)).ToArray();

    [Fact]
    public void EquippingShowsTheItemsOnBothDummiesAndSavesThem()
    {
        Open();
        Assert.Equal(-100f, Static.s_curCharacterPosY);   // the start's body: -100 marks no offset
        Assert.All(new Component[] { CharacterDummy.Instance, CharacterStageDummy.Instance }, d => Assert.Equal(0f, d.transform.GetChild(1).localPosition.y));
        Static.s_itemHead.Add(new UserItem(Static.s_headIndex == 4 ? 3 : 4, 3));
        UserItem head = Static.s_itemHead.Last();
        Static.s_itemBody.Add(new UserItem(Static.s_bodyIndex == 4 ? 3 : 4, 2));
        UserItem body = Static.s_itemBody.Last();
        // A body other than the equipped one is picked, so setting isOn to true really changes the
        // toggle and fires onValueChanged.
        Item(Pop.m_scrollBody, Static.s_bodyIndex == 0 ? 1 : 0).GetComponent<Toggle>().isOn = true;
        Engine.RunSeconds(0.15f);   // that body's head punch is running when the next body is equipped
        Item(Pop.m_scrollHead, head.m_index).GetComponent<Toggle>().isOn = true;
        Item(Pop.m_scrollBody, body.m_index).GetComponent<Toggle>().isOn = true;
        Engine.RunSeconds(0.5f);

        // The body lowers the head by 0.05 per index. For example, body 4 gives -0.2, so the
        // head's pivot should sit at 0.57 - 0.2 = 0.37 on both dummies.
        float posY = -0.05f * body.m_index;
        Assert.Equal(new[] { head.m_index, body.m_index }, new[] { Static.s_headIndex, Static.s_bodyIndex });
        Assert.Equal(posY, Static.s_curCharacterPosY);
        foreach (Component dummy in new Component[] { CharacterDummy.Instance, CharacterStageDummy.Instance })
        {
            // Child 0 of each dummy is the head and child 1 is the body, each with its mesh on its
            // own first child. The title dummy and the stage dummy must both show the new pair.
            Assert.Same(CharacterManager.Instance.m_heads[head.m_index], dummy.transform.GetChild(0).GetChild(0).GetComponent<MeshFilter>().mesh);
            Assert.Same(CharacterManager.Instance.m_bodies[body.m_index], dummy.transform.GetChild(1).GetChild(0).GetComponent<MeshFilter>().mesh);
            Assert.Equal(0.57f + posY, HeadY(dummy), 4);
        }
        Assert.Same(CharacterManager.Instance.m_headImages[head.m_index], HeadImage.Instance.GetComponent<Image>().sprite);
        Assert.Equal("Head " + head.m_index, Pop.m_textHeadName.text);
        Assert.Equal("+6", Pop.m_textTotalLine.text);

        // After the restart, the equipped indices and the head offset can only come from what was
        // saved.
        NewProcess();
        Open();
        Assert.Equal(new[] { head.m_index, body.m_index }, new[] { Static.s_headIndex, Static.s_bodyIndex });
        Assert.Equal(0.57f + posY, HeadY(CharacterStageDummy.Instance), 4);
        AssertNoErrors();
    }

    [Fact]
    public void HoldingALockedItemPreviewsItAndDraggingRotatesTheCharacter()
    {
        Open();
        // Picks head 1 when head 0 is equipped and head 0 otherwise, so the held item always
        // differs from the equipped one.
        int equipped = Static.s_headIndex, locked = equipped == 0 ? 1 : 0;
        MeshFilter head = CharacterDummy.Instance.m_head;
        // RaycastAll now reports the item under the pointer. Holding the button previews that
        // head's mesh and name, and releasing it brings back the equipped head without changing
        // s_headIndex.
        Engine.SetUIHits(Item(Pop.m_scrollHead, locked).gameObject);
        Engine.SetMouse(new Vector3(300, 200, 0), true);
        Engine.Frame();
        Assert.Same(CharacterManager.Instance.m_heads[locked], head.mesh);
        Assert.Equal("Head " + locked, Pop.m_textHeadName.text);
        Engine.SetMouse(new Vector3(300, 200, 0), false);
        Engine.Frame();
        Assert.Same(CharacterManager.Instance.m_heads[equipped], head.mesh);
        Assert.Equal(equipped, Static.s_headIndex);

        GameObject touch = TitleScene.Touch.gameObject;
        // The press stops the dummy's Tween so that the drag controls the rotation. The release
        // turns the Tween back on.
        Engine.SendMessage(touch, "OnMouseDown");
        Assert.False(CharacterDummy.Instance.GetComponent<Tween>().enabled);
        // The pointer moves 30 pixels left from where it was released, and the expected end angle
        // is 30 degrees about y.
        Engine.SetMouse(new Vector3(270, 200, 0), true);
        Engine.SendMessage(touch, "OnMouseDrag");
        Engine.Frame();
        Engine.SendMessage(touch, "OnMouseUp");
        Assert.Equal(30f, CharacterDummy.Instance.transform.localEulerAngles.y, 3);
        Assert.True(CharacterDummy.Instance.GetComponent<Tween>().enabled);
        AssertNoErrors();
    }

    [Theory]
    [InlineData(1, 0, 0, 0)]        // a cube pays first
    [InlineData(0, 600, 0, 100)]    // else 500 gold
    [InlineData(0, 499, 0, 499)]    // neither: the shop opens and nothing is drawn
    public void GachaSpendsACubeOr500GoldForOneItemLevel(int cubes, int gold, int cubesLeft, int goldLeft)
    {
        Open();
        (Static.s_cubeCount, Static.s_goldCount) = (cubes, gold);
        // The counts are saved because the restart below reads them back from the save.
        Static.SaveUserData();
        bool[] shop = WatchShop();
        int[] before = Levels();
        Pop.OnGotcha();
        // The making button is active only when a draw was allowed. Otherwise OnGotcha opens the
        // shop instead.
        bool drawn = TitleUI.Instance.m_btnGatchaMaking.activeSelf;
        Assert.Equal(!drawn, shop[0]);
        if (drawn)
            Pop.OnStartGotcha();
        // Three seconds of game time let the draw finish before the levels are read.
        Engine.RunSeconds(3f);

        int[] after = Levels();
        // These are the indices of every level that changed, and a draw must raise exactly one of
        // them, by one.
        int[] raised = Enumerable.Range(0, after.Length).Where(i => after[i] != before[i]).ToArray();
        Assert.Equal(drawn ? 1 : 0, raised.Length);
        if (drawn)
        {
            int i = raised[0];
            Assert.Equal(before[i] + 1, after[i]);
            // Index i = k·ModelCount + j stands for item j of scroll k, where scrolls 0, 1 and 2
            // are head, body and stick, the same order Levels uses.
            Assert.Equal("+" + after[i], Item(new[] { Pop.m_scrollHead, Pop.m_scrollBody, Pop.m_scrollStick }[i / Scenes.ModelCount], i % Scenes.ModelCount).GetComponent<ItemData>().m_textLevel.text);
        }
        NewProcess();
        Open();
        Assert.Equal(new[] { cubesLeft, goldLeft }, new[] { Static.s_cubeCount, Static.s_goldCount });
        Assert.Equal(after, Levels());
        AssertNoErrors();
    }

    [Theory]
    [InlineData(2, 1500, 1000, 3)]      // 500·2^(level−1)
    [InlineData(2, 999, 1000, 2)]       // too little gold: the shop opens, nothing is spent
    [InlineData(9, 128000, 128000, 10)] // the last level hides the button and the popup
    public void EnchantCostsDoubleEachLevelUpTo10(int level, int gold, int cost, int levelAfter)
    {
        Open();
        // A new save owns exactly one head, so Single picks it.
        UserItem head = Static.s_itemHead.Single();
        (head.m_level, Static.s_goldCount) = (level, gold);
        Static.SaveUserData();
        Static.SaveUserItem();
        // Refreshes the gold text so the paid and unpaid cases both start from the text of the
        // gold just set.
        TitleUI.Instance.SetGoldText();
        bool[] shop = WatchShop();
        ItemData item = Item(Pop.m_scrollHead, head.m_index).GetComponent<ItemData>();
        item.m_btnEnchant.onClick.Invoke();
        PopEnchant popup = Pop.m_popEnchant;
        // The cost is 500·2^(level−1). Level 2 costs 500·2 = 1000, and level 9 costs 500·256 =
        // 128000, which leaves 0 gold in that case.
        Assert.Equal(new[] { "+" + level, "+" + (level + 1), cost.ToString() }, new[] { popup.m_textLevelFrom.text, popup.m_textLevelTo.text, popup.m_textGold.text });
        popup.m_btnEnchant.onClick.Invoke();
        Engine.RunSeconds(1f);

        bool paid = levelAfter > level;
        Assert.Equal(!paid, shop[0]);
        Assert.Equal(levelAfter, head.m_level);
        // The gold text is in N0 format. For example, 1500 − 1000 gives "500", while the unpaid
        // 999 stays "999".
        Assert.Equal((paid ? gold - cost : gold).ToString("N0"), TitleUI.Instance.m_textGold.text);
        if (paid)
            Assert.Equal(levelAfter == 10 ? "+10(MAX)" : "+" + levelAfter, item.m_textLevel.text);
        // At level 10 the enchant button and the popup both hide, so no further enchant can start.
        Assert.Equal(levelAfter < 10, item.m_btnEnchant.gameObject.activeSelf);
        Assert.Equal(levelAfter < 10, popup.gameObject.activeSelf);
        NewProcess();
        Open();
        Assert.Equal(levelAfter, Static.s_itemHead.Single().m_level);
        Assert.Equal(paid ? gold - cost : gold, Static.s_goldCount);
    }

    [Fact]
    public void AChapterAllAtTheTopMedalPays1000GoldOnce()
    {
        Open();
        // Maps 0–19 form chapter 0 and maps 20–39 form chapter 1, and 2 is the top medal. Map 19
        // gets medal 1, so only chapter 1 qualifies for the reward.
        for (int i = 0; i < 40; i++)
            Static.s_mapData[i].SetData(true, i == 19 ? 1 : 2, 1);   // chapter 0 misses one top medal
        Static.SaveStageData();
        // The reward buttons are checked after a restart, so their state comes from the saved
        // stage data.
        NewProcess();
        Open();
        ButtonInit[] chapters = TitleScene.Chapters;
        Assert.False(chapters[0].m_btnReward.gameObject.activeSelf);
        Assert.True(chapters[1].m_btnReward.gameObject.activeSelf);
        Assert.True(TitleUI.Instance.m_guideDot.activeSelf);
        chapters[1].m_btnReward.onClick.Invoke();
        // A new save's 1000 gold plus the 1000 reward gives "2,000". The guide dot goes off
        // because no reward is left to claim.
        Assert.Equal("2,000", TitleUI.Instance.m_textGold.text);
        Assert.False(TitleUI.Instance.m_guideDot.activeSelf);

        NewProcess();
        Open();
        Assert.Equal(2000, Static.s_goldCount);
        Assert.False(TitleScene.Chapters[1].m_btnReward.gameObject.activeSelf);
        // After the restart the claimed chapter keeps its button hidden and shows its clear image.
        Assert.True(TitleScene.Chapters[1].m_imageClear.activeSelf);
        AssertNoErrors();
    }

    [Theory]
    [InlineData(2)]
    [InlineData(4)]   // more balls than the 3 lives missing: the timer must move back by the 3
    public void TheSpinResultAddsItsPrizesAndTheBallsStay(int balls)
    {
        Open();
        int max = Static.s_maxLifeCount;
        TitleScene.MissLives(3);
        // This grants 250 gold, 2 cubes and the given number of balls. The gold text checked
        // below, "1,250", is the starting 1000 plus the 250.
        TitleScene.Spin.SetPopData(250, 2, balls);
        TitleScene.Spin.m_btnOK.onClick.Invoke();
        Engine.RunSeconds(1.5f);   // the life timer ticks
        // With 4 balls the count ends one above the maximum, at max − 3 + 4, and the ticking timer
        // must not take that extra life back.
        Assert.Equal(max - 3 + balls, Static.s_lifeCount);
        Assert.Equal(new[] { "1,250", "2" }, new[] { TitleUI.Instance.m_textGold.text, TitleUI.Instance.m_gotchaBtn.m_usageCount.text });

        // Each call takes one life, so two calls give max − 5 + balls, and that value must also
        // survive the restart.
        LifeTimer.Instance.OnReduceLife();   // two stages played
        LifeTimer.Instance.OnReduceLife();
        Assert.Equal(max - 5 + balls, Static.s_lifeCount);
        NewProcess();
        Open();
        Assert.Equal(new[] { max - 5 + balls, 1250, 2 }, new[] { Static.s_lifeCount, Static.s_goldCount, Static.s_cubeCount });
        AssertNoErrors();
    }
}
