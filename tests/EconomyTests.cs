/*
 * Exercises the coin, heart and shop screens by clicking through GameHost, then checks the results
 * in PlayerPrefs, the DDJni call log, the DGSta events and the panels' own widgets. Most tests
 * begin with OpenMap, which starts the game and opens the single-player map. Click then invokes a
 * named method on a named object, asserts that the click landed and advances time by 0.1 s so that
 * new panels can open. Settings writes a JSON file, points SA_APPCONFIG_PATH at it and reloads
 * SaAppConfig, so it has to run before the screen that reads those settings opens. Every test ends
 * with NoErrors.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EconomyTests : GameTest
{
    /// <summary>
    /// Looks the object up by name through GameHost.FindAny; tests treat a null result as proof
    /// that a panel has closed.
    /// </summary>
    static GameObject Find(string name)
    {
        return GameHost.FindAny(name);
    }

    /// <summary>
    /// Fails at the click itself unless GameHost.Click returns text starting with "clicked", so a
    /// misspelled object or method shows up here rather than in a later assertion; the 0.1 s wait
    /// lets the handler open or close panels before the next check.
    /// </summary>
    static void Click(string name, string method, string arg = null)
    {
        Assert.StartsWith("clicked", GameHost.Click(name, method, arg));
        Wait(0.1f);
    }

    /// <summary>
    /// Reads the shared message panel's text; this throws if the panel is not open, because Find
    /// then returns null.
    /// </summary>
    static string CommonText()
    {
        return Find("prefabCommonPanel(Clone)").GetComponent<CommonPanel>().contentText.text;
    }

    /// <summary>
    /// Each call writes a new, uniquely named file in the temp directory. The JSON is written
    /// exactly as given, so callers must already use double quotes.
    /// </summary>
    static void Settings(string json)
    {
        string path = Path.Combine(Path.GetTempPath(), "appconfig-" + Guid.NewGuid().ToString("N") + ".json");
        File.WriteAllText(path, json);
        Environment.SetEnvironmentVariable("SA_APPCONFIG_PATH", path);
        SaAppConfig.Reload();
    }

    /// <summary>Opens the map as a player does: the menu first, then its single button.</summary>
    static void OpenMap()
    {
        GameHost.Start();
        Click("Canvas", "OnSingle");
        Wait(1f);
        // Comparing the scene with Global.sceneSingleLevel makes the test fail early if the menu's
        // single button did not load the map.
        Assert.Equal(Global.sceneSingleLevel, Application.loadedLevelName);
    }

    [Fact]
    public void CoinChooserOpensTheShopWhosePacksEndUnpaidAndWhoseVideoAndChestCoolDown()
    {
        OpenMap();
        Click("Canvas", "OnAddCoin");
        // Choosing to buy closes the coin chooser and opens the shop in its place.
        Click("prefabGetCoin(Clone)", "OnBuyCoin");
        Assert.Null(Find("prefabGetCoin(Clone)"));
        BuyCoinPanel shop = Find("prefabBuyCoin(Clone)").GetComponent<BuyCoinPanel>();
        // The packs list coins and prices in the same order: 1000 for $0.99, 2500 for $1.99 and
        // 20000 for $9.99.
        Assert.Equal(new[] { "1000", "2500", "20000" }, shop.coinTexts.Select(t => t.text));
        Assert.Equal(new[] { "$0.99", "$1.99", "$9.99" }, shop.moneyTexts.Select(t => t.text));

        Click("prefabBuyCoin(Clone)", "OnBuy1");
        Click("prefabBuyCoin(Clone)", "OnBuy2");
        Click("prefabBuyCoin(Clone)", "OnBuy3");
        // Each buy button only starts a store purchase for its product id; no coins arrive until a
        // purchase completes.
        Assert.Equal(new[] { "Startpurchase ballmania.coin1", "Startpurchase ballmania.coin2", "Startpurchase ballmania.coin3" },
            DDJni.Calls.Where(c => c.StartsWith("Startpurchase")));
        // With purchases reported unsupported, the button starts no purchase and shows a system
        // alert instead, so the Startpurchase count stays at 3 and no message panel opens.
        DDJni.iapSupported = false;
        Click("prefabBuyCoin(Clone)", "OnBuy2");
        Assert.Equal(3, DDJni.Calls.Count(c => c.StartsWith("Startpurchase")));
        Assert.Contains(DDJni.Calls, c => c.StartsWith("ShowSystemAlert Sorry"));
        Assert.Equal(0, PlayerPrefs.GetInt("PlayerCoin"));
        Assert.Null(Find("prefabCommonPanel(Clone)"));

        // Watching the free video pays 200 coins, stores the watch time and disables the button;
        // the countdown reads 14:59 or 15:00, depending on whether a second has passed since the
        // click.
        Assert.True(shop.watchButton.GetComponentInChildren<Button>().interactable);
        Click("prefabBuyCoin(Clone)", "OnWatchVideo");
        Assert.Equal(200, PlayerPrefs.GetInt("PlayerCoin"));
        Assert.NotEqual("", PlayerPrefs.GetString("FreeCoinWatchTime"));
        Assert.False(shop.watchButton.GetComponentInChildren<Button>().interactable);
        Assert.Contains(shop.watchTimeText.text, new[] { "14:59", "15:00" });

        // The chest opens the card flop and starts its own cooldown, which the timer icon shows.
        Click("prefabBuyCoin(Clone)", "OnGetChest");
        Assert.NotNull(Find("FlopPanel(Clone)"));
        Assert.False(shop.chestButton.GetComponentInChildren<Button>().interactable);
        Assert.True(shop.chestTimeIcon.activeSelf);

        // The mission button asks the platform for the Tapjoy rewards screen and closes the shop.
        Click("prefabBuyCoin(Clone)", "OnDoMission");
        Assert.Contains("ShowTapjoyRewards", DDJni.Calls);
        Assert.Null(Find("prefabBuyCoin(Clone)"));
        NoErrors();
    }

    [Fact]
    public void OnlyAPaidPurchaseAddsItsPackHidesTheBannerAndThanks()
    {
        OpenMap();
        Assert.True(DDJni.banner.visible);

        // A product id that matches no pack pays nothing, opens no panel and reports no payment.
        DDJni.TestCompletePurchase("ballmania.unknown");
        Wait(0.1f);
        Assert.Equal(0, PlayerPrefs.GetInt("PlayerCoin"));
        Assert.Null(Find("prefabCommonPanel(Clone)"));
        Assert.DoesNotContain(DGSta.Events, e => e.StartsWith("OnPay"));

        // Starting from 120 coins, coin2 adds its 2500 for a total of 2620. A paid purchase also
        // hides the banner and thanks the player with the no-ads message.
        PlayerPrefs.SetInt("PlayerCoin", 120);
        DDJni.TestCompletePurchase("ballmania.coin2");
        Wait(0.1f);
        Assert.Equal(2620, PlayerPrefs.GetInt("PlayerCoin"));
        Assert.False(DDJni.banner.visible);
        Assert.Equal("Thanks for your purchase! Play with no ads.", CommonText());
        Assert.Contains(DGSta.Events, e => e.StartsWith("OnPay 1.99"));
        NoErrors();
    }

    [Fact]
    public void FreeCoinsShowTheButtonsTheSettingsAllowAndTheChestPaysTheFlop()
    {
        // Turning off is_cvideoad hides only the watch button. With wt_cbxinterad at 60, the chest
        // timer reads 00:59 or 01:00 once the chest is used.
        Settings("{\"is_cvideoad\": false, \"wt_cbxinterad\": 60}");
        OpenMap();
        Click("Canvas", "OnAddCoin");
        Click("prefabGetCoin(Clone)", "OnFreeCoin");
        FreeCoinPanel panel = Find("prefabFreeCoinL(Clone)").GetComponent<FreeCoinPanel>();
        Assert.True(panel.missionButton.activeSelf);
        Assert.False(panel.watchButton.activeSelf);
        Assert.True(panel.chestButton.activeSelf);

        Click("prefabFreeCoinL(Clone)", "OnGetChest");
        Assert.Contains(panel.chestTimeText.text, new[] { "00:59", "01:00" });
        Assert.False(panel.chestButton.GetComponent<Button>().interactable);
        FlopPanel flop = Find("FlopPanel(Clone)").GetComponent<FlopPanel>();
        // The 7 s wait lets the flop's cards become clickable before card 4 is picked; closing the
        // flop afterwards leaves 200 coins.
        Wait(7f);
        flop.OnClickCard(4);
        Wait(1f);
        flop.OnClose();
        Wait(0.1f);
        Assert.Equal(200, PlayerPrefs.GetInt("PlayerCoin"));
        NoErrors();
    }

    [Fact]
    public void FreeHeartsVideoAddsFiveHeartsAndShowsItsCooldown()
    {
        OpenMap();
        Click("Canvas", "OnAddHearts");
        Click("prefabGetLife(Clone)", "OnFreeLife");
        FreeLifePanel panel = Find("prefabFreeLifeL(Clone)").GetComponent<FreeLifePanel>();
        Assert.True(panel.watchButton.activeSelf);
        Assert.True(panel.chestButton.activeSelf);

        // The video adds 5 hearts to the starting 10, then disables only the watch button and
        // leaves the chest usable.
        Click("prefabFreeLifeL(Clone)", "OnWatchVideo");
        Assert.Equal(15, PlayerPrefs.GetInt("Hearts"));
        Assert.False(panel.watchButton.GetComponent<Button>().interactable);
        Assert.Contains(panel.watchTimeText.text, new[] { "14:59", "15:00" });
        Assert.True(panel.chestButton.GetComponent<Button>().interactable);
        NoErrors();
    }

    [Fact]
    public void HeartsCost350CoinsAndTooFewCoinsLeadToTheCoinShop()
    {
        OpenMap();
        // 400 coins cover one purchase of 5 hearts at 350, leaving 50. The second attempt with 50
        // coins changes nothing, and confirming its message opens the coin shop.
        PlayerPrefs.SetInt("PlayerCoin", 400);
        Click("Canvas", "OnAddHearts");
        Click("prefabGetLife(Clone)", "OnBuyLife");
        Assert.Null(Find("prefabGetLife(Clone)"));
        Click("prefabBuyLifeL(Clone)", "OnOK");
        Assert.Equal(50, PlayerPrefs.GetInt("PlayerCoin"));
        Assert.Equal(15, PlayerPrefs.GetInt("Hearts"));
        Assert.Equal("The lives purchased succeed!", CommonText());
        Click("prefabCommonPanel(Clone)", "OnOK");

        Click("Canvas", "OnAddHearts");
        Click("prefabGetLife(Clone)", "OnBuyLife");
        Click("prefabBuyLifeL(Clone)", "OnOK");
        Assert.Equal(50, PlayerPrefs.GetInt("PlayerCoin"));
        Assert.Equal(15, PlayerPrefs.GetInt("Hearts"));
        Assert.StartsWith("Gold coin is insufficient", CommonText());
        Click("prefabCommonPanel(Clone)", "OnOK");
        Assert.NotNull(Find("prefabBuyCoin(Clone)"));
        NoErrors();
    }

    [Fact]
    public void TheFlopPaysThePickedCardAndNothingWhenClosedEarly()
    {
        OpenMap();
        int paid = -1;
        // ShowFlop reports the amount paid through its callback; -1 shows that the callback has
        // not run yet.
        SaUIMgr.Current.ShowFlop(FlopType.Heart, n => paid = n);
        Wait(0.1f);
        FlopPanel flop = Find("FlopPanel(Clone)").GetComponent<FlopPanel>();
        // A heart flop shows only the heart cards, and they stay disabled until the 7 s wait ends.
        Assert.True(flop.hearts[0].parent.gameObject.activeSelf);
        Assert.False(flop.coins[0].parent.gameObject.activeSelf);
        Assert.False(flop.hearts[2].GetComponent<Button>().interactable);
        Wait(7f);
        Assert.True(flop.hearts.All(c => c.GetComponent<Button>().interactable));
        // Picking card 2 disables it; 5 s later the done view is showing, an interstitial with id
        // 13 has been requested, and closing pays 3.
        flop.OnClickCard(2);
        Assert.False(flop.hearts[2].GetComponent<Button>().interactable);
        Wait(5f);
        Assert.True(flop.doneGO.activeSelf);
        Assert.Contains(DDJni.Calls, c => c.StartsWith("ShowInterst") && c.Contains("\"id\":13"));
        flop.OnClose();
        Assert.Equal(3, paid);

        // Closing a flop before any card is picked still calls back, with 0.
        SaUIMgr.Current.ShowFlop(FlopType.Coin, n => paid = n);
        Wait(0.1f);
        Find("FlopPanel(Clone)").GetComponent<FlopPanel>().OnClose();
        Assert.Equal(0, paid);
        NoErrors();
    }

    [Fact]
    public void TheShopSellsSkinsAtTheirSlotsSelectsOwnedOnesAndSellsShields()
    {
        OpenMap();
        Click("Canvas", "OnBox");
        GameObject shop = Find("prefabShop(Clone)");
        // Opening the shop hides the HUD coin button, which comes back when the shop closes.
        Assert.Null(Find("Canvas/coinButton"));
        Transform content = shop.transform.Find("popBox/skinPanel/content");
        // SkinPos3 is the slot that holds skin 3. Buttons sit on a three-column grid with columns
        // 170 units apart and rows 200 apart, so slot 4 lands at (0, -280); the price comes from
        // singleSkinCoins for that slot.
        int pos = PlayerPrefs.GetInt("SkinPos3");
        int price = Global.singleSkinCoins[pos];
        Transform button = content.Find("button3");
        Assert.Equal(new Vector3(-170f + 170f * (pos % 3), -80f - 200f * (pos / 3), 0), button.localPosition);
        Assert.Equal(price.ToString(), button.Find("buyBg/num").GetComponent<ArtText>().text);
        Assert.True(button.Find("lock").gameObject.activeSelf);

        // With the price plus 600 coins, buying skin 3 unlocks and selects it, sets
        // GuideUnlockSkin and leaves 600 coins.
        PlayerPrefs.SetInt("PlayerCoin", price + 600);
        button.GetComponent<Button>().onClick.Invoke();
        Assert.Equal(1, PlayerPrefs.GetInt("SkinOpen3"));
        Assert.Equal(3, PlayerPrefs.GetInt("CurSkin"));
        Assert.Equal(1, PlayerPrefs.GetInt("GuideUnlockSkin"));
        Assert.Equal(600, PlayerPrefs.GetInt("PlayerCoin"));
        Assert.False(button.Find("lock").gameObject.activeSelf);
        Assert.True(button.Find("selectBg/select").gameObject.activeSelf);

        // Selecting skin 0, which is already owned, costs nothing and clears skin 3's selection
        // mark.
        content.Find("button0").GetComponent<Button>().onClick.Invoke();
        Assert.Equal(0, PlayerPrefs.GetInt("CurSkin"));
        Assert.Equal(600, PlayerPrefs.GetInt("PlayerCoin"));
        Assert.False(button.Find("selectBg/select").gameObject.activeSelf);

        // The remaining 600 coins buy exactly one shield, so the second try leaves ShieldNum at 1
        // and shows the insufficient-coins message.
        Click("prefabShop(Clone)", "OnBuyShield");
        Assert.Equal(1, PlayerPrefs.GetInt("ShieldNum"));
        Assert.Equal(0, PlayerPrefs.GetInt("PlayerCoin"));
        Assert.Equal("1", shop.transform.Find("popBox/top/shieldBg/num").GetComponent<ArtText>().text);
        Click("prefabShop(Clone)", "OnBuyShield");
        Assert.Equal(1, PlayerPrefs.GetInt("ShieldNum"));
        Assert.StartsWith("Gold coin is insufficient", CommonText());

        Click("prefabShop(Clone)", "OnClose");
        Assert.NotNull(Find("Canvas/coinButton"));
        NoErrors();
    }

    [Fact]
    public void ThePropPanelSellsOneAddTimeFor600CoinsAndClosesEitherWay()
    {
        OpenMap();
        int closed = 0;
        PlayerPrefs.SetInt("PlayerCoin", 700);
        // The close callback runs once for each panel, whether the buy succeeds or fails, so
        // closed reaches 2.
        SaUIMgr.Current.ShowBuyProp(PropType.AddTime, () => closed++);
        Wait(0.1f);
        Assert.Equal("600", Find("prefabBuyProp(Clone)").GetComponent<BuyPropPanel>().priceText.text);
        // 700 coins cover the 600 price, leaving 100, and only AddTimeNum rises.
        Click("prefabBuyProp(Clone)", "OnBuyProp");
        Assert.Equal(100, PlayerPrefs.GetInt("PlayerCoin"));
        Assert.Equal(1, PlayerPrefs.GetInt("AddTimeNum"));
        Assert.Equal(0, PlayerPrefs.GetInt("ShieldNum"));
        Assert.Null(Find("prefabBuyProp(Clone)"));

        SaUIMgr.Current.ShowBuyProp(PropType.Shield, () => closed++);
        Wait(0.1f);
        // With only 100 coins left, the shield purchase is refused.
        Click("prefabBuyProp(Clone)", "OnBuyProp");
        Assert.Equal(0, PlayerPrefs.GetInt("ShieldNum"));
        Assert.StartsWith("Gold coin is insufficient", CommonText());
        Assert.Equal(2, closed);
        NoErrors();
    }

    [Fact]
    public void TheHudFollowsCoinsHeartsAndStarsAndFlyersReachTheirButtons()
    {
        OpenMap();
        ArtText coins = Find("coinButton").GetComponent<SingleCoin>().numText;
        Heart heart = Find("heartButton").GetComponent<Heart>();
        Star star = Find("starButton").GetComponent<Star>();

        Global.SetCoin(500);
        Assert.Equal("500", coins.text);
        // The second argument makes the counter roll from 500 to 700 over time: after 0.2 s it
        // shows a value strictly between the two, and 2 s later it shows 700.
        Global.SetCoin(700, 200);
        Wait(0.2f);
        Assert.InRange(int.Parse(coins.text), 501, 699);
        Wait(2f);
        Assert.Equal("700", coins.text);

        Global.SetHearts(3);
        Assert.Equal("3", heart.numText.text);
        // At zero hearts the count text empties and a countdown appears, matching 04:xx or 05:xx.
        Global.SetHearts(0);
        Wait(1.1f);
        Assert.Equal("", heart.numText.text);
        Assert.Matches("^0[45]:[0-9]{2}$", heart.timeText.text);

        // With mission 1 open, the tint appears only once the stars reach missionNeedStars[0].
        PlayerPrefs.SetInt("MissionOpen1", 1);
        Global.SetStars(Global.missionNeedStars[0] - 1);
        Assert.Equal((Global.missionNeedStars[0] - 1).ToString(), star.numText.text);
        Assert.False(star.tintGO.activeSelf);
        Global.SetStars(Global.missionNeedStars[0]);
        Assert.True(star.tintGO.activeSelf);

        // The buttons are moved to known spots so the flyers' distance can be measured. After
        // another 0.45 s, each flyer must be within 90 units of its button and no farther away
        // than it was at 0.5 s, and both are gone 0.2 s later.
        Find("Canvas/coinButton").transform.localPosition = new Vector3(200, 300, 0);
        Find("Canvas/heartButton").transform.localPosition = new Vector3(-200, 300, 0);
        SaUIMgr.Current.SpawnFlyCoin();
        SaUIMgr.Current.SpawnFlyHeart();
        Wait(0.5f);
        float coinFar = Vector3.Distance(Find("prefabFlyCoin(Clone)").transform.localPosition, new Vector3(200, 300, 0));
        float heartFar = Vector3.Distance(Find("prefabFlyHeart(Clone)").transform.localPosition, new Vector3(-200, 300, 0));
        Wait(0.45f);
        Assert.InRange(Vector3.Distance(Find("prefabFlyCoin(Clone)").transform.localPosition, new Vector3(200, 300, 0)), 0f, Math.Min(coinFar, 90f));
        Assert.InRange(Vector3.Distance(Find("prefabFlyHeart(Clone)").transform.localPosition, new Vector3(-200, 300, 0)), 0f, Math.Min(heartFar, 90f));
        Wait(0.2f);
        Assert.Null(Find("prefabFlyCoin(Clone)"));
        Assert.Null(Find("prefabFlyHeart(Clone)"));
        NoErrors();
    }

    [Fact]
    public void TheMessagePanelAnswersOkOrCancelAndTheExitDialogQuitsOnlyOnYes()
    {
        GameHost.Start();
        string answer = null;
        // The final true shows the close button; closing answers "cancel", while OK answers "ok".
        SaUIMgr.Current.ShowCommonPanel("Hello", null, (dlg, button) => answer = button, true);
        Wait(0.1f);
        CommonPanel panel = Find("prefabCommonPanel(Clone)").GetComponent<CommonPanel>();
        Assert.Equal("Hello", panel.contentText.text);
        Assert.True(panel.closeButton.activeSelf);
        Assert.False(panel.contentImage.gameObject.activeSelf);
        Click("prefabCommonPanel(Clone)", "OnClose");
        Assert.Equal("cancel", answer);
        Assert.Null(Find("prefabCommonPanel(Clone)"));
        SaUIMgr.Current.ShowCommonPanel("Again", null, (dlg, button) => answer = button);
        Wait(0.1f);
        Assert.False(Find("prefabCommonPanel(Clone)").GetComponent<CommonPanel>().closeButton.activeSelf);
        Click("prefabCommonPanel(Clone)", "OnOK");
        Assert.Equal("ok", answer);

        // ShowExit(false) opens prefabExit under Canvas, and ShowExit(true) opens prefabExitL;
        // only Yes requests quitting.
        SaUIMgr.Current.ShowExit(false);
        Wait(0.1f);
        Assert.Same(GameObject.Find("Canvas").transform, Find("prefabExit(Clone)").transform.parent);
        Click("prefabExit(Clone)", "OnNo");
        Assert.Null(Find("prefabExit(Clone)"));
        Assert.False(EngineHost.QuitRequested);
        SaUIMgr.Current.ShowExit(true);
        Wait(0.1f);
        Click("prefabExitL(Clone)", "OnYes");
        Assert.True(EngineHost.QuitRequested);
        NoErrors();
    }
}
