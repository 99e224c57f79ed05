/*
 * Tests for the single-player path: main menu, level map, chapter list, the pre-level Target
 * dialog and the loading scene. Helpers reach each state. Settings writes a JSON file, points
 * SA_APPCONFIG_PATH at it and reloads SaAppConfig; OpenMap starts the game and clicks into the
 * map; OpenTarget presses a map button to get the Target panel. Panel and Child find objects
 * without creating any. Tests seed PlayerPrefs, drive the scene with GameHost clicks, presses and
 * keys, and advance time with Wait. They then check PlayerPrefs, Global fields, scene names and
 * the calls logged by DDJni and DGSta.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The single mode's way in: main menu, map, level list, pre-level dialog, loading.</summary>
public class SingleMenuMapTests : GameTest
{
    static void Settings(string json)
    {
        // Each call writes a new temporary file. The settings take effect only through the Reload
        // call after the environment variable points at it.
        string path = System.IO.Path.GetTempFileName();
        System.IO.File.WriteAllText(path, json);
        System.Environment.SetEnvironmentVariable("SA_APPCONFIG_PATH", path);
        SaAppConfig.Reload();
    }

    static void OpenMap()
    {
        GameHost.Start();
        GameHost.Click("Canvas", "OnSingle", null);
        // The one-second wait lets the map scene finish loading after OnSingle.
        Wait(1f);
    }

    static GameObject MapButton(int no)
    {
        return GameObject.Find("Canvas/mapPanel/content/map1/fg_button" + no);
    }

    /// <summary>
    /// Reads slots SkinPos1 to SkinPos8 in slot order.
    /// </summary>
    static int[] SkinSlots()
    {
        return Enumerable.Range(1, 8).Select(i => PlayerPrefs.GetInt("SkinPos" + i)).ToArray();
    }

    static Target OpenTarget(int level)
    {
        OpenMap();
        // Press goes through the button itself: an open level answers "pressed" and a locked one
        // "refused". The 0.2 s wait lets the panel open.
        Assert.StartsWith("pressed", GameHost.Press("map1/fg_button" + level));
        Wait(0.2f);
        return Panel<Target>();
    }

    /// <summary>The open panel holding a T under the canvas (GetComponentInChildren would add one).</summary>
    static T Panel<T>() where T : Component
    {
        // Only direct children of Canvas are searched, and the first one with a matching component
        // wins.
        foreach (Transform child in GameObject.Find("Canvas").transform)
        {
            T panel = child.GetComponents<Component>().OfType<T>().FirstOrDefault();
            if (panel != null)
            {
                return panel;
            }
        }
        return null;
    }

    /// <summary>The child of that name, if any (a placeholder's Find would make one).</summary>
    static GameObject Child(string parent, string name)
    {
        // Only direct children of the parent are checked, by exact name.
        foreach (Transform child in GameObject.Find(parent).transform)
        {
            if (child.name == name)
            {
                return child.gameObject;
            }
        }
        return null;
    }

    // --- main menu ---

    [Fact]
    public void MainMenuSetsUpTheFirstRunAndItsButtonsWork()
    {
        GameHost.Start();
        SingleMain menu = GameObject.Find("Canvas").GetComponent<SingleMain>();

        // A first run grants 10 hearts and fills the eight skin slots with 1 to 8 in some order,
        // which is why they are compared after sorting.
        Assert.Equal(10, PlayerPrefs.GetInt("Hearts"));
        Assert.Equal(Enumerable.Range(1, 8), SkinSlots().OrderBy(x => x));

        // One click each turns sound and music off. Both flags become 1 and both buttons switch to
        // sprite 1 of their set.
        GameHost.Click("Canvas", "OnSound", null);
        GameHost.Click("Canvas", "OnMusic", null);
        Assert.Equal(1, PlayerPrefs.GetInt("NoSound"));
        Assert.Equal("soundSprites1", menu.soundImage.sprite.name);
        Assert.Equal(1, PlayerPrefs.GetInt("NoMusic"));
        Assert.Equal("musicSprites1", menu.musicImage.sprite.name);

        GameHost.Click("Canvas", "OnShop", null);
        Assert.Equal(SingleShopType.Prop, Panel<SingleShop>().shopType);

        // OnTest unlocks up to level 10 with 3 stars on each, giving 30 stars, and opens mission
        // 1.
        GameHost.Click("Canvas", "OnTest", null);
        Assert.Equal(10, PlayerPrefs.GetInt("LatestLevel"));
        Assert.Equal(30, PlayerPrefs.GetInt("AllStars"));
        Assert.Equal(3, PlayerPrefs.GetInt("LevelStar10"));
        Assert.Equal(1, PlayerPrefs.GetInt("MissionOpen1"));

        // OnReset clears progress and settings, then runs the first-run setup again: skin slots
        // are marked as set up and hearts return to 10.
        GameHost.Click("Canvas", "OnReset", null);
        Assert.Equal(0, PlayerPrefs.GetInt("LatestLevel"));
        Assert.Equal(0, PlayerPrefs.GetInt("NoSound"));
        Assert.Equal(1, PlayerPrefs.GetInt("InitedSkinPos"));
        Assert.Equal(10, PlayerPrefs.GetInt("Hearts"));

        // After the reset the player is new again: the single mode opens with the intro.
        GameHost.Click("Canvas", "OnSingle", null);
        Wait(1f);
        Assert.Equal(Global.sceneSingleStory, Application.loadedLevelName);
        NoErrors();
    }

    [Fact]
    public void TheBackKeyOnTheMenuOpensOneExitDialogWhoseNoClosesItAndYesQuits()
    {
        GameHost.Start();
        // Two Escape presses in a row still leave a single Exit dialog.
        GameHost.Key(KeyCode.Escape);
        GameHost.Key(KeyCode.Escape);
        Assert.Single(EngineHost.Roots.SelectMany(r => r.GetComponentsInChildren<Exit>()));

        GameHost.Click("prefabExitL(Clone)", "OnNo", null);
        Wait(0.1f);
        // OnNo closes the dialog, and after a short wait Exit.current is null. A fresh Escape then
        // opens a dialog whose OnYes requests quit.
        Assert.Null(Exit.current);
        GameHost.Key(KeyCode.Escape);
        GameHost.Click("prefabExitL(Clone)", "OnYes", null);
        Assert.True(EngineHost.QuitRequested);
        NoErrors();
    }

    [Fact]
    public void ASecondStartKeepsTheSkinOrderAndTheSpentHearts()
    {
        GameHost.Start();
        int[] slots = SkinSlots();
        // Hearts are lowered to 4 before reloading the menu. The asserts show that a second start
        // keeps them and the skin order.
        Global.SetHearts(4, false, true);

        Load("singleMain");

        Assert.Equal(slots, SkinSlots());
        Assert.Equal(4, PlayerPrefs.GetInt("Hearts"));
        NoErrors();
    }

    [Fact]
    public void MusicOnPlaysAgainAndSoundOffMutesTheButtons()
    {
        GameHost.Start();
        AudioSource music = GameObject.Find("Canvas").GetComponent<AudioSource>();
        // The music is started by hand so the toggle has something to stop and resume.
        music.Play();

        GameHost.Click("Canvas", "OnMusic", null);
        Assert.False(music.isPlaying);
        GameHost.Click("Canvas", "OnMusic", null);
        Assert.True(music.isPlaying);
        Assert.Equal(0, PlayerPrefs.GetInt("NoMusic"));

        // oneShotCount counts button click sounds. With sound off, neither the shop click nor the
        // toggle adds one; the click that turns sound back on does.
        int clicks = music.oneShotCount;
        GameHost.Click("Canvas", "OnSound", null);
        GameHost.Click("Canvas", "OnShop", null);
        Assert.Equal(clicks, music.oneShotCount);
        GameHost.Click("Canvas", "OnSound", null);
        Assert.Equal(clicks + 1, music.oneShotCount);
        NoErrors();
    }

    [Fact]
    public void MoreGamesShowsOnlyWhenTheSettingsAllowItAndIsAskedAgainEverySecond()
    {
        GameHost.Start();
        GameObject more = GameObject.Find("Canvas").GetComponent<SingleMain>().moreButton;
        Assert.False(more.activeSelf);

        // The settings change after the menu is running. The button appears after a wait just over
        // a second, and an OnShowUI event with 100 -1 is logged.
        Settings("{\"isMoreGame\": true}");
        Wait(1.1f);
        Assert.True(more.activeSelf);
        Assert.Contains("OnShowUI 100 -1", DGSta.Events);

        // OnMore calls ShowMore on DDJni and logs the matching OnClickUI event.
        GameHost.Click("Canvas", "OnMore", null);
        Assert.Contains("ShowMore ", DDJni.Calls);
        Assert.Contains("OnClickUI 100 -1", DGSta.Events);
        NoErrors();
    }

    // --- map ---

    [Fact]
    public void ALockedLevelsButtonTakesNoPress()
    {
        OpenMap();
        // With no progress only level 1 is open. Level 2 refuses a press, and the map panel has no
        // OnButton method to call by name, so no Target opens.
        Assert.StartsWith("refused", GameHost.Press("map1/fg_button2"));
        Assert.StartsWith("no method", GameHost.Click("Canvas/mapPanel", "OnButton", "2"));
        Wait(0.2f);
        Assert.Null(Panel<Target>());
        NoErrors();
    }

    [Fact]
    public void LevelsPastTenShowOnceLevelElevenIsUnlocked()
    {
        // Level 10 finished with one star unlocks level 11, which is the first button of the
        // second map piece.
        PlayerPrefs.SetInt("LatestLevel", 10);
        PlayerPrefs.SetInt("LevelStar10", 1);
        OpenMap();
        Assert.StartsWith("pressed", GameHost.Press("map2/fg_button1"));
        Wait(0.2f);
        Assert.Equal(11, Global.levelNO);
        Assert.NotNull(Panel<Target>());
        NoErrors();
    }

    [Fact]
    public void MapShowsTheLevelsStarsBannerAndSpirit()
    {
        // Levels 1 and 2 are played, with 3 and 1 stars.
        PlayerPrefs.SetInt("LatestLevel", 2);
        PlayerPrefs.SetInt("LevelStar1", 3);
        PlayerPrefs.SetInt("LevelStar2", 1);

        OpenMap();

        // Played levels use openedSp and show their stars, level 3 is next with its animation,
        // level 4 is unopened and disabled, and map2 stays hidden.
        Assert.Equal("openedSp", MapButton(1).GetComponent<Image>().sprite.name);
        Assert.True(MapButton(1).transform.Find("starFg3").gameObject.activeSelf);
        Assert.True(MapButton(2).transform.Find("starFg1").gameObject.activeSelf);
        Assert.False(MapButton(2).transform.Find("starFg2").gameObject.activeSelf);
        Assert.Equal("nextSp", MapButton(3).GetComponent<Image>().sprite.name);
        Assert.True(MapButton(3).transform.Find("anim").gameObject.activeSelf);
        Assert.Equal("unopenSp", MapButton(4).GetComponent<Image>().sprite.name);
        Assert.False(MapButton(4).GetComponent<Button>().enabled);
        Assert.False(Child("Canvas/mapPanel/content/map2", "fg_button1").activeSelf);

        Level level = GameObject.Find("Canvas").GetComponent<Level>();
        Transform banner = level.transform.Find("banner");
        Assert.True(banner.gameObject.activeSelf);
        // With the banner shown, it is 105 high, the main button sits at 175, the map is lifted to
        // 100, and a banner ad is requested.
        Assert.Equal(105f, banner.GetComponent<RectTransform>().rect.height);
        Assert.Equal(175f, level.mainButton.localPosition.y);
        Assert.Equal(100f, GameObject.Find("Canvas/mapPanel/content/map1").transform.localPosition.y);
        Assert.Contains(DDJni.Calls, c => c.StartsWith("ShowAD True") && c.EndsWith("\"Banner\"} 0"));
        Assert.Equal("jl_happy", level.spiritSpine.GetComponent<SkeletonAnimation>().state.GetCurrent(0).AnimationName);

        // Buying noads hides the banner, drops the box button to the bottom height and moves the
        // map back to 0.
        DDJni.TestCompletePurchase("noads");
        Wait(0.2f);
        Assert.False(banner.gameObject.activeSelf);
        Assert.Equal(level.bottomButton.localPosition.y, level.boxButton.localPosition.y);
        Assert.Equal(0f, GameObject.Find("Canvas/mapPanel/content/map1").transform.localPosition.y);
        NoErrors();
    }

    [Fact]
    public void MapBannerOffInTheSettingsPutsTheButtonsAtTheBottom()
    {
        // With is_mapbanner false the layout starts at the bottom and no banner ad is requested.
        Settings("{\"is_mapbanner\": false}");
        OpenMap();
        Level level = GameObject.Find("Canvas").GetComponent<Level>();
        Assert.False(level.transform.Find("banner").gameObject.activeSelf);
        Assert.Equal(level.bottomButton.localPosition.y, level.mainButton.localPosition.y);
        Assert.Equal(0f, GameObject.Find("Canvas/mapPanel/content/map1").transform.localPosition.y);
        Assert.DoesNotContain(DDJni.Calls, c => c.StartsWith("ShowAD True"));
        NoErrors();
    }

    [Fact]
    public void TheCloudMovesUntilLevelTenHasAStarThenClearsOnceAndStaysGone()
    {
        // Sets level 10's stars, reloads the map and returns its cloud, or null once the cloud is
        // gone.
        GameObject CloudOfLoadedMap(int star)
        {
            PlayerPrefs.SetInt("LevelStar10", star);
            Load(Global.sceneSingleLevel);
            return Child("Canvas/mapPanel/content/map2", "fg_cloud");
        }

        // Without a star the cloud loops. With the first star its Motion runs and cloudOpen is
        // stored as 1, so the next load has no cloud at all.
        GameObject moving = CloudOfLoadedMap(0);
        Assert.True(moving.GetComponent<MoveLoop>().enabled);
        Assert.False(moving.GetComponent<Motion>().enabled);

        GameObject clearing = CloudOfLoadedMap(1);
        Assert.True(clearing.GetComponent<Motion>().enabled);
        Assert.Equal(1, PlayerPrefs.GetInt("cloudOpen"));

        Assert.Null(CloudOfLoadedMap(1));
        NoErrors();
    }

    [Fact]
    public void MapButtonsOpenTheirScreensAndPanels()
    {
        OpenMap();

        // Each map button opens its own panel. OnMain returns to the main menu scene after the
        // load wait.
        GameHost.Click("Canvas", "OnBox", null);
        Assert.NotNull(Panel<SingleShop>());
        GameHost.Click("Canvas", "OnAddHearts", null);
        Assert.NotNull(Panel<GetLifePanel>());
        GameHost.Click("Canvas", "OnAddCoin", null);
        Assert.NotNull(Panel<GetCoinPanel>());
        GameHost.Click("Canvas", "OnMission", null);
        Assert.NotNull(Child("Canvas", "prefabMission(Clone)"));

        GameHost.Click("Canvas", "OnMain", null);
        Wait(1f);
        Assert.Equal("singleMain", Application.loadedLevelName);
        NoErrors();
    }

    [Fact]
    public void ScrollingTheMapHidesTheSpiritAndItComesBackWithTheOtherMood()
    {
        OpenMap();
        GameObject spirit = GameObject.Find("Canvas/spiritButton");
        // OnSpirit opens a bubble. A scroll hides both the spirit and the bubble within 0.05 s,
        // and after another second the spirit returns with emotion 0.
        GameHost.Click("Canvas", "OnSpirit", null);
        Assert.NotNull(GameObject.Find("bubbleDialog"));

        GameHost.Click("Canvas/mapPanel", "OnScrolled", null);
        Wait(0.05f);
        Assert.False(spirit.activeSelf);
        Assert.Null(GameObject.Find("bubbleDialog"));

        Wait(1f);
        Assert.True(spirit.activeSelf);
        Assert.Equal(0, Global.spiritEmotionNO);
        NoErrors();
    }

    // --- level list ---

    [Fact]
    public void LevelListShowsLockedLevelsAndBestPercentAndOpensTheTarget()
    {
        // LatestLevel 2 leaves level 3 open. Level 3 had a best of 45%.
        PlayerPrefs.SetInt("LatestLevel", 2);
        PlayerPrefs.SetInt("LevelPercent3", 45);

        Load("singleChapter");

        // The chapter scene requests an ad with id 1 and level -1.
        Assert.Contains("ShowAD True False {\"id\":1,\"level\":-1} 0", DDJni.Calls);
        Transform content = GameObject.Find("Canvas/levelPanel").transform.Find("panel/content");
        // Child index 2 is level 3: unlocked, showing "45%" and a fill of 0.45. Index 3 is level
        // 4, locked, with its button disabled.
        Transform third = content.GetChild(2);
        Assert.False(third.Find("lock").gameObject.activeSelf);
        Assert.Equal("45%", third.Find("percent").GetComponent<ArtText>().text);
        Assert.Equal(0.45f, third.Find("percentBg/percentFg").GetComponent<Image>().fillAmount);
        Assert.True(content.GetChild(3).Find("lock").gameObject.activeSelf);
        Assert.False(content.GetChild(3).GetComponent<Button>().enabled);

        // Clicking level 3 opens its Target. With no revive record for it, loadRecordY stays
        // false.
        third.GetComponent<Button>().onClick.Invoke();
        Wait(0.2f);
        Assert.Equal(3, Global.levelNO);
        Assert.NotNull(Panel<Target>());
        Assert.False(Global.loadRecordY);
        NoErrors();
    }

    /// <summary>Picks level 2 of the list, left at 40% with a revive point, and answers the Born panel.</summary>
    static void ChooseLevelWithRevivePoint(int coins, string answer)
    {
        PlayerPrefs.SetInt("LatestLevel", 2);
        PlayerPrefs.SetInt("LevelPercent2", 40);
        PlayerPrefs.SetFloat("LevelRecordY2", 12.5f);
        PlayerPrefs.SetInt("PlayerCoin", coins);
        Load("singleChapter");
        // Child index 1 is level 2. Its stored record height of 12.5 brings up the BornPanel,
        // which is answered by method name.
        GameObject.Find("Canvas/levelPanel").transform.Find("panel/content").GetChild(1).GetComponent<Button>().onClick.Invoke();
        Wait(0.2f);
        GameHost.Click(Panel<BornPanel>().name, answer, null);
        Wait(0.2f);
    }

    [Fact]
    public void StartingFromTheRevivePointCostsFiftyCoinsOnPlay()
    {
        // With 60 coins, OK selects the revive point. The 50 coins are taken only on Play, leaving
        // 10.
        ChooseLevelWithRevivePoint(60, "OnOK");
        Assert.True(Global.loadRecordY);

        GameHost.Click(Panel<Target>().name, "OnPlay", null);
        Wait(0.5f);

        Assert.Equal(10, PlayerPrefs.GetInt("PlayerCoin"));
        Assert.Equal(Global.sceneSingleLoading, Application.loadedLevelName);
        NoErrors();
    }

    [Theory]
    [InlineData(40, "OnOK", true)]
    [InlineData(60, "OnClose", false)]
    public void WithoutCoinsTheRevivePointSendsToBuyingCoinsAndCloseStartsFromTheStart(int coins, string answer, bool buyCoins)
    {
        // With 40 coins, OK cannot pay 50, so BuyCoinPanel opens instead of the Target. With 60
        // coins, OnClose skips the revive and the Target stays. Both cases leave loadRecordY
        // false.
        ChooseLevelWithRevivePoint(coins, answer);

        Assert.False(Global.loadRecordY);
        Assert.Equal(!buyCoins, Panel<Target>() != null);
        Assert.Equal(buyCoins, Panel<BuyCoinPanel>() != null);
        NoErrors();
    }

    // --- pre-level dialog and loading ---

    [Fact]
    public void ChoosingALevelOnTheMapPlaysItThroughTheLoadingScene()
    {
        PlayerPrefs.SetInt("LatestLevel", 2);
        // Two shields are stored. Selecting the shield and playing spends one and passes it on
        // through Global.shieldNum.
        PlayerPrefs.SetInt("ShieldNum", 2);
        Target target = OpenTarget(3);
        Assert.Equal("3", target.transform.Find("popBox/levelNO").GetComponent<ArtText>().text);

        GameHost.Click(target.name, "OnShield", null);
        Assert.True(target.shieldButton.transform.Find("select").gameObject.activeSelf);
        GameHost.Click(target.name, "OnPlay", null);
        Wait(0.5f);

        Assert.Equal(1, PlayerPrefs.GetInt("ShieldNum"));
        Assert.Equal(1, Global.shieldNum);
        Assert.Equal(Global.sceneSingleLoading, Application.loadedLevelName);
        Assert.Equal("3", GameObject.Find("Canvas").GetComponent<Loading>().levelNum.text);
        // The loading scene shows level 3 and reaches singleGame within 2.5 s.
        Wait(2.5f);
        Assert.Equal("singleGame", Application.loadedLevelName);
        NoErrors();
    }

    [Fact]
    public void TheGuideFingerOpensTheTargetOfItsLevel()
    {
        OpenMap();
        // The guide for level 2 is shown directly through SaUIMgr, not through progress.
        SaUIMgr.Current.ShowGuideLevel(2);
        Wait(0.1f);

        GameHost.Click(Panel<GuideLevel>().name, "OnFinger", null);
        Wait(0.1f);

        Assert.Null(Panel<GuideLevel>());
        Assert.Equal(2, Global.levelNO);
        Assert.Equal("2", Panel<Target>().transform.Find("popBox/levelNO").GetComponent<ArtText>().text);
        NoErrors();
    }

    [Fact]
    public void WithoutShieldsTheShieldOpensTheShopAndTheSkinSlotShowsOnceUnlocked()
    {
        // With the skin guide done and skin 3 chosen, the Target shows skin 3's icon. With no
        // shields the button shows addSp, and a click opens the prop shop instead of selecting.
        PlayerPrefs.SetInt("GuideUnlockSkin", 1);
        PlayerPrefs.SetInt("CurSkin", 3);
        Target target = OpenTarget(1);
        Assert.True(target.skinBg.activeSelf);
        Assert.Equal("qiu3_1_1", target.skinBg.transform.Find("icon").GetComponent<Image>().sprite.name);
        Assert.Equal("addSp", target.shieldButton.GetComponent<Image>().sprite.name);

        GameHost.Click(target.name, "OnShield", null);
        Assert.Equal(0, Global.shieldNum);
        Assert.Equal(SingleShopType.Prop, Panel<SingleShop>().shopType);
        NoErrors();
    }

    [Theory]
    [InlineData(2, "gift_life_3", 13, 0, 0)]
    [InlineData(7, "gift_gold_150", 10, 150, 0)]
    [InlineData(10, "gift_dun", 10, 0, 1)]
    public void TheGiftBoxGivesItsWeightedReward(int index, string skin, int hearts, int coins, int shields)
    {
        // Eleven weights where only the given index is 1, e.g. index 2 gives
        // 0,0,1,0,0,0,0,0,0,0,0, so the draw can land only there.
        string weights = string.Join(",", Enumerable.Range(0, 11).Select(i => i == index ? "1" : "0"));
        Settings("{\"is_lhad\": true, \"lvshow\": 100, \"perInterXlh\": 0, \"pc_lhjl\": \"" + weights + "\"}");
        Target target = OpenTarget(1);
        Assert.True(target.giftButton.gameObject.activeSelf);

        // After 3 s the box shows the drawn gift and its done button, and an interstitial with id
        // 4 for level 1 is logged. gift_life_3 raises hearts from 10 to 13, gift_gold_150 gives
        // 150 coins and gift_dun one shield.
        GameHost.Click(target.name, "OnGift", null);
        Wait(3f);

        TargetBoxPanel box = Panel<TargetBoxPanel>();
        Assert.Equal(skin, box.gift.GetComponent<SkeletonAnimation>().initialSkinName);
        Assert.True(box.doneButton.activeSelf);
        Assert.Contains(DDJni.Calls, c => c.StartsWith("ShowInterstritialOnly {\"id\":4,\"level\":1}"));
        Assert.Equal(hearts, PlayerPrefs.GetInt("Hearts"));
        Assert.Equal(coins, PlayerPrefs.GetInt("PlayerCoin"));
        Assert.Equal(shields, PlayerPrefs.GetInt("ShieldNum"));
        NoErrors();
    }
}
