/*
 * Plays the arena tutorial and the shop's skin guide through the engine host. Meet presses a key
 * for one frame, makes an object on the named layer with a num child at the ball's position, and
 * fires a trigger enter between it and the player. The tests read the guide's progress from
 * Global's fields, the Canvas children finger, hint and guideButton, and the Guided and skin keys
 * in PlayerPrefs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GuideTests : GameTest
{
    static GameObject Player => GameObject.Find("player");

    /// <summary>The ball jumps by that key, then meets a thing of that layer, as its trigger does.</summary>
    static void Meet(string layer, KeyCode key = KeyCode.W)
    {
        EngineHost.SetKey(key, true);
        EngineHost.Frame(GameHost.FrameTime);
        EngineHost.SetKey(key, false);
        GameObject go = new GameObject(layer);
        go.layer = LayerMask.NameToLayer(layer);
        go.transform.position = Player.transform.position;
        new GameObject("num").transform.SetParent(go.transform, false);
        EngineHost.Trigger(Player, go.AddComponent<CircleCollider2D>(), true);
        EngineHost.Frame(GameHost.FrameTime);
    }

    static GameObject Canvas(string child) => GameObject.Find("Canvas").transform.Find(child).gameObject;

    [Fact]
    public void PlayFromTheLobbyRunsTheArenaTutorialByItsDiamondsAndItsEndMarksGuidedAndOpensTheLevels()
    {
        NewPlayer();
        Load("lobby");
        GameObject.Find("nameField").GetComponent<InputField>().text = "Ann";
        GameHost.Click("Canvas", "OnGame", null);
        Wait(1f);
        Assert.Equal(Global.sceneGuide, Application.loadedLevelName);
        Assert.True(Global.isGuide);
        Assert.False(Global.isSingle);
        Assert.Equal(1, Global.guideIndex);
        Assert.True(Global.canTouchBall);
        Assert.True(Canvas("finger").activeSelf);

        // Each diamond moves guideJumpDir on: -1 after W, 1 after A, then 0 after D, which also
        // hides the finger.
        Meet("diamond");
        Assert.Equal(-1, Global.guideJumpDir);
        Meet("diamond", KeyCode.A);
        Assert.Equal(1, Global.guideJumpDir);
        Wait(0.6f);
        Meet("diamond", KeyCode.D);
        Assert.Equal(0, Global.guideJumpDir);
        Assert.False(Canvas("finger").activeSelf);
        // The hint is showing 1.2 s after the third diamond; a fourth hides it and shows the guide
        // button, yet Guided stays 0 until OnGuideFinished runs.
        Wait(1.2f);
        Assert.True(Canvas("hint").activeSelf);
        Meet("diamond");
        Assert.False(Canvas("hint").activeSelf);
        Assert.True(Canvas("guideButton").activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("Guided"));

        GameHost.Click("GameManager", "OnGuideFinished", null);
        Wait(0.5f);
        Assert.Equal(1, PlayerPrefs.GetInt("Guided"));
        Assert.Equal("diff", Application.loadedLevelName);
        NoErrors();
    }

    [Fact]
    public void ABallThatDiesInTheTutorialComesBackAfterTwoSecondsAndTheTutorialGoesOn()
    {
        NewPlayer();
        Load("lobby");
        GameHost.Click("Canvas", "OnGame", null);
        Wait(1f);
        Ball ball = Player.GetComponent<Ball>();
        Meet("obstacle");
        // An obstacle takes the life to 0 and clears the sprite's colour, but the player object
        // stays active.
        Wait(0.1f);
        Assert.Equal(0, ball.GetLife());
        Assert.Equal(Color.clear, Player.GetComponent<SpriteRenderer>().color);
        Assert.True(Player.activeSelf);

        // At 1.6 s after death the ball is still down; by 2.2 s it is back with one life, state
        // None, white colour and y at Global.ballMinY, in the same scene.
        Wait(1.5f);
        Assert.Equal(0, ball.GetLife());
        Wait(0.6f);
        Assert.Equal(1, ball.GetLife());
        Assert.Equal(Ball.BallState.None, ball.state);
        Assert.Equal(Color.white, Player.GetComponent<SpriteRenderer>().color);
        Assert.Equal(Global.ballMinY, Player.transform.position.y);
        Assert.Equal(Global.sceneGuide, Application.loadedLevelName);
        Meet("diamond");
        Assert.Equal(-1, Global.guideJumpDir);
        NoErrors();
    }

    [Fact]
    public void TheShopsSkinGuidePointsAtTheNewSkinAndItsFingerBuysItOnce()
    {
        GameHost.Start();
        GameHost.Click("Canvas", "OnSingle", null);
        Wait(1f);
        int price = Global.singleSkinCoins[1];
        // Coins are set to singleSkinCoins[1] plus 10, so exactly 10 should be left after the
        // finger's purchase.
        PlayerPrefs.SetInt("PlayerCoin", price + 10);
        int slot = Global.GetNewSkinIndex();
        Assert.Equal(1, slot);
        // Finds the one skin whose SkinPos key holds the slot GetNewSkinIndex returned; Single
        // fails unless exactly one does.
        int skin = Enumerable.Range(1, Global.singleSkinCoins.Length - 1).Single(i => PlayerPrefs.GetInt("SkinPos" + i) == slot);

        bool closed = false;
        SaUIMgr.Current.ShowShop(SingleShopType.Skin, () => closed = true, true);
        Wait(0.1f);
        SingleShop shop = GameObject.Find("prefabShop(Clone)").GetComponent<SingleShop>();
        Transform content = shop.transform.Find("popBox/skinPanel/content");
        Assert.True(content.Find("finger").gameObject.activeSelf);
        // The finger sits 50 units right of that skin's button, and the shop cannot be closed
        // until the guide is done.
        Assert.Equal(content.Find("button" + skin).localPosition + new Vector3(50f, 0f, 0f), content.Find("finger").localPosition);
        Assert.False(shop.closeButton.GetComponent<Button>().enabled);

        GameHost.Click("prefabShop(Clone)", "OnFinger", null);
        Assert.Equal(1, PlayerPrefs.GetInt("SkinOpen" + skin));
        Assert.Equal(skin, PlayerPrefs.GetInt("CurSkin"));
        Assert.Equal(10, PlayerPrefs.GetInt("PlayerCoin"));
        Assert.Equal(1, PlayerPrefs.GetInt("GuideUnlockSkin"));
        Assert.False(content.Find("finger").gameObject.activeSelf);
        Assert.True(shop.closeButton.GetComponent<Button>().enabled);
        shop.OnClose();
        Assert.True(closed);

        // Once done, the guide is not offered again.
        PlayerPrefs.SetInt("PlayerCoin", 100000);
        // With GuideUnlockSkin at 1 the finger stays hidden even though coins are plenty.
        SaUIMgr.Current.ShowShop(SingleShopType.Skin, null, true);
        Wait(0.1f);
        Assert.False(GameObject.Find("prefabShop(Clone)").transform.Find("popBox/skinPanel/content/finger").gameObject.activeSelf);
        NoErrors();
    }
}
