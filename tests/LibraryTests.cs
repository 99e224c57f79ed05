/*
 * Exercises small shared game parts on bare objects, from JSON readers and pools to geometry,
 * layout, timed actions, movers, animations, fitters and spawners. Make builds the object
 * inactive, adds the listed components before the tested one, applies the setter and only then
 * activates it, so the set values are in place when it wakes. Run steps the engine in fixed 0.05 s
 * frames, so each timed check falls on a known frame count.
 */
using System;
using System.Linq;
using System.Text;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class LibraryTests : GameTest
{
    // A code-made object whose script gets its serialized values before it wakes, as a prefab's would.
    static T Make<T>(Action<T> set = null, params Type[] first) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        foreach (Type t in first) go.AddComponent(t);
        T c = go.AddComponent<T>();
        if (set != null) set(c);
        go.SetActive(true);
        return c;
    }

    static GameObject Prefab(string name, Type part = null)
    {
        GameObject go = (GameObject)Resources.Load(name);
        if (part != null) go.AddComponent(part);
        return go;
    }

    static void Run(float seconds)
    {
        EngineHost.Run(seconds, 0.05f);
    }

    static void Near(Vector3 expected, Vector3 actual, float tolerance)
    {
        Assert.True(Vector3.Distance(expected, actual) <= tolerance, expected + " != " + actual);
    }

    static Vector3 At(Component c, int child = -1)
    {
        return (child < 0 ? c.transform : c.transform.GetChild(child)).localPosition;
    }

    [Fact]
    public void JsonReadersGiveTypedValuesOrTheDefault()
    {
        // d holds a double, i an int, l a long past int range, b a bool and s a string.
        var d = JsonMapper.ToObject("{\"d\":2.9,\"i\":3,\"l\":12345678901,\"b\":true,\"s\":\"x\"}");

        // In order: 2.9 as an int gives 2, a missing key gives 7, the int 3 reads as 3.0 and as
        // true, a number asked for as a string gives the default, and an array gives the default
        // 5.
        Assert.Equal(new object[] { 2, 7, 12345678901L, 3.0, 2.9f, true, true, "x", "def", 5 }, new object[] {
            JsonHelper.GetInt(d, "d", 7), JsonHelper.GetInt(d, "none", 7), JsonHelper.GetLong(d, "l"), JsonHelper.GetDouble(d, "i"),
            JsonHelper.GetFloat(d, "d"), JsonHelper.GetBool(d, "b"), JsonHelper.GetBool(d, "i"), JsonHelper.GetString(d, "s"),
            JsonHelper.GetString(d, "i", "def"), JsonHelper.GetInt(JsonMapper.ToObject("[1]"), "d", 5) });
    }

    [Fact]
    public void PoolsHandOutPutBackGrowAndDry()
    {
        var bead = Prefab("bead");
        var pool = Make<ObjectPool>(p => { p.prefab = bead; p.capacity = 2; });
        Run(0.05f);
        // One frame in, the pool holds its two instances, so two gets empty it and the third still
        // returns an object.
        GameObject a = pool.GetObject(), b = pool.GetObject();
        Assert.False(pool.HasObject());
        GameObject c = pool.GetObject();
        Assert.False(a.activeSelf || c.activeSelf || a == b);
        pool.PutObject(b);
        Assert.Same(b, pool.GetObject());
        pool.PutObject(a);
        // DryPool destroys what is waiting in the pool, here a, but not c, which was never put
        // back; the destroy shows after a frame.
        pool.DryPool();
        Run(0.05f);
        Assert.True(a == null && c != null && !pool.HasObject());

        // gem has capacity 0 yet GetObject(1) still returns a clone; ObjectPools hands objects out
        // active and makes returned ones inactive.
        var pools = Make<ObjectPools>(p => { p.prefabs = new[] { bead, Prefab("gem") }; p.capacities = new[] { 1, 0 }; });
        GameObject g = pools.GetObject(1), h = pools.GetObject(0);
        Assert.True(g.activeSelf && h.activeSelf && !pools.HasObject(0));
        Assert.Equal("gem(Clone)", g.name);
        pools.PutObject(h, 0);
        Assert.True(pools.HasObject(0) && !h.activeSelf);
        Object.Destroy(pools.gameObject);
        Run(0.1f);
        Assert.True(h == null && g != null);
        NoErrors();
    }

    [Fact]
    public void TrianglesHoldPointsMeetCirclesAndRotate()
    {
        Vector2 a = new Vector2(0, 0), b = new Vector2(0, 4), c = new Vector2(4, 0);
        // Legs of 4 along both axes: near is 0.5 left of the vertical leg, so 0.6 reaches it and
        // 0.4 does not; outside is √2 ≈ 1.41 from x + y = 4, within 1.5.
        var t = new Triangle2(ref a, ref b, ref c);
        Vector2 inside = new Vector2(1, 1), outside = new Vector2(3, 3), near = new Vector2(-0.5f, 2);
        Assert.Equal(new[] { true, false, true, false, true }, new[] { t.Contains(ref inside), t.Contains(ref outside),
            t.IntersectsCircle(ref near, 0.6f), t.IntersectsCircle(ref near, 0.4f), t.IntersectsCircle(ref outside, 1.5f) });

        // Side 2 centred at (1, 1): p1 is the top vertex, the circumradius 2/√3 above the centre,
        // and p2 the lower left, a half side left and the inradius 1/√3 below.
        var e = new Equilateral2(new Vector2(1, 1), 2f);
        Near(new Vector2(1, 1 + 2 / Mathf.Sqrt(3)), e.p1, 0.001f);
        Near(new Vector2(0, 1 - 1 / Mathf.Sqrt(3)), e.p2, 0.001f);
        var copy = new Equilateral2(e);
        // A 120° turn about the centre carries the top vertex to the lower-left one, so it is
        // counter-clockwise.
        e.Roate(120f);
        Near(copy.p2, e.p1, 0.001f);
    }

    [Fact]
    public void ArtTextLaysOutGlyphsByAlignmentAndToScreenRectMeasuresABox()
    {
        Sprite one = Sprite.Create(null, new Rect(0, 0, 20, 30), Vector2.zero), two = Sprite.Create(null, new Rect(0, 0, 20, 30), Vector2.zero);
        var art = EngineHost.CreateSceneRoot("score", typeof(ArtText)).GetComponent<ArtText>();
        art.artChars = new[] { new ArtCharacter { character = "1", sprite = one }, new ArtCharacter { character = "2", sprite = two } };
        art.gapX = 4;
        art.align = ArtTextAlign.Center;
        // x has no glyph but still takes a 20-wide slot with no child, so three slots and two gaps
        // of 4 span 68 and centring puts the two glyphs at -24 and 24.
        art.mText = "1x2";
        Func<float[]> xs = () => Enumerable.Range(0, art.transform.childCount).Select(i => At(art, i).x).ToArray();
        Run(0.05f);
        Assert.Equal(new[] { -24f, 24f }, xs());
        Assert.Same(two, art.transform.GetChild(1).GetComponent<Image>().sprite);

        art.align = ArtTextAlign.Right;
        // Setting text lays the line out again: 20 + 4 + 20 = 44 wide, right-aligned to end at 0,
        // gives centres -34 and -10.
        art.text = "12";
        Run(0.05f);
        Assert.Equal(new[] { -34f, -10f }, xs());

        Make<Camera>(c => c.tag = "MainCamera");
        var box = (RectTransform)EngineHost.CreateSceneRoot("adBox").transform;
        // The 2 by 1 box centred at (1, 2) has its left edge at x 0, the screen's middle, hence
        // 320, and its top at y 2.5; at 113.6 pixels per unit it measures 227.2 by 113.6.
        box.sizeDelta = new Vector2(2, 1);
        box.localPosition = new Vector3(1, 2, 0);
        var r = SaUI.ToScreenRect(box);

        // 10 world units span the 1136-pixel height; x and y are the box's left and top edges.
        Near(new Vector2(320, 568 + 2.5f * 113.6f), new Vector2(r.x, r.y), 0.01f);
        Near(new Vector2(227.2f, 113.6f), new Vector2(r.width, r.height), 0.01f);
        NoErrors();
    }

    [Fact]
    public void DoPostSendsTheBodyAndHandsTheAnswerAndIdToTheCallback()
    {
        string body = null, answer = null;
        // The registered handler answers requests to api.test in process, recording method, path
        // and body and replying 200 with ok.
        Servers.WebServers.Register("api.test", (method, path, data) =>
        {
            body = method + " " + path + " " + Encoding.UTF8.GetString(data);
            return (200, "ok");
        });
        // The answer's text joined with r7 shows the callback got both the response and the id
        // passed last.
        Make<Network>().DoPost("http://api.test/save", "{}", (www, id) => answer = www.text + " " + id, "r7");
        Run(0.1f);

        Assert.Equal("POST /save {}", body);
        Assert.Equal("ok r7", answer);
        NoErrors();
    }

    [Fact]
    public void FadesTintsScalesSwingsAndBlinksRunOverTime()
    {
        var child = new GameObject("c").AddComponent<SpriteRenderer>();
        var fade = Make<FadeAction>(f => { f.times = 2; child.transform.SetParent(f.transform); }, typeof(SpriteRenderer));
        var tint = Make<TintAction>(t => { t.times = 2; t.tintTime = 0.5f; }, typeof(Image)).GetComponent<Image>();
        var scale = Make<ScaleAction>(a => { a.scaleTo = 2; a.scaleTime = 1; a.times = -1; });
        var swing = Make<SwingAction>(a => { a.angleRange = 30; a.count = 1; });
        var swingBack = Make<SwingAction>(a => { a.angleRange = 30; a.count = -1; });
        var blink = Make<BlinkAction>(null, typeof(Image)).GetComponent<Image>();

        // A quarter second in, the tint's green is near 0.75 and the one-count swing near 15°,
        // half its 30° range.
        Run(0.25f);
        Assert.Equal(0.75f, tint.color.g, 0.06f);
        Assert.Equal(15f, swing.transform.localEulerAngles.z, 1f);
        Run(0.3f);
        // At 0.55 s the fading sprite and its child are near half alpha, the endless scale is near
        // 1.55 on its way from 1 to 2 over a second, and the blink is at zero alpha.
        Near(new Vector2(0.5f, 0.5f), new Vector2(fade.GetComponent<SpriteRenderer>().color.a, child.color.a), 0.1f);
        Assert.Equal(1.55f, scale.transform.localScale.x, 0.06f);
        Assert.Equal(0f, blink.color.a);
        Run(0.5f);
        // By 1.05 s the blink is back at full alpha, the swing rests at 0°, and the tint, its two
        // times done, is white and has removed itself.
        Assert.Equal(new[] { 1f, 0f }, new[] { blink.color.a, swing.transform.localEulerAngles.z });
        Assert.Equal(Color.white, tint.color);
        Assert.Null(tint.GetComponent<TintAction>());
        Run(0.6f);
        Assert.Equal(1f, child.color.a);
        // Back past the start the angle reads near 360, yet the swing turns only at -30.
        Assert.Equal(339f, swingBack.transform.localEulerAngles.z, 3.5f);
        NoErrors();
    }

    [Fact]
    public void MoversFollowTheirPaths()
    {
        // Motion waits 0.5 s, then moves at 2 units a second for 1 s, so x is near 0 at 0.5 s and
        // near 2 at 2 s.
        var motion = Make<Motion>(m => { m.velocity = new Vector3(2, 0, 0); m.delayTime = 0.5f; m.moveTime = 1; });
        var move = Make<Move2d>(m => { m.to = new Vector2(10, 4); m.duration = 1; });
        var loop = Make<MoveLoop>(m => { m.velocityX = 2; m.minX = -1; m.maxX = 1; });
        var bar = Make<BarMove>();
        var up = Make<UpAction>(u => u.isMove = true);
        var stretch = Make<Stretch>(s => { s.scaleMinX = 1; s.scaleMaxX = 2; s.timesX = 1; });
        var shadow = Make<Shadow>(s => s.transform.localEulerAngles = new Vector3(0, 0, 90));
        var player = new GameObject("player");
        var follow = Make<CameraFollow>(f => { f.player = player.transform; f.tag = "MainCamera"; }, typeof(Camera));
        var cam = follow.GetComponent<Camera>();
        Make<ScreenShake>(s => s.cam = cam);

        player.transform.position = new Vector3(3, 4, 0);
        follow.transform.position = new Vector3(0, 0, -10);
        Run(0.5f);
        Near(new Vector3(0, 1, 0), new Vector3(At(motion).x, At(up).y), 0.1f);
        Near(new Vector2(5, 2), At(move), 0.11f);
        // MoveLoop at 2 a second reaches its max x of 1 in 0.5 s; BarMove's x is then near 0.5.
        Near(new Vector2(1, 0.5f), new Vector2(At(loop).x, At(bar).x), 0.11f);
        Near(new Vector3(-0.35f, 0.1f, 0), At(shadow), 0.001f);
        // The camera takes the player's x and y but keeps its own z, and its orthographic size is
        // 5 scaled by the 1136/640 screen ratio.
        Assert.Equal(new Vector3(3, 4, -10), follow.transform.position);
        Assert.Equal(5f * 1136 / 640, cam.orthographicSize, 0.01f);
        // The static flag starts a shake that moves the viewport's x by at most 0.01; 1.5 s later
        // the full rect is back and the flag is cleared.
        ScreenShake.isShake = true;
        Run(0.1f);
        Assert.True(cam.rect.x != 0 && Mathf.Abs(cam.rect.x) <= 0.01f);

        shadow.transform.localEulerAngles = new Vector3(0, 0, 45);
        Run(1.5f);
        Assert.Equal(new Vector3(10, 4, 0), At(move));
        Assert.Equal(2f, At(motion).x, 0.11f);
        Assert.Null(move.GetComponent<Move2d>());
        Assert.Equal(2f, stretch.transform.localScale.x);
        Near(new Vector3(-0.175f, 0.05f, 0), At(shadow), 0.001f);
        Assert.True(cam.rect == new Rect(0, 0, 1, 1) && !ScreenShake.isShake);
        NoErrors();
    }

    [Fact]
    public void AnimationsStepFramesSitesAndStates()
    {
        Sprite[] frames = { new Sprite(), new Sprite(), new Sprite() };
        var img = Make<ImageAnimation>(a => { a.sprites = frames; a.times = 1; }, typeof(Image)).GetComponent<Image>();
        var sr = Make<FrameAnimation>(a => a.sprites = frames, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        // AnimatorCtr keeps the Animator off for its 0.2 s delay, then on; with resetScaleWhenStop
        // the scale is one again when it stops.
        var ctr = Make<AnimatorCtr>(a => { a.delay = 0.2f; a.resetScaleWhenStop = true; }, typeof(Animator));
        var animator = ctr.GetComponent<Animator>();
        var ctrOff = Make<AnimatorCtr>(a => { a.delay = 0.2f; a.resetScaleWhenStop = true; }, typeof(Animator));
        GameObject[] sites = { new GameObject("s0"), new GameObject("s1"), new GameObject("s2") };
        sites[1].transform.position = new Vector3(2, 0, 0);
        sites[2].transform.position = new Vector3(2, 2, 0);
        var spirit = Make<Spirit>(a => { a.sites = sites; a.stayTime = 0.5f; });
        var deer = Make<DeerSpine>(d => d.isStart = true, typeof(SkeletonAnimation)).GetComponent<SkeletonAnimation>().state;
        var bomb = new GameObject("bomb");
        var finger = Make<FingerAction>(f => f.fingerBomb = bomb);
        var arrows = Make<GuideArrows>(g => { for (int i = 0; i < 3; i++) new GameObject("a").transform.SetParent(g.transform); }).transform;

        Run(0.1f);
        Assert.False(animator.enabled || bomb.activeSelf);
        // Both sprite animations show frame 1 at 0.1 s; by 0.6 s the once-only Image one holds the
        // last frame while the renderer one has wrapped to frame 0.
        Assert.True(img.sprite == frames[1] && sr.sprite == frames[1]);
        Assert.Equal(20f, At(finger).y, 0.01f);
        Run(0.15f);
        // At 0.25 s the first guide arrow shows and the second not yet; by 0.6 s the second shows.
        Assert.True(animator.enabled && arrows.GetChild(0).gameObject.activeSelf && !arrows.GetChild(1).gameObject.activeSelf);
        ctr.transform.localScale = ctrOff.transform.localScale = new Vector3(3, 3, 3);
        Run(0.05f);
        // Turned off mid-cycle, the pose is put back at once.
        ctrOff.gameObject.SetActive(false);
        Assert.Equal(Vector3.one, ctrOff.transform.localScale);
        // The finger was at y 20 with the bomb hidden at 0.1 s; at 0.3 s it is at -20 with the
        // bomb shown.
        Assert.True(At(finger).y == -20f && bomb.activeSelf);
        Run(0.3f);
        Assert.False(animator.enabled || ctr.transform.localScale != Vector3.one);
        Assert.True(img.sprite == frames[2] && sr.sprite == frames[0]);
        Assert.True(arrows.GetChild(1).gameObject.activeSelf);
        Run(20.5f);
        Near(new Vector3(2, 2, 0), At(spirit), 0.11f);
        Assert.Equal("map_1_deer_sit map_1_deer_sit_idle", deer.GetCurrent(0).AnimationName + " " + deer.GetQueue(0)[0].AnimationName);

        var spine = Make<SpriteRenderer>(r => r.sortingOrder = 5);
        // While a SaDialog exists the renderer's sorting order drops to 0, and it returns to 5
        // after the dialog is destroyed.
        spine.gameObject.AddComponent<SaSpineOrder>();
        Run(0.05f);
        var dialog = Make<SaDialog>();
        Run(0.05f);
        Assert.Equal(0, spine.sortingOrder);
        Object.Destroy(dialog.gameObject);
        Run(0.05f);
        Assert.Equal(5, spine.sortingOrder);
        NoErrors();
    }

    [Fact]
    public void ScreenFittersSizeToTheCanvasAndScreen()
    {
        ((RectTransform)EngineHost.CreateSceneRoot("Canvas").transform).sizeDelta = new Vector2(200, 200);
        // A 100 by 50 image on the 200 by 200 canvas grows by the larger ratio, 4, to 400 by 200.
        var bg = (RectTransform)EngineHost.CreateSceneRoot("bg", typeof(ScaleBg)).transform;
        bg.sizeDelta = new Vector2(100, 50);
        // A canvas smaller than the image on both axes shrinks it by the larger ratio, 0.8.
        var big = (RectTransform)EngineHost.CreateSceneRoot("big", typeof(ScaleBg)).transform;
        big.sizeDelta = new Vector2(400, 250);
        Make<FPSDisplay>();
        Run(3f);
        Assert.Equal(new Vector2(400, 200), bg.sizeDelta);
        Assert.Equal(new Vector2(320, 200), big.sizeDelta);
        Assert.Equal("20 fps (49.9 ms)", GUI.lastLabel);
        try
        {
            // 768 by 1024 is wider in proportion than the 720 by 1280 reference; there the scaler
            // matches height and FixIpad keeps (0, -80), and finally restores the default screen.
            EngineHost.SetScreenSize(768, 1024);
            var scaler = Make<ScaleCanvas>(c => c.GetComponent<CanvasScaler>().referenceResolution = new Vector2(720, 1280), typeof(CanvasScaler)).GetComponent<CanvasScaler>();
            var ipad = EngineHost.CreateSceneRoot("ipad", typeof(FixIpad)).GetComponent<FixIpad>();
            ipad.anchoredPosition = new Vector2(0, -80);
            Run(0.05f);
            Assert.Equal(1f, scaler.matchWidthOrHeight);
            Assert.Equal(new Vector2(0, -80), ((RectTransform)ipad.transform).anchoredPosition);
        }
        finally
        {
            EngineHost.SetScreenSize(640, 1136);
        }
        NoErrors();
    }

    [Fact]
    public void SpawnersBallLooksAndFollowersMakeMoveColourAndRemove()
    {
        // Flakes live 2 s: one is out at 1.05 s, two at 2.6 s and still two at 5.1 s.
        var maker = Make<SnowMaker>(m => { m.snowPrefab = Prefab("snow", typeof(Snow)); m.lifeTime = 2; });
        var small = Make<SmallBalls>(b =>
        {
            b.ballPrefab = Prefab("ball", typeof(Segment));
            b.ballNum = 3; b.ballRadius = b.ballSpeed = 1; b.scaleFactor = 2;
            b.shape = SmallBalls.BallShape.Circle; b.move = true;
        });
        var lights = EngineHost.CreateSceneRoot("lights", typeof(TrafficLights)).transform;
        Func<int[]> lit = () => new[] { 1, 2, 3 }.Select(i => lights.Find("circle" + i).GetComponent<Segment>().color).ToArray();
        var discolor = Make<Discolor>(d => d.GetComponent<Segment>().ballSprites = new Sprite[4], typeof(Segment), typeof(FadeAction)).GetComponent<Segment>();
        var dandelion = EngineHost.CreateSceneRoot("dandelion", typeof(Dandelion));
        var dead = Make<DeadBall>(d => d.velocity = Vector3.right);
        var dots = Make<BallDots>(d => d.dotPrefab = Prefab("dot", typeof(Segment)));
        PlayerPrefs.SetInt("CurSkin", 3);
        var skin = Make<BallAnimation>(b => b.GetComponent<Segment>().color = 2, typeof(SpriteRenderer), typeof(Segment));
        var bullet = Make<Bullet>(b => b.velocity = Vector3.right, typeof(CircleCollider2D));

        Run(0.05f);
        Assert.Equal(new[] { 1, 2, 3 }, small.GetComponentsInChildren<Segment>().Select(g => g.color));
        // The lights read 1, 4, 4 at first and 4, 2, 4 a second later; Discolor's segment is
        // fading at 1.6 s and at colour 2 by 2.6 s.
        Assert.Equal(new[] { 1, 4, 4 }, lit());
        Assert.Equal(49, dandelion.GetComponent<Renderer>().sortingOrder);
        Assert.Equal("qiu3_2_1", skin.GetComponent<SpriteRenderer>().sprite.name);
        // Each dot keeps to its home angle, on either side of pi.
        for (int i = 0; i < 5; i++)
        {
            Vector3 p = At(dots, i);
            // Repeat folds the angle difference into -π..π, so dots just under and just over π
            // from the x axis both measure near 0.
            Assert.InRange(Mathf.Abs(Mathf.Repeat(Mathf.Atan2(p.y, p.x) - 2 * Mathf.PI * i / 5 + Mathf.PI, 2 * Mathf.PI) - Mathf.PI), 0f, 0.06f);
        }
        Run(1f);
        Assert.Equal(1, maker.transform.childCount);
        Assert.Equal(new[] { 4, 2, 4 }, lit());
        Near(new Vector3(1.05f, -5, 0), At(dead), 1f);
        Assert.True(bullet.IsCollide(new Vector2(2.55f, 0), 1f, 0.5f));
        Assert.False(bullet.IsCollide(new Vector2(2.55f, 0), 0.5f, 0f));
        Assert.InRange(At(small, 0).x, 1.1f, 2.1f);
        foreach (Transform d in dots.transform) Assert.InRange(d.localPosition.magnitude, 0.49f, 0.81f);
        Run(0.55f);
        Assert.True(discolor.GetComponent<FadeAction>().fading);
        Run(1f);
        Assert.Equal(new[] { 2, 2 }, new[] { discolor.color, maker.transform.childCount });
        Assert.InRange(At(maker, 0).y, -1.7f, -1.5f);
        dots.SetColor(3);
        dots.SetNum(2);
        Assert.Equal(new[] { true, true, false, false, false }, dots.GetComponentsInChildren<Segment>(true).Select(g => g.gameObject.activeSelf && g.color == 3));
        Run(2.5f);
        Assert.True(dead == null && maker.transform.childCount == 2);

        var canvas = EngineHost.CreateSceneRoot("Canvas").transform;
        canvas.Find("spiritButton").localPosition = new Vector3(300, 0, 0);
        canvas.Find("starButton").localPosition = new Vector3(0, 500, 0);
        var ball = Make<LightBall>();
        new GameObject("player").transform.position = new Vector3(3, 10, 0);
        var line = Make<Deadline>(d => d.direction = LevelDir.Up);

        Run(0.5f);
        Near(new Vector3(93.75f, 231.25f, 0), At(ball), 0.5f);
        // StepBack(2) sets the upward deadline at y 8, two under the player's 10, and DelayMoving
        // holds it for 0.6 s; a second later it is near 8.42 at the player's x, where StopMoving
        // keeps it.
        line.StepBack(2);
        line.DelayMoving();
        Run(0.6f);
        Assert.True(ball == null);
        Assert.Equal(new Vector3(0, 8, 0), At(line));
        Run(1f);
        Near(new Vector3(3, 8.42f, 0), At(line), 0.05f);
        line.StopMoving();
        Run(0.5f);
        Assert.Equal(8.42f, At(line).y, 0.05f);
        NoErrors();
    }
}
