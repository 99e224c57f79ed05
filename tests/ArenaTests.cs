/*
 * Drives the arena scenes end to end through the GameTest base. Each test sets PlayerPrefs or
 * Global fields, loads a scene by name, and fires button handlers through GameHost.Click or
 * collisions through EngineHost.Trigger. It then advances play with Wait and asserts on scene
 * objects, saved prefs and the native calls recorded in DDJni.Calls. The small static helpers find
 * objects by name or by a path under the Canvas, read uGUI text, and click with a check on the
 * host's answer. Config rewrites the bundled settings and must run before the scene that reads
 * them is loaded.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The arena mode: lobby, daily award, arena shop and gift, the difficulty choice, the round and
/// its result. Nothing in src loads "lobby", so it opens as the editor opens it.
/// </summary>
public class ArenaTests : GameTest
{
    /// <summary>The ads settings as the config server would have cached them.</summary>
    static void Config(params string[] fromTo)
    {
        // Reads the appconfig.json copied beside the tests under Resources, the same file the
        // Resources loader would serve.
        string json = File.ReadAllText(AppContext.BaseDirectory + "Resources/appconfig.json");
        // fromTo holds pairs: an even index is the exact text to find and the next index is its
        // replacement, so the count must be even.
        for (int i = 0; i < fromTo.Length; i += 2)
        {
            // Each search text must be present, so a setting renamed or reformatted in the JSON
            // fails here instead of silently keeping its default. Replace swaps every occurrence.
            Assert.Contains(fromTo[i], json);
            json = json.Replace(fromTo[i], fromTo[i + 1]);
        }
        // Saved under the prefs key appconfig6, so only scenes loaded after this call see the
        // changed settings.
        PlayerPrefs.SetString("appconfig6", json);
    }

    /// <summary>
    /// The tests expect null from this once a panel has closed, for example dailyPanel(Clone) after
    /// OnTake. They also pass slash-separated paths such as button4/bar/num.
    /// </summary>
    static GameObject Find(string name)
    {
        return GameHost.FindAny(name);
    }

    /// <summary>
    /// Transform.Find also reaches inactive children, which the activeSelf false checks need. A
    /// path that does not exist throws on .gameObject.
    /// </summary>
    static GameObject Child(string path)
    {
        return Find("Canvas").transform.Find(path).gameObject;
    }

    static string Text(string name)
    {
        return Find(name).GetComponent<Text>().text;
    }

    /// <summary>
    /// Asserts that the host answered "clicked" rather than "refused", then plays 0.1 s so the
    /// steps the handler starts get frames.
    /// </summary>
    static void Click(string objectName, string method, string arg = null)
    {
        Assert.StartsWith("clicked", GameHost.Click(objectName, method, arg));
        Wait(0.1f);
    }

    [Fact]
    public void LobbyTakesTheNameLaysOutTheButtonsAndAnswersThem()
    {
        // Today's date marks the daily award as taken, so no dailyPanel opens over the lobby; the
        // daily test below shows the other case.
        PlayerPrefs.SetString("DailyDate", DateTime.Now.ToShortDateString());
        Load("lobby");
        Lobby lobby = Find("Canvas").GetComponent<Lobby>();

        // A new player's name field holds "player", the same default used for PlayerName further
        // down.
        Assert.Equal("player", Find("nameField").GetComponent<InputField>().text);
        Assert.True(Find("singleButton").activeSelf);
        Assert.False(Child("restore").activeSelf || Child("noADButton").activeSelf);
        // With default settings three buttons sit at x -220 and 220, with the arrow at 110. The
        // test below, with setButton hidden, expects ±165 for the remaining two.
        Assert.Equal(-220f, Find("soundButton").transform.localPosition.x);
        Assert.Equal(220f, Child("setButton").transform.localPosition.x);
        Assert.Equal(110f, Child("rateArrow").transform.localPosition.x);

        // OnSound toggles: the first click sets NoSound to 1 and shows soundSp0, and the second
        // shows soundSp1 again.
        Click("Canvas", "OnSound");
        Assert.Equal(1, PlayerPrefs.GetInt("NoSound"));
        Assert.Same(lobby.soundSp0, Find("soundButton").GetComponent<Image>().sprite);
        Click("Canvas", "OnSound");
        Assert.Same(lobby.soundSp1, Find("soundButton").GetComponent<Image>().sprite);
        // The button click is played as a one-shot on the Canvas's AudioSource.
        Assert.Same(UIMgr.Instance.buttonSound, Find("Canvas").GetComponent<AudioSource>().lastOneShot);

        Click("Canvas", "OnRate");
        Click("Canvas", "OnSet");
        // restore and noADButton are inactive, and the host answers these two clicks with
        // "refused". They go through GameHost.Click directly because Click would fail on that
        // answer.
        Assert.StartsWith("refused", GameHost.Click("Canvas", "OnNoAD", null));
        Assert.StartsWith("refused", GameHost.Click("Canvas", "OnRestore", null));
        // OnRate and OnSet leave the last two native calls in this order, so the refused clicks
        // added none after them.
        Assert.Equal(new[] { "GotoRateApp", "ShowChargingBoostAlert" }, DDJni.Calls.Skip(DDJni.Calls.Count - 2));
        Assert.Equal(1, PlayerPrefs.GetInt("ClickedRate"));
        Assert.False(Child("rateArrow").activeSelf);

        // A name of blanks keeps the player in the lobby and leaves PlayerName reading "player".
        Find("nameField").GetComponent<InputField>().text = "  ";
        Click("Canvas", "OnGame");
        Wait(1f);
        Assert.Equal("lobby", Application.loadedLevelName);
        Assert.Equal("player", PlayerPrefs.GetString("PlayerName", "player"));

        Find("nameField").GetComponent<InputField>().text = "Ann";
        Click("Canvas", "OnGuide");
        Wait(0.5f);
        Assert.Equal(Global.sceneGuide, Application.loadedLevelName);
        NoErrors();
    }

    [Fact]
    public void PlayGoesToTheTutorialFirstThenThroughTheStartInterstitialByTheSettings()
    {
        // For a player not yet marked Guided, OnGame goes to the tutorial scene and saves the name
        // both to prefs and to GameDataSingleton.
        NewPlayer();
        Load("lobby");
        Find("nameField").GetComponent<InputField>().text = "Ann";
        Click("Canvas", "OnGame");
        Wait(0.5f);
        Assert.Equal(Global.sceneGuide, Application.loadedLevelName);
        Assert.Equal("Ann", PlayerPrefs.GetString("PlayerName"));
        Assert.Equal("Ann", GameDataSingleton.Data.name);

        // With Guided set to 1, OnGame goes to diff instead. Under the default settings no start
        // interstitial is logged.
        PlayerPrefs.SetInt("Guided", 1);
        Load("lobby");
        Click("Canvas", "OnGame");
        Wait(0.5f);
        Assert.Equal("diff", Application.loadedLevelName);
        Assert.DoesNotContain(DDJni.Calls, c => c.StartsWith("ShowStartInterstitial"));

        // A later launch, with these settings cached from the config server.
        EngineHost.Reset();
        // Both search texts must match the JSON exactly. The swaps turn showStartFull on and
        // showBattery off before the lobby loads.
        Config("\"showStartFull\": false", "\"showStartFull\": true", "\"showBattery\": true", "\"showBattery\": false");
        Load("lobby");
        // With these settings setButton is hidden and the other two buttons move to ±165. OnGame
        // then logs ShowStartInterstitial, matched with its trailing space, before reaching diff.
        Assert.False(Child("setButton").activeSelf);
        Assert.Equal(-165f, Find("soundButton").transform.localPosition.x);
        Assert.Equal(165f, Find("rateButton").transform.localPosition.x);
        Click("Canvas", "OnGame");
        Wait(0.5f);
        Assert.Contains("ShowStartInterstitial ", DDJni.Calls);
        Assert.Equal("diff", Application.loadedLevelName);
        NoErrors();
    }

    [Fact]
    public void DailyAwardShowsOnceADayCountsConsecutiveDaysWrapsAfterSevenAndCreditsTheDay()
    {
        // With no DailyDate saved, the lobby opens the panel, credits day 1's 20 coins, sets
        // DailyNO to 1 and stamps today's date.
        Load("lobby");
        Assert.NotNull(Find("dailyPanel(Clone)"));
        Assert.Equal(20, PlayerPrefs.GetInt("PlayerCoin"));
        Assert.Equal(1, PlayerPrefs.GetInt("DailyNO"));
        Assert.Equal(DateTime.Now.ToShortDateString(), PlayerPrefs.GetString("DailyDate"));
        Click("dailyPanel(Clone)", "OnTake");
        Assert.Null(Find("dailyPanel(Clone)"));

        // A second visit on the same day opens no panel.
        Load("lobby");
        Assert.Null(Find("dailyPanel(Clone)"));

        // Yesterday's date with day 3 continues the streak to day 4, worth 50 coins. The panel
        // marks day4's coin but not day5's.
        string yesterday = DateTime.Now.AddDays(-1).ToShortDateString();
        PlayerPrefs.SetString("DailyDate", yesterday);
        PlayerPrefs.SetInt("DailyNO", 3);
        Load("lobby");
        Assert.Equal(4, PlayerPrefs.GetInt("DailyNO"));
        Assert.Equal(20 + 50, PlayerPrefs.GetInt("PlayerCoin"));
        Assert.True(Child("dailyPanel(Clone)/day4/coin").activeSelf);
        Assert.False(Child("dailyPanel(Clone)/day5/coin").activeSelf);

        // After day 7 the streak wraps back to day 1.
        PlayerPrefs.SetString("DailyDate", yesterday);
        PlayerPrefs.SetInt("DailyNO", 7);
        Load("lobby");
        Assert.Equal(1, PlayerPrefs.GetInt("DailyNO"));

        // A two-day gap also restarts at day 1. The total 20 + 50 + 20 + 20 counts four credited
        // visits, with 20 for each day 1.
        PlayerPrefs.SetString("DailyDate", DateTime.Now.AddDays(-2).ToShortDateString());
        PlayerPrefs.SetInt("DailyNO", 5);
        Load("lobby");
        Assert.Equal(1, PlayerPrefs.GetInt("DailyNO"));
        Assert.Equal(20 + 50 + 20 + 20, PlayerPrefs.GetInt("PlayerCoin"));
        NoErrors();
    }

    [Fact]
    public void ArenaShopSellsSkinsByTheirSlotsAndPropsAndPaysTheVideoAndTheGift()
    {
        GameHost.Start();
        PlayerPrefs.SetString("DailyDate", DateTime.Now.ToShortDateString());
        Load("lobby");
        Click("Canvas", "OnShop");
        Assert.Equal(1, PlayerPrefs.GetInt("ClickedShop"));
        // Button 4's price is looked up through the position saved in SkinPos4, so the test
        // follows whatever arrangement the shop stored.
        int slot = PlayerPrefs.GetInt("SkinPos4");
        int price = Global.skinCoins[slot];
        Assert.Equal(price.ToString(), Find("button4/bar/num").GetComponent<ArtText>().text);

        // This leaves exactly 599 after skin 4 is bought. The shield then fails without charging
        // (ShieldNum 0, still 599), so it costs more than 599.
        Global.SetCoin(price + 599);
        Find("button4").GetComponent<Button>().onClick.Invoke();
        Assert.Equal(1, PlayerPrefs.GetInt("SkinOpen4"));
        Assert.Equal(4, PlayerPrefs.GetInt("CurSkin"));
        Assert.True(Find("button4/select").activeSelf);
        // Choosing skin 0 only selects it: the balance is still 599 at the check below.
        Find("button0").GetComponent<Button>().onClick.Invoke();
        Assert.Equal(0, PlayerPrefs.GetInt("CurSkin"));
        Click("shopPanel(Clone)", "OnBuyShield");
        Assert.Equal(0, PlayerPrefs.GetInt("ShieldNum"));
        Assert.Equal(599, PlayerPrefs.GetInt("PlayerCoin"));
        // Extra time costs exactly 600 here: one purchase leaves 0 coins and the top bar shows the
        // count as *1.
        Global.SetCoin(600);
        Click("shopPanel(Clone)", "OnBuyTime");
        Assert.Equal(1, PlayerPrefs.GetInt("AddTimeNum"));
        Assert.Equal("*1", Find("top/num2").GetComponent<ArtText>().text);
        Assert.Equal(0, PlayerPrefs.GetInt("PlayerCoin"));

        // What OnWatch opens when no video is ready (the stand-in always has one).
        UIMgr.Instance.ShowGift(GiftType.Coin, 15);
        Wait(6f);
        Gift gift = Find("giftPanel(Clone)").GetComponent<Gift>();
        // The box holding the score object is the winning one, so any other box in gift.boxes is a
        // miss.
        Transform prize = Find("score").transform.parent;
        Transform miss = Array.Find(gift.boxes, b => b != prize);
        // A miss offers RETRY, and OnPlay deals the boxes again. A winning pick then logs
        // ShowInterstritialOnly, and the next OnPlay closes the panel and credits the 15 coins.
        gift.OnBox(miss);
        Wait(2f);
        Assert.Equal("RETRY", gift.playGO.transform.Find("Text").GetComponent<Text>().text);
        Click("giftPanel(Clone)", "OnPlay");
        Wait(6f);
        gift.OnBox(Find("score").transform.parent);
        Wait(2f);
        Assert.Contains("ShowInterstritialOnly ", DDJni.Calls);
        Click("giftPanel(Clone)", "OnPlay");
        Assert.Null(Find("giftPanel(Clone)"));
        Assert.Equal(15, PlayerPrefs.GetInt("PlayerCoin"));
        Assert.Equal("15", Text("addCoinPanel(Clone)/num"));
        Click("addCoinPanel(Clone)", "OnClose");
        Assert.Null(Find("addCoinPanel(Clone)"));

        // Watching credits 50 more at once: 15 + 50 = 65, and the add-coin panel shows 50.
        Click("shopPanel(Clone)", "OnWatch");
        Assert.Equal(65, PlayerPrefs.GetInt("PlayerCoin"));
        Assert.Equal("50", Text("addCoinPanel(Clone)/num"));
        NoErrors();
    }

    /// <summary>The "diff" scene's button of that difficulty, which opens the arena.</summary>
    static GameObject OpenArena(int diffNO)
    {
        Load("diff");
        Click("Canvas", "OnDiff", diffNO.ToString());
        Wait(0.5f);
        // The object named player in the loaded arena is the ball passed to the triggers below.
        return Find("player");
    }

    /// <summary>
    /// One key press through the host, W unless another key is given.
    /// </summary>
    static void Jump(KeyCode key = KeyCode.W)
    {
        GameHost.Key(key);
    }

    [Fact]
    public void TheDifficultyChosenAfterTheTutorialStartsAnArenaRoundOfIt()
    {
        Load("lobby");
        Click("Canvas", "OnGuide");
        Wait(0.5f);
        // Finishing the tutorial through GameManager's OnGuideFinished leads to the diff scene.
        Click("GameManager", "OnGuideFinished");
        Assert.Equal("diff", Application.loadedLevelName);

        Click("Canvas", "OnDiff", "2");
        Wait(0.5f);
        Assert.Equal(Global.sceneArena, Application.loadedLevelName);
        Assert.Equal(2, Global.diffNO);
        // A chosen difficulty starts an arena round, neither single mode nor the tutorial, with
        // all Global.maxBuckets buckets placed.
        Assert.False(Global.isSingle || Global.isGuide);
        Assert.Equal(Global.maxBuckets, GameManager.Instance.bucketList.Count);
        NoErrors();
    }

    [Fact]
    public void TheRoundBuildsTheBoardRanksThePlayerAndTurnsEveryPropIntoAChestAfterThreeMinutes()
    {
        PlayerPrefs.SetString("PlayerName", "Ann");
        OpenArena(1);
        GameManager gm = GameManager.Instance;

        // The board is counted among the scene roots: 144 background tiles and 4 lines.
        Assert.Equal(144, EngineHost.Roots.Count(g => g.name == "bgPrefab(Clone)"));
        Assert.Equal(4, EngineHost.Roots.Count(g => g.name == "linePrefab(Clone)"));
        Assert.Equal(Global.maxObstacles, gm.obstacleList.Count);
        // Each obstacle is named by its row in Global.obstacleData. Columns 6 and 7 give its
        // position in hundredths of a unit (250 becomes 2.5), and column 11 gives its z angle.
        // Because eulerAngles is read back in [0, 360), that column must already lie in that range
        // to match.
        foreach (GameObject o in gm.obstacleList)
        {
            int row = int.Parse(o.name);
            Assert.Equal(new Vector3(Global.obstacleData[row, 6] * 0.01f, Global.obstacleData[row, 7] * 0.01f, 0f), o.transform.position);
            Assert.Equal(Global.obstacleData[row, 11], o.transform.eulerAngles.z, 3);
        }
        Assert.Equal(Global.maxBuckets, gm.bucketList.Count);
        // Speed, super, chest and halo objects together number maxSpeeds + maxSupers + 10.
        Assert.Equal(Global.maxSpeeds + Global.maxSupers + 7 + 3, gm.speedList.Count + gm.superList.Count + gm.chestList.Count + gm.haloList.Count);
        GameObject bucket = gm.bucketList[0];
        string name = bucket.name;
        // A bucket is named 1000 plus its slot in Global.propInitPos, whose first two columns give
        // its start position in hundredths.
        int slot = int.Parse(name) - 1000;
        Vector3 pos = new Vector3(Global.propInitPos[slot, 0] * 0.01f, Global.propInitPos[slot, 1] * 0.01f, 0f);
        Assert.Equal(pos, bucket.transform.position);

        Wait(3f);
        // After 3 s the player alone is ranked, in yellow, as "1. Ann 1".
        Assert.Equal("<color=yellow>1. Ann 1</color>\n", Text("rank"));
        // The clock shows the whole seconds at its last tick, which comes about once a second.
        Assert.Matches("^00:0[23]$", Text("time"));

        // Another 180 s passes the three-minute mark. Every bucket becomes a chest (18 in all),
        // the old bucket is destroyed, and the chest at its position keeps its name.
        Wait(180f);
        Assert.Empty(gm.bucketList);
        Assert.Equal(18, gm.chestList.Count);
        Assert.True(bucket == null);
        Assert.Equal(name, gm.chestList.Find(c => c.transform.position == pos).name);
        Assert.Matches("^03:0[0-3]$", Text("time"));

        // A ball of the scene other than the player starts with a colour and joins the ranks.
        GameObject other = EngineHost.CreateSceneRoot("other", typeof(Ball), typeof(BallDots), typeof(BallAnimation), typeof(Segment));
        other.GetComponent<Segment>().ballSprites = new Sprite[4];
        Wait(0.1f);
        Assert.Contains(other, gm.ballList);
        Assert.NotEqual(0, other.GetComponent<Segment>().color);
        NoErrors();
    }

    [Fact]
    public void DiamondsAddLifeAndStarsObstaclesHalveItAndDeathEndsTheRound()
    {
        // Starting at 9 makes the diamond take life to 10 and the obstacle hit halve it to 5.
        Global.playerInitLife = 9;
        GameObject player = OpenArena(1);
        GameObject obstacle = GameManager.Instance.obstacleList[0];
        obstacle.GetComponent<Obstacle>();
        GameObject diamond = obstacle.transform.Find("diamond").gameObject;
        diamond.tag = "Diamond";
        diamond.layer = LayerMask.NameToLayer("diamond");
        // A bare object on the obstacle layer with a CircleCollider2D, moved onto the player
        // before its trigger.
        GameObject rock = new GameObject("rock");
        rock.layer = LayerMask.NameToLayer("obstacle");
        rock.AddComponent<CircleCollider2D>();

        Jump();
        EngineHost.Trigger(player, diamond.GetComponent<CircleCollider2D>(), true);
        // The diamond raises life from 9 to 10, adds one to endCount[1], saves star 1 and makes
        // level 2 the newest opened.
        Assert.Equal("10", player.transform.Find("life").GetComponent<TextMesh>().text);
        Assert.Equal(1, Global.endCount[1]);
        Assert.Equal(1, PlayerPrefs.GetInt("Star1"));
        Assert.Equal(2, Global.newOpenLevel);
        // Super time runs out only while the ball flies.
        for (int i = 0; i < 10; i++)
        {
            Jump(i % 2 == 0 ? KeyCode.A : KeyCode.D);
            Wait(0.1f);
        }
        // The hit halves 10 to 5, while the highest life reached stays 10.
        rock.transform.position = player.transform.position;
        EngineHost.Trigger(player, rock.GetComponent<CircleCollider2D>(), true);
        Assert.Equal("5", player.transform.Find("life").GetComponent<TextMesh>().text);
        Assert.Equal(10, Global.playerHighestLife);
        // Half a second later only the first star shows. After two seconds in all the obstacle
        // that held the diamond is gone and a new one keeps the count at maxObstacles.
        Wait(0.5f);
        Assert.True(Child("starFg1").activeSelf);
        Assert.False(Child("starFg2").activeSelf);
        Wait(1.5f);
        Assert.True(obstacle == null);
        Assert.Equal(Global.maxObstacles, GameManager.Instance.obstacleList.Count);

        // Left alone, the ball falls off the board.
        Wait(5f);
        // Five seconds without input end the round in the end scene.
        Assert.Equal("end", Application.loadedLevelName);
        NoErrors();
    }

    [Fact]
    public void ABucketTakesTheBallsColourCountsAndComesBackInAnotherSlot()
    {
        GameObject player = OpenArena(1);
        GameObject bucket = GameManager.Instance.bucketList[0];
        string name = bucket.name;
        bucket.layer = LayerMask.NameToLayer("bucket");
        // Colour 2 on the bucket: the trigger paints the ball 2 and adds to endCount[2]. It also
        // destroys the bucket and places a new one under another name, so the count stays at
        // maxBuckets.
        bucket.GetComponent<Segment>().color = 2;

        Jump();
        EngineHost.Trigger(player, bucket.GetComponent<CircleCollider2D>(), true);
        Wait(0.1f);
        Assert.Equal(2, player.GetComponent<Segment>().color);
        Assert.Equal(1, Global.endCount[2]);
        Assert.True(bucket == null);
        Assert.Equal(Global.maxBuckets, GameManager.Instance.bucketList.Count);
        Assert.DoesNotContain(GameManager.Instance.bucketList, b => b.name == name);
        NoErrors();
    }

    [Fact]
    public void TheResultCreditsCountsTimesValuesSendsTheScoreAndPicksTheAdBySettings()
    {
        // Starts Servers.ScoreServer so the result scene's score upload gets an answer.
        Servers.ScoreServer.Start();
        Global.isSingle = false;
        Global.diffNO = 1;
        Global.playerHighestLife = 10;
        // Counts of 12 and 25 become "12 × 1 = 12" and "20 × 2 = 40", so item 2's 25 enters as 20.
        // The 52 total is credited as coins.
        Global.endCount[1] = 12;
        Global.endCount[2] = 25;
        Load("end");
        Wait(0.2f);

        Assert.Equal(" × 12 × 1 = 12", Text("panel/item1/text"));
        Assert.Equal(" × 20 × 2 = 40", Text("panel/item2/text"));
        // Item 0 has no count and its text is grey.
        Assert.Equal(Color.gray, Find("panel/item0/text").GetComponent<Text>().color);
        Assert.Equal("52", Text("totalBg/text"));
        Assert.Equal(52, PlayerPrefs.GetInt("PlayerCoin"));
        // With default settings LoadChartBoost is called and ShowInterstritialOnly is not.
        Assert.Contains("LoadChartBoost ", DDJni.Calls);
        Assert.DoesNotContain("ShowInterstritialOnly ", DDJni.Calls);
        // The first send is refused for want of a key, which the game then fetches.
        Assert.NotNull(Servers.ScoreServer.KeyOf(GameDataSingleton.Data.uid));
        // The highest life, 10, is stored as the diff1 score.
        Assert.Equal(10, GameDataSingleton.Data.score_data["diff1"]["score"]);
        // ClickClose leads to replay, and OnGame there leads to diff.
        Click("Canvas", "ClickClose");
        Wait(0.5f);
        Assert.Equal("replay", Application.loadedLevelName);
        Click("Canvas", "OnGame");
        Wait(0.5f);
        Assert.Equal("diff", Application.loadedLevelName);

        // The next round, with the plain interstitial set in the server's settings.
        EngineHost.Reset();
        // A rate of 0 makes the result show ShowInterstritialOnly.
        Config("\"showCBRateMiniGame\": 1.0", "\"showCBRateMiniGame\": 0");
        Load("end");
        Wait(0.2f);
        Assert.Contains("ShowInterstritialOnly ", DDJni.Calls);
        // A rate between 0 and 1 is the CB ad's share: at 0.9 a draw below it takes the CB one.
        EngineHost.Reset();
        DDJni.Calls.Clear();
        Config("\"showCBRateMiniGame\": 1.0", "\"showCBRateMiniGame\": 0.9");
        // A fixed seed makes the draw repeatable. This seed's draw has to fall below 0.9 for the
        // LoadChartBoost assert to hold.
        UnityEngine.Random.seed = 1;
        Load("end");
        Wait(0.2f);
        Assert.Contains("LoadChartBoost ", DDJni.Calls);
        // The score info fetched afterwards lists diff1 with score 10 and rank 1, the score sent
        // by the first result.
        NetMgr.Instance.GetScoreInfo(null, null);
        Wait(0.1f);
        Assert.Contains("\"diff1\":{\"score\":10,\"rank\":1", Global.scoreInfoStr);
        NoErrors();
    }

    [Fact]
    public void ASecondRoundsResultCreditsOnlyItsOwnCountsAndLife()
    {
        Servers.ScoreServer.Start();
        GameObject player = OpenArena(1);
        GameObject diamond = GameManager.Instance.obstacleList[0].transform.Find("diamond").gameObject;
        diamond.layer = LayerMask.NameToLayer("diamond");
        // Round one takes a single diamond, and its result credits 1 coin.
        Jump();
        EngineHost.Trigger(player, diamond.GetComponent<CircleCollider2D>(), true);
        Wait(5f);
        Assert.Equal("end", Application.loadedLevelName);
        Assert.Equal(1, PlayerPrefs.GetInt("PlayerCoin"));

        // Round two takes nothing: its total is 0, coins stay at 1 and the highest life is back to
        // 1, so no count or life carries over from round one.
        OpenArena(1);
        Jump();
        Wait(5f);
        Assert.Equal("end", Application.loadedLevelName);
        Assert.Equal("0", Text("totalBg/text"));
        Assert.Equal(1, PlayerPrefs.GetInt("PlayerCoin"));
        Assert.Equal(1, Global.playerHighestLife);
        NoErrors();
    }
}
