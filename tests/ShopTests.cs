/*
 * Exercises the shop from the title scene. Each test builds it through Open, drives a purchase, a
 * rewarded ad or canvas pay, and then checks the statics, the title labels and the ad doubles.
 * Persistence is checked by NewProcess followed by Open again, which must load back the same gold,
 * cubes and lives. The store and ad doubles are switched through statics:
 * StoreController.PaysPurchases decides whether a buy is paid, and RewardedAd.NoFill decides
 * whether an ad is available.
 */
using System;
using System.Text;
using Facebook.Unity;
using Facebook.Unity.Example;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>The shop: real-money packs, rewarded ads for gold and lives, the driller's gold box, Facebook canvas pay.</summary>
public class ShopTests : GameTest
{
    void Open()
    {
        // Registration comes first, so the scene that StartGame loads is built from TitleScene's
        // parts.
        TitleScene.Register();
        StartGame();
    }

    [Theory]
    [InlineData("gold", true, 6000, 0, 13)]    // 5000 gold and no ads
    [InlineData("gold", false, 1000, 0, 13)]   // not paid: nothing
    [InlineData("cube", true, 1000, 10, 18)]  // 10 cubes and 5 lives
    public void APackIsGrantedAndSavedOnlyWhenPaid(string pack, bool pays, int gold, int cubes, int lives)
    {
        Open();
        // Removing 7 lives leaves room under the maximum, so the cube pack's 5 lives show as 13
        // going to 18, while the gold rows stay at 13.
        TitleScene.MissLives(7);
        // Only a paid gold pack turns ads off; an unpaid buy or the cube pack keeps them on.
        bool noAds = pays && pack == "gold";
        StoreController.PaysPurchases = pays;
        try
        {
            (pack == "gold" ? TitleScene.GoldPack : TitleScene.CubePack).OnClickBuyItem();
        }
        finally
        {
            // Resetting in finally means a click that throws cannot leave later tests with paid
            // purchases.
            StoreController.PaysPurchases = false;
        }
        Engine.RunSeconds(1.5f);   // the life timer ticks
        // Paid gold row: the starting 1000 plus 5000 gives 6000; unpaid row: gold stays at 1000
        // and lives at 13.
        Assert.Equal(new[] { gold, cubes, lives }, new[] { Static.s_goldCount, Static.s_cubeCount, Static.s_lifeCount });
        // The label uses N0 grouping, so the text is checked against the same formatting of the
        // expected number.
        Assert.Equal(gold.ToString("N0"), TitleUI.Instance.m_textGold.text);
        Assert.Equal(noAds, Static.s_isNoAds);
        // The gold pack's no-ads badge shows while ads are still on and is hidden once they are
        // bought off.
        Assert.Equal(!noAds, TitleScene.GoldPack.m_imageNoAds.activeSelf);

        // Simulates a restart, so the values below must come from saved data.
        NewProcess();
        Open();
        Assert.Equal(new[] { gold, cubes, lives }, new[] { Static.s_goldCount, Static.s_cubeCount, Static.s_lifeCount });
        Assert.Equal(!noAds, TitleScene.GoldPack.m_imageNoAds.activeSelf);
        (Static.s_isShownAds, Static.s_playTime) = (false, 0);
        Engine.SendApplicationPause(false);   // a resume shows an interstitial unless ads were bought off
        // With ads on, the resume shows exactly one interstitial; with them bought off, it shows
        // none.
        Assert.Equal(noAds ? 0 : 1, InterstitialAd.ShownCount);
        AssertNoErrors();
    }

    [Theory]
    [InlineData("shop", false, 100, false)]
    [InlineData("timer", false, 100, false)]
    [InlineData("driller", false, 300, false)]
    [InlineData("lives", false, 0, false)]
    [InlineData("timer", true, 0, true)]     // no ad: the "no ad" popup
    [InlineData("driller", true, 0, true)]
    public void ARewardedAdGivesItsRewardAndSavesIt(string from, bool noFill, int gold, bool noAdPopup)
    {
        Open();
        TitleScene.MissLives(5);
        // With NoFill set, the ad does not fill: the timer and driller rows then expect the
        // empty-ad popup and no gold.
        RewardedAd.NoFill = noFill;
        if (from == "shop")
            TitleScene.Shop.OnShowAdsForCoins();
        else if (from == "timer")
            LifeTimer.Instance.OnShowAdsForCoins();
        else if (from == "lives")
            TitleScene.Shop.OnShowAdsForFullLives();
        else
        {
            Driller driller = TitleScene.Driller;
            // Clicks the driller s_drillerClickCount times, which must reveal its gold box.
            for (int i = 0; i < Static.s_drillerClickCount; i++)
                driller.OnClickDriller();
            Assert.True(driller.m_goldBox.activeSelf);
            driller.OnClickGoldBox();
            driller.m_popAdQuestion.OnClickOk();
        }
        Engine.RunSeconds(1.5f);
        // Only the full-lives ad refills to s_maxLifeCount; every other source leaves the 5
        // missing lives missing.
        int lives = from == "lives" ? Static.s_maxLifeCount : Static.s_maxLifeCount - 5;
        // Expected gold is the starting 1000 plus 100 from a shop or timer ad, 300 from the
        // driller, or 0 for the lives ad or a no-fill.
        Assert.Equal((1000 + gold).ToString("N0"), TitleUI.Instance.m_textGold.text);
        Assert.Equal(noAdPopup, TitleUI.Instance.m_popupAdEmpty.activeSelf);
        Assert.Equal(lives, Static.s_lifeCount);
        if (from == "driller")
            Assert.Equal(noFill, TitleScene.Driller.gameObject.activeSelf);

        NewProcess();
        Open();
        Assert.Equal(new[] { 1000 + gold, lives }, new[] { Static.s_goldCount, Static.s_lifeCount });
        AssertNoErrors();
    }

    [Fact]
    public void CanvasPayAsksForTheTypedProductAndIsNotPaid()
    {
        Open();
        // Pay is looked up by name in the assembly that holds Static, added as a component and
        // cast to MenuBase to reach its fields.
        MenuBase pay = (MenuBase)new GameObject("Pay").AddComponent(typeof(Static).Assembly.GetType("Facebook.Unity.Example.Pay"));
        pay.m_fields["Product: "] = "coins";
        // Setting m_clicked and then calling OnGUI acts as pressing the Call Pay button in one GUI
        // pass.
        pay.m_clicked = "Call Pay";
        pay.OnGUI();
        Assert.Equal("Payment not completed", pay.m_lastResponse);
        // The payment does not complete, so gold stays at the starting 1000.
        Assert.Equal(1000, Static.s_goldCount);

        // The request id is base64 of UTF-8 JSON; decoded, it must carry back the typed product
        // and the local user id.
        JSONObject id = new JSONObject(Encoding.UTF8.GetString(Convert.FromBase64String(DGPayment.MakeFbPayRequestId("coins", FB.LocalUserId))));
        Assert.Equal(new[] { "coins", FB.LocalUserId }, new[] { id["productId"].str, id["userId"].str });
    }
}
