/*
 * Plays single-mode levels in the singleGame scene by building colliders at run time and firing
 * trigger events at the player ball, then checks ball state, saved PlayerPrefs and the panels that
 * open. Open starts the host, loads the scene and caches the player and its Ball, so each test
 * that touches player or ball calls it first. Level edits a segment prefab's LevelData before Open
 * so the build uses those values, Thing makes a bare collider on a named layer, and Meet delivers
 * it as an enter or exit trigger followed by one frame. Panel finds the first component of a type
 * under any root, which is how win, death and revive dialogs are reached.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Single mode: a level is built, played, won or lost, revived and retried.</summary>
public class PlayTests : GameTest
{
    /// <summary>
    /// Both fields are set by Open and stay null until it runs.
    /// </summary>
    GameObject player;
    Ball ball;

    void Open()
    {
        GameHost.Start();
        Load("singleGame");
        player = GameObject.Find("player");
        ball = player.GetComponent<Ball>();
    }

    /// <summary>A segment prefab with the LevelData values a test needs.</summary>
    static LevelData Level(int k, int subLevels, float offsetY)
    {
        // The path is built from the current level and segment index, so levelNO 1 and k 2 give
        // "levels/lv1-2", whose built copy is named "lv1-2(Clone)".
        GameObject prefab = Resources.Load("levels/lv" + Global.levelNO + "-" + k) as GameObject;
        LevelData data = prefab.GetComponent<LevelData>();
        // These values are written to the loaded prefab's component, so they must be set before
        // Open builds the level.
        data.subLevels = subLevels;
        data.offsetY = offsetY;
        return data;
    }

    static GameObject Child(GameObject parent, string name, float y)
    {
        GameObject go = new GameObject(name);
        // Parenting without keeping world position lets the next line place the child at a local
        // height inside its parent.
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(0, y, 0);
        return go;
    }

    /// <summary>A thing the ball meets: its layer, tag, collider and place.</summary>
    static Collider2D Thing(string layer, string tag, Vector3 pos, bool circle = false)
    {
        GameObject go = new GameObject(layer);
        go.layer = LayerMask.NameToLayer(layer);
        // A null tag keeps the default tag, which the bucket and obstacle cases rely on.
        if (tag != null)
        {
            go.tag = tag;
        }
        go.transform.position = pos;
        // Box colliders are the default; circle gives a round hit shape for the true-circle
        // checks.
        return circle ? (Collider2D)go.AddComponent<CircleCollider2D>() : go.AddComponent<BoxCollider2D>();
    }

    void Meet(Collider2D other, bool enter = true)
    {
        EngineHost.Trigger(player, other, enter);
        // One frame after the trigger lets reactions that run in Update take effect before
        // assertions.
        EngineHost.Frame(GameHost.FrameTime);
    }

    static T Panel<T>() where T : Component
    {
        // Returns null when no such panel exists, which the assertions check with Assert.Null.
        return EngineHost.Roots.SelectMany(r => r.GetComponentsInChildren<T>()).FirstOrDefault();
    }

    [Fact]
    public void OpeningALevelBuildsItAndShowsTitleBestMarkerAndMusic()
    {
        // A stored best of 40% and a far point at (2, 3) should appear as the best text and the
        // marker's position.
        PlayerPrefs.SetInt("LevelPercent1", 40);
        PlayerPrefs.SetFloat("LevelFarX1", 2);
        PlayerPrefs.SetFloat("LevelFarY1", 3);
        Open();

        SingleManager sm = SingleManager.Instance;
        Assert.NotNull(GameObject.Find("lv1-1(Clone)").GetComponent<LevelData>());
        Assert.Equal("1", sm.titleNum.text);
        Assert.Equal("40%", sm.bestNum.text);
        Assert.Equal(new Vector3(2, 3, 0), GameObject.Find("farPosPrefab(Clone)").transform.position);
        Assert.False(GameObject.Find("Canvas").transform.Find("banner").gameObject.activeSelf);
        Assert.True(GameObject.Find("Canvas").GetComponent<AudioSource>().isPlaying);
        NoErrors();
    }

    [Fact]
    public void SegmentsFillTheirGridBoxesHideSpeedZonesAndKeepArrowsOnlyOnTheFirst()
    {
        // The first segment gets 2 subLevels, a 20 by 12 grid box, a speed zone with a renderer
        // and an arrows child; the second segment gets arrows only.
        LevelData first = Level(1, 2, 0);
        GameObject box = Child(first.gameObject, "gridBox1", 0);
        box.AddComponent<BoxCollider2D>().size = new Vector2(20, 12);
        GameObject zone = Child(first.gameObject, "speed", 5);
        zone.tag = "Speed";
        zone.AddComponent<SpriteRenderer>();
        Child(first.gameObject, "arrows", 1);
        Child(Level(2, 2, 0).gameObject, "arrows", 1);
        Open();

        GameObject seg1 = GameObject.Find("lv1-1(Clone)");
        Transform[] tiles = seg1.GetComponentsInChildren<Transform>(true).Where(t => t.name == "gridPrefabs0(Clone)").ToArray();
        // The grid box is filled with 15 tiles, the leftmost at local x -8.
        Assert.Equal(15, tiles.Length);
        Assert.Equal(-8f, tiles.Min(t => t.localPosition.x));
        // Speed zones are made fully transparent, colour (0, 0, 0, 0).
        Assert.Equal(new Color32(0, 0, 0, 0), (Color32)seg1.transform.Find("speed").GetComponent<SpriteRenderer>().color);
        Assert.NotNull(Global.GetChildByName(seg1, "arrows"));
        Assert.Null(Global.GetChildByName(GameObject.Find("lv1-2(Clone)"), "arrows"));
        NoErrors();
    }

    [Fact]
    public void ATapJumpsTheBallUnderGravityAndADragSteersIt()
    {
        Open();
        // The first tap starts timing, hides the hint and launches the ball upward; after 0.5s
        // gravity has brought it lower.
        GameHost.Tap();

        Assert.True(SingleManager.Instance.timing);
        Assert.False(SingleManager.Instance.hintBg.activeSelf);
        Assert.Equal(Ball.BallState.Fly, ball.state);
        float up = player.transform.position.y;
        Assert.True(up > 0);
        Wait(0.5f);
        Assert.True(player.transform.position.y < up);

        // A one-frame drag of 100 pixels to the right moves the ball to x 0.8, compared to three
        // decimals.
        EngineHost.SetTouches(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(100, 0), deltaTime = GameHost.FrameTime });
        EngineHost.Frame(GameHost.FrameTime);
        Assert.Equal(0.8f, player.transform.position.x, 3);
        NoErrors();
    }

    [Fact]
    public void TheBallRestsOnAFloorBorderAndDiesOnAnyOther()
    {
        Open();
        Collider2D floor = Thing("border", "Border0", new Vector3(0, -3, 0));
        // Touching the floor before the first tap does not kill the ball.
        Meet(floor);
        Assert.True(player.activeSelf);
        GameHost.Tap();
        // After a tap, landing on the Border0 floor at y -3 holds the ball at y -2.55.
        Meet(floor);
        Assert.Equal(Ball.BallState.Hold, ball.state);
        Assert.Equal(-2.55f, player.transform.position.y, 3);

        // A border with any other tag kills the ball.
        Meet(Thing("border", "Untagged", Vector3.zero));
        Assert.False(player.activeSelf);
        NoErrors();
    }

    [Fact]
    public void BucketsRecolourAndObstaclesHurtOnlyOnAnotherColourOrATrueCircleHit()
    {
        Open();
        GameHost.Tap();
        Collider2D bucket = Thing("bucket", null, Vector3.zero);
        bucket.gameObject.AddComponent<Segment>().color = Segment.Color.Black;
        // A black bucket turns the ball black, tints its first particle system (0, 0, 0, 192) and
        // hides the bucket.
        Meet(bucket);
        Assert.Equal(Segment.Color.Black, player.GetComponent<Segment>().color);
        Assert.Equal(new Color32(0, 0, 0, 192), (Color32)player.GetComponentsInChildren<ParticleSystem>(true)[0].startColor);
        Assert.False(bucket.gameObject.activeSelf);

        Collider2D same = Thing("obstacle", null, Vector3.zero);
        same.gameObject.AddComponent<Segment>().color = Segment.Color.Black;
        // Neither a same-colour obstacle nor a circle placed 5 units away costs the ball its one
        // life.
        Meet(same);
        Meet(Thing("obstacle", null, new Vector3(5, 0, 0), true));
        Assert.Equal(1, ball.GetLife());

        // While super, a red obstacle does no harm.
        ball.SetSuper(1);
        Collider2D other = Thing("obstacle", null, Vector3.zero);
        other.gameObject.AddComponent<Segment>().color = Segment.Color.Red;
        Meet(other);
        Assert.Equal(1, ball.GetLife());

        ball.SetSuper(0);
        // Without super, a circle at 0.5 units counts as a true hit and the ball dies.
        Meet(Thing("obstacle", null, new Vector3(0.5f, 0, 0), true));
        Wait(0.1f);
        Assert.False(player.activeSelf);
        NoErrors();
    }

    [Fact]
    public void AShieldTakesTheHitAndGivesAShortSuper()
    {
        // shieldNum is set before Open, so the player is built with its shield showing.
        Global.shieldNum = 1;
        Open();
        Assert.True(player.transform.Find("shield").gameObject.activeSelf);
        GameHost.Tap();
        Collider2D other = Thing("obstacle", null, Vector3.zero);
        other.gameObject.AddComponent<Segment>().color = 3;
        // The hit removes the shield and leaves the ball alive and super.
        Meet(other);

        Assert.False(player.transform.Find("shield").gameObject.activeSelf);
        Assert.True(ball.IsSuper() && player.activeSelf);
        NoErrors();
    }

    [Fact]
    public void CheckLinesSpeedZonesAndPropsDoTheirWork()
    {
        Open();
        GameHost.Tap();
        Collider2D burst = Thing("obstacle", null, new Vector3(10, 10, 0));
        // A distant obstacle with a star child carrying Motion; touching its checkline child hides
        // the line and sets the star's velocity to (3, 0, 0).
        burst.gameObject.AddComponent<RunAction>().obstacleNO = 108;
        GameObject star = Child(burst.gameObject, "star", 0);
        star.AddComponent<Motion>();
        GameObject line = Child(burst.gameObject, "line", 0);
        line.layer = LayerMask.NameToLayer("checkline");
        Meet(line.AddComponent<BoxCollider2D>());
        Assert.False(line.activeSelf);
        Assert.Equal(new Vector3(3, 0, 0), star.GetComponent<Motion>().velocity);

        Collider2D speed = Thing("speed", null, Vector3.zero);
        speed.gameObject.AddComponent<SpeedChange>().speed = 6;
        // A speed zone sets the ball's upward launch speed, here to 6.
        Meet(speed);
        Assert.Equal(6f, Ball.initSpeedY);

        Collider2D coin = Thing("prop", "GoldCoin", Vector3.zero);
        // A gold coin adds one saved coin, counts one eaten coin and is hidden.
        Meet(coin);
        Assert.Equal(1, PlayerPrefs.GetInt("PlayerCoin"));
        Assert.Equal(1, Global.eatCoins);
        Assert.False(coin.gameObject.activeSelf);

        Collider2D linker = Thing("prop", "Linker", Vector3.zero);
        Linker lk = linker.gameObject.AddComponent<Linker>();
        lk.oldLines = new[] { new GameObject("old") };
        lk.newLines = new[] { new GameObject("new") };
        lk.newLines[0].SetActive(false);
        // A linker hides its old lines and shows its new ones.
        Meet(linker);
        Assert.False(lk.oldLines[0].activeSelf);
        Assert.True(lk.newLines[0].activeSelf);

        Collider2D reverse = Thing("prop", "Reverse", Vector3.zero);
        // While inside a Reverse zone, holding D gives negative horizontal speed; the zone is
        // moved away before the exit trigger, after which D gives positive speed again.
        Meet(reverse);
        EngineHost.SetKey(KeyCode.D, true);
        EngineHost.Frame(GameHost.FrameTime);
        EngineHost.SetKey(KeyCode.D, false);
        Assert.Equal(-Ball.initSpeedX, ball.data.speedX);
        reverse.transform.position = new Vector3(5, 0, 0);
        Meet(reverse, false);
        EngineHost.SetKey(KeyCode.D, true);
        EngineHost.Frame(GameHost.FrameTime);
        Assert.Equal(Ball.initSpeedX, ball.data.speedX);

        Collider2D gate = Thing("prop", "Gateway", new Vector3(1, 1, 0));
        gate.gameObject.AddComponent<Gateway>().destPos = new Vector3(0, 7, 0);
        // The ball lands at the gate's position plus destPos, (1, 1) + (0, 7) = (1, 8), and its
        // state resets to None.
        Meet(gate);
        Assert.Equal(new Vector3(1, 8, 0), player.transform.position);
        Assert.Equal(Ball.BallState.None, ball.state);
        NoErrors();
    }

    [Fact]
    public void ProgressFollowsTheClimbAndBottomLinesShowOnceLeftBehind()
    {
        // Both segments get offsetY 10; segment 2 gets bottom lines at local y 0 and 20, both
        // hidden at first.
        Level(1, 2, 10);
        GameObject low = Child(Level(2, 2, 10).gameObject, "bottomLine", 0);
        Child(low.transform.parent.gameObject, "bottomLine", 20);
        Open();
        GameObject[] lines = Global.GetChildrenByName(GameObject.Find("lv1-2(Clone)"), "bottomLine");
        Assert.All(lines, l => Assert.False(l.activeSelf));

        GameHost.Tap();
        // Setting the state to None and placing the ball at y 5 gives a fixed height for the
        // progress check.
        ball.state = Ball.BallState.None;
        player.transform.position = new Vector3(0, 5, 0);
        Wait(1.1f);
        // After 1.1s the progress shows 25%, and only the line now below the ball is shown.
        Assert.Equal("25%", SingleManager.Instance.percentNum.text);
        Assert.True(lines[0].activeSelf);
        Assert.False(lines[1].activeSelf);
        NoErrors();
    }

    [Fact]
    public void PauseStopsTime()
    {
        Open();
        SingleManager.Instance.OnPause();

        // Pausing sets timeScale to 0 and adds the pause panel under Canvas.
        Assert.Equal(0f, Time.timeScale);
        Assert.NotNull(GameObject.Find("Canvas").transform.Find("prefabPause(Clone)"));
        NoErrors();
    }

    [Fact]
    public void ReachingTheFinishWinsWithStarsSavedAndTheFirstPassBonus()
    {
        Open();
        GameHost.Tap();
        // Reaching Finish on level 1 saves 100%, 3 stars, AllStars 3, LatestLevel 1 and a
        // first-pass bonus of 100 coins.
        Meet(Thing("prop", "Finish", Vector3.zero));
        Wait(1.1f);

        Assert.Equal(100, PlayerPrefs.GetInt("LevelPercent1"));
        Assert.Equal(3, PlayerPrefs.GetInt("LevelStar1"));
        Assert.Equal(3, PlayerPrefs.GetInt("AllStars"));
        Assert.Equal(1, PlayerPrefs.GetInt("LatestLevel"));
        Assert.Equal(100, PlayerPrefs.GetInt("PlayerCoin"));
        Assert.Equal("100", Panel<Win>().transform.Find("bar/num").GetComponent<ArtText>().text);
        NoErrors();
    }

    [Fact]
    public void AReplayedWinAddsOnlyTheStarGainAndTheDialogPaysVideoChestAndGuidesToSkins()
    {
        // Level 2 was already passed with 1 star, AllStars is 5, and the latest level is 4.
        PlayerPrefs.SetInt("FirstPassLevel2", 1);
        PlayerPrefs.SetInt("LevelStar2", 1);
        PlayerPrefs.SetInt("AllStars", 5);
        PlayerPrefs.SetInt("LatestLevel", 4);
        Global.levelNO = 2;
        Open();
        // Coins are set after Open so the later win can be checked against a known 5000.
        PlayerPrefs.SetInt("PlayerCoin", 5000);
        // A 2-star win adds only the gain over the stored 1 star, 5 to 6, and pays no first-pass
        // bonus or new latest level.
        SingleManager.Instance.DoGameOver(2);
        Wait(1.1f);
        Assert.Equal(6, PlayerPrefs.GetInt("AllStars"));
        Assert.Equal(4, PlayerPrefs.GetInt("LatestLevel"));
        Win win = Panel<Win>();
        Assert.Equal(5000, PlayerPrefs.GetInt("PlayerCoin"));
        // The win panel points a finger at skins and disables the done button.
        Assert.True(win.skinButton.transform.Find("finger").gameObject.activeSelf);
        Assert.False(win.doneButton.GetComponent<Button>().enabled);

        // The video pays 200 coins once and then disables its button; the chest opens the flop
        // panel.
        win.OnWatchVideo();
        Assert.Equal(5200, PlayerPrefs.GetInt("PlayerCoin"));
        Assert.False(win.watchButton.GetComponent<Button>().interactable);
        win.OnGetChest();
        Assert.NotNull(Panel<FlopPanel>());

        // Next moves on to level 3 and shows its target panel after one frame.
        win.OnNext();
        EngineHost.Frame(GameHost.FrameTime);
        Assert.Equal(3, Global.levelNO);
        Assert.NotNull(Panel<Target>());
        NoErrors();
    }

    [Fact]
    public void DyingSpendsAHeartSavesTheRecordsAndOffersARevive()
    {
        // A single segment with offsetY 10 and a reborn line at y 2; the ball dies holding at (1,
        // 4).
        Level(1, 1, 10);
        Open();
        Child(new GameObject(), "reline", 2).tag = "RebornLine";
        GameHost.Tap();
        ball.state = Ball.BallState.Hold;
        player.transform.position = new Vector3(1, 4, 0);
        Meet(Thing("border", null, Vector3.zero));
        Wait(1.6f);

        // Death costs one heart (10 to 9) and saves 40%, far Y 4 and record Y 2, the reborn line's
        // height.
        Assert.Equal(9, PlayerPrefs.GetInt("Hearts"));
        Assert.Equal(40, PlayerPrefs.GetInt("LevelPercent1"));
        Assert.Equal(4f, PlayerPrefs.GetFloat("LevelFarY1"));
        Assert.Equal(2f, PlayerPrefs.GetFloat("LevelRecordY1"));
        RebornPanel reborn = Panel<RebornPanel>();
        Assert.Equal("100", reborn.payButton.transform.Find("num").GetComponent<ArtText>().text);

        // Left alone for about 10s, the revive offer gives way to the lose dialog at the same
        // price of 100.
        Wait(10.1f);
        Assert.Equal("100", Panel<Lose>().transform.Find("popBox/needBg/num").GetComponent<ArtText>().text);
        NoErrors();
    }

    /// <summary>
    /// Taps to start, hits an untagged border at the origin and waits 1.6s so the revive panel can
    /// appear.
    /// </summary>
    void Die()
    {
        GameHost.Tap();
        Meet(Thing("border", null, Vector3.zero));
        Wait(1.6f);
    }

    [Fact]
    public void ARevivePaysCoinsOrAVideoAndTooFewCoinsLeadToBuyingThem()
    {
        Open();
        Die();
        RebornPanel reborn = Panel<RebornPanel>();
        // Without enough coins, paying opens the coin shop; the revive offer is still there 12s
        // later.
        reborn.OnPay();
        EngineHost.Frame(GameHost.FrameTime);
        Assert.NotNull(Panel<BuyCoinPanel>());
        Wait(12f);
        Assert.NotNull(Panel<RebornPanel>());

        // With 150 coins, paying spends 100, leaving 50, restores the heart, counts one revive and
        // makes the ball super.
        PlayerPrefs.SetInt("PlayerCoin", 150);
        reborn.OnPay();
        EngineHost.Frame(GameHost.FrameTime);
        Assert.Equal(50, PlayerPrefs.GetInt("PlayerCoin"));
        Assert.Equal(10, PlayerPrefs.GetInt("Hearts"));
        Assert.Equal(1, Global.rebornNO);
        Assert.True(ball.IsSuper() && player.activeSelf);

        // After the super wears off, a second death offers no revive, and the lose dialog asks
        // 200.
        Wait(2.1f);
        Die();
        Assert.Null(Panel<RebornPanel>());
        Assert.Equal("200", Panel<Lose>().transform.Find("popBox/needBg/num").GetComponent<ArtText>().text);
        NoErrors();
    }

    [Fact]
    public void AVideoRevivesAndClosingTheReviveOpensTheLoseDialog()
    {
        Open();
        Die();
        // A video revive restores the ball, logs a video consume event and leaves rebornNO at 0.
        Panel<RebornPanel>().OnWatch();
        EngineHost.Frame(GameHost.FrameTime);
        Assert.True(player.activeSelf);
        Assert.Contains(DGSta.Events, e => e.Contains("OnConsume") && e.Contains("Video"));

        Assert.Equal(0, Global.rebornNO);
        Wait(2.1f);
        Die();
        // Closing the revive offer counts a revive and opens the lose dialog.
        Panel<RebornPanel>().OnClose();
        EngineHost.Frame(GameHost.FrameTime);
        Assert.Equal(1, Global.rebornNO);
        Assert.NotNull(Panel<Lose>());
        NoErrors();
    }

    [Fact]
    public void TheLoseDialogRevivesForCoinsOrLeadsToRetryWhichSpendsThePickedShield()
    {
        PlayerPrefs.SetInt("ShieldNum", 2);
        Open();
        Die();
        Panel<RebornPanel>().OnClose();
        EngineHost.Frame(GameHost.FrameTime);
        Lose lose = Panel<Lose>();
        // Reviving from the lose dialog without coins opens a common panel and leaves the ball
        // dead.
        lose.OnReborn();
        EngineHost.Frame(GameHost.FrameTime);
        Assert.NotNull(Panel<CommonPanel>());
        Assert.False(player.activeSelf);

        lose.OnClose();
        EngineHost.Frame(GameHost.FrameTime);
        Retry retry = Panel<Retry>();
        // Picking the shield and retrying spends one of the two saved shields, carries one into
        // the run and loads the loading scene.
        retry.OnShield();
        retry.OnRetry();
        Wait(0.5f);
        Assert.Equal(1, PlayerPrefs.GetInt("ShieldNum"));
        Assert.Equal(1, Global.shieldNum);
        Assert.Equal(Global.sceneSingleLoading, Application.loadedLevelName);
        NoErrors();
    }
}
