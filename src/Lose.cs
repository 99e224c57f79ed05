/*
 * Game-over panel offering five actions: give up to the retry screen, open the skin shop, pay
 * coins to revive, watch a video for coins, or open a coin chest. The video and chest rewards each
 * have a cooldown kept as a saved claim time, and Update re-checks both every second to update the
 * buttons and mm:ss labels. While a new skin exists and its guide hasn't run, only the skin button
 * works. A video's dismissal is matched to this panel through Global.videoSender before any coins
 * are granted.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 失败界面类
/// </summary>

public class Lose : SaNativeDlg
{
    public GameObject closeButton;
    public GameObject skinButton;
    public GameObject rebornButton;

    public GameObject watchButton;
    public GameObject watchFreeText;
    public ArtText watchTimeText;

    public GameObject chestButton;
    public GameObject chestFreeText;
    public ArtText chestTimeText;

    private GameObject canvas;

    /// <summary>
    /// Set only when this panel started a video, so videoDismiss rewards that video and nothing
    /// else.
    /// </summary>
    private bool isVideo;
    /// <summary>
    /// Computed once in Start, so the watch button follows video readiness at the moment the panel
    /// opened.
    /// </summary>
    private bool videoReady;

    private int watchCD;
    private int chestCD;

    private float timer;

    /// <summary>
    /// True while the unlock-skin guide runs; it blocks the other buttons.
    /// </summary>
    private bool isGuide;

    protected override void OnEnable()
    {
        base.OnEnable();

        Platform.UnityMessenger.AddVideoLisener(gameObject);
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        Platform.UnityMessenger.RemoveVideoLisener(gameObject);
    }

    protected override void Start()
    {
        base.Start();

        // When the config runs only interstitials and this level has one, no native ad is placed;
        // OnClose uses the same test.
        if (SaGameConfig.Current.GetIsInterOnlyOn() && SaGameConfig.Current.IsInterstitialOn(Global.levelNO))
        {
            // 不显示图片
        }
        else
        {
            if (SaGameConfig.Current.GetIsGameoverNativeAdOn() && SaNativeDlg.HasNativeAd(true))
            {
                Transform nativeadtf = transform.Find("popBox/nativead");
                if (nativeadtf != null)
                {
                    string token = DGSta.GetToken(SaStaRecord.ad_native_fall, Global.levelNO);
                    ShowNativeAd(nativeadtf, token, SaNativeAdType.Fall);
                }
            }
        }

        videoReady = DDJni.IsVideoOnlyReady() && SaGameConfig.Current.GetIsCoinVideoOn();
        canvas = GameObject.Find("Canvas");
        watchCD = SaGameConfig.Current.GetCoinVideoCD();
        chestCD = SaGameConfig.Current.GetCoinGiftCD();

        RefreshButtons();

        RefreshGuide();
    }

    /// <summary>
    /// 刷新引导状态
    /// </summary>
    private void RefreshGuide()
    {
        // A skin index of 0 means no new skin, which also disables the skin button.
        bool hasNewSkin = Global.GetNewSkinIndex() != 0;
        isGuide = hasNewSkin && PlayerPrefs.GetInt("GuideUnlockSkin") == 0;

        skinButton.GetComponent<Button>().interactable = hasNewSkin;
        skinButton.transform.Find("text").gameObject.SetActive(hasNewSkin);
        skinButton.transform.Find("icon").gameObject.SetActive(hasNewSkin);
        skinButton.transform.Find("finger").gameObject.SetActive(isGuide);

        closeButton.GetComponent<Button>().enabled = !isGuide;
        rebornButton.GetComponent<Button>().enabled = !isGuide;
        watchButton.GetComponent<Button>().enabled = !isGuide;
        chestButton.GetComponent<Button>().enabled = !isGuide;
    }

    /// <summary>
    /// 放弃
    /// </summary>
    public void OnClose()
    {
        SaUIMgr.Current.PlayButtonSound();

        // Retry gets false when native ads are skipped for this level, and otherwise whether a
        // game-over native ad can show.
        if (SaGameConfig.Current.GetIsInterOnlyOn() && SaGameConfig.Current.IsInterstitialOn(Global.levelNO))
        {
            SaUIMgr.Current.ShowRetry(false);
        }
        else
        {
            bool isNative = SaGameConfig.Current.GetIsGameoverNativeAdOn() && SaNativeDlg.HasNativeAd(true);
            SaUIMgr.Current.ShowRetry(isNative);
        }

        Destroy(gameObject);
    }

    /// <summary>
    /// 修改小球形象
    /// </summary>
    public void OnSkin()
    {
        SaUIMgr.Current.PlayButtonSound();
        // Passes RefreshGuide as the shop callback so the guide state is re-read afterwards.
        SaUIMgr.Current.ShowShop(SingleShopType.Skin, RefreshGuide, isGuide);
    }

    /// <summary>
    /// 重生
    /// </summary>
    public void OnReborn()
    {
        SaUIMgr.Current.PlayButtonSound();

        int playerCoin = PlayerPrefs.GetInt("PlayerCoin");
        int price = SingleManager.Instance.GetRebornPrice();

        // A coin reborn spends the current price, e.g. 120 coins with a price of 50 leave 70; when
        // coins are short, the not-enough-coin notice shows and the panel stays open.
        if (playerCoin >= price)
        {
            Global.SetCoin(playerCoin - price, 0, true);
            SingleManager.Instance.Reborn(RebornType.Coin, 1);
            Global.rebornNO++;

            Destroy(gameObject);
        }
        else
        {
            SaUIMgr.Current.ShowNotEnoughCoin();
        }
    }

    private void Update()
    {
        timer += Time.deltaTime;
        if (timer >= 1f)
        {
            timer = 0f;
            RefreshButtons();
        }
    }

    private void RefreshButtons()
    {
        bool canWatch = false;
        // An empty string, the default when no claim was saved, makes the watch button free.
        string watchTime = PlayerPrefs.GetString("FreeCoinWatchTime");
        if (watchTime == string.Empty)
        {
            canWatch = true;
        }
        else
        {
            // The button frees up watchCD seconds after the saved time; e.g. saved 12:00:00 with
            // 300 s frees at 12:05:00, and at 12:03:20 the label reads 01:40.
            DateTime date = DateTime.Parse(watchTime).AddSeconds(watchCD);
            if (DateTime.Compare(System.DateTime.Now, date) >= 0)
            {
                canWatch = true;
            }
            else
            {
                TimeSpan timeSpan = date - System.DateTime.Now;
                string minite = string.Format("{0:D2}", timeSpan.Minutes);
                string second = string.Format("{0:D2}", timeSpan.Seconds);
                watchTimeText.text = minite + ":" + second;
            }
        }

        // Even off cooldown, the button needs a video that was ready at opening and the coin video
        // switched on.
        canWatch = canWatch && videoReady;
        watchButton.GetComponent<Button>().interactable = canWatch;
        watchFreeText.SetActive(canWatch);
        watchTimeText.gameObject.SetActive(!canWatch && watchTimeText.text != "0");

        bool canGet = false;
        // The chest uses the same cooldown scheme, gated by the coin-gift switch instead of video
        // readiness.
        string chestTime = PlayerPrefs.GetString("FreeCoinChestTime");
        if (chestTime == string.Empty)
        {
            canGet = true;
        }
        else
        {
            DateTime date = DateTime.Parse(chestTime).AddSeconds(chestCD);
            if (DateTime.Compare(System.DateTime.Now, date) >= 0)
            {
                canGet = true;
            }
            else
            {
                TimeSpan timeSpan = date - System.DateTime.Now;
                string minite = string.Format("{0:D2}", timeSpan.Minutes);
                string second = string.Format("{0:D2}", timeSpan.Seconds);
                chestTimeText.text = minite + ":" + second;
            }
        }

        canGet = canGet && SaGameConfig.Current.GetIsCoinGiftOn();
        chestButton.GetComponent<Button>().interactable = canGet;
        chestFreeText.SetActive(canGet);
        chestTimeText.gameObject.SetActive(!canGet && chestTimeText.text != "0");
    }



    /// <summary>
    /// 看视频获取金币
    /// </summary>
    public void OnWatchVideo()
    {
        SaUIMgr.Current.PlayButtonSound();
        SaStaRecord.OnUIClick(SaStaRecord.ui_video_coin, -1);

        // Background music on the canvas stops for the video; videoDismiss starts it again if it
        // isn't playing.
        if (canvas != null && canvas.audio != null)
        {
            canvas.audio.Stop();
        }

        if (DDJni.IsVideoOnlyReady())
        {
            isVideo = true;
            Global.videoSender = this;
            DDJni.ShowVideoOnly(string.Empty);
        }
        else
        {
            isVideo = false;
            SaUIMgr.Current.ShowCommonPanel("Sorry, video is not available", null, null, false);
        }
    }

    /// <summary>
    /// 看视频关闭
    /// </summary>
    private void videoDismiss(string type)
    {
        // Only the panel recorded in Global.videoSender reacts, and coins are granted only for a
        // video it started whose type is "1".
        if (Global.videoSender == this)
        {
            if (canvas != null && canvas.audio != null && !canvas.audio.isPlaying)
            {
                canvas.audio.Play();
            }

            if (isVideo && type == "1")
            {
                int playerCoin = PlayerPrefs.GetInt("PlayerCoin");
                // Adds SaConst.videoCoin to the saved total, then starts the watch cooldown and
                // re-checks the skin guide.
                Global.SetCoin(playerCoin + SaConst.videoCoin, SaConst.videoCoin, true);

                SetWatchTime();

                RefreshGuide();
            }
        }
    }

    /// <summary>
    /// 获得宝箱
    /// </summary>
    public void OnGetChest()
    {
        isVideo = false;
        SaUIMgr.Current.PlayButtonSound();

        SaUIMgr.Current.ShowFlop(FlopType.Coin, OnGetChestFinished);

        // The chest cooldown starts as soon as the flop opens, whatever it yields.
        SetChestTime();
    }

    public void OnGetChestFinished(int resultNum)
    {
        // A zero or negative result grants nothing.
        if (resultNum > 0)
        {
            int playerCoin = PlayerPrefs.GetInt("PlayerCoin");
            Global.SetCoin(playerCoin + resultNum, resultNum, true);

            RefreshGuide();
        }
    }

    /// <summary>
    /// 设置看视频获得金币的时间
    /// </summary>
    private void SetWatchTime()
    {
        // Stores the claim time as text, which RefreshButtons parses back with DateTime.Parse.
        string time = System.DateTime.Now.ToString();
        PlayerPrefs.SetString("FreeCoinWatchTime", time);
        RefreshButtons();
    }

    /// <summary>
    /// 设置开启宝箱获得金币的时间
    /// </summary>
    private void SetChestTime()
    {
        string time = System.DateTime.Now.ToString();
        PlayerPrefs.SetString("FreeCoinChestTime", time);
        RefreshButtons();
    }
}
