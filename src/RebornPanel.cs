/*
 * Continue-or-lose panel shown after a failure, with a countdown. The player revives by watching a
 * video or by paying the reborn price in coins; closing or letting the countdown run out opens the
 * lose panel. timing gates the countdown: a video or the buy-coin dialog pauses it, and a video
 * dismissed without reward or the SetTiming callback resumes it. With isGuide set, the reborn is
 * free, the close and watch buttons are hidden and the timeout never ends the panel.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 重生界面类
/// </summary>

public class RebornPanel : SaNativeDlg
{
    public GameObject watchButton;
    public GameObject payButton;
    public GameObject closeButton;
    public GameObject guideFinger;
    public ArtText countDownText;
    public Image circleImage;

    [HideInInspector]
    public bool isGuide;

    private float timeLeft;
    private float timer;

    private bool isVideo;
    /// <summary>
    /// The countdown runs only while this is true.
    /// </summary>
    private bool timing = true;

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

	// Use this for initialization
	protected override void Start ()
    {
        base.Start();

        guideFinger.SetActive(isGuide);
        closeButton.SetActive(!isGuide);

        int price = isGuide ? 0 : SingleManager.Instance.GetRebornPrice();
        payButton.transform.Find("num").GetComponent<ArtText>().text = price.ToString();

        if (!DDJni.IsVideoOnlyReady() || isGuide)
        {
            watchButton.SetActive(false);
            // With the watch button gone, the pay button moves to x = 0 and keeps its y.
            payButton.transform.localPosition = new Vector3(0f, payButton.transform.localPosition.y, 0f);
        }
        else
        {
            SaStaRecord.OnUIShow(SaStaRecord.ui_video_continue, Global.levelNO);
        }

        timeLeft = SaGameConfig.Current.GetCountDown();
        // The first tick sounds at opening; Update adds one per tenth of the countdown.
        SaUIMgr.Current.PlaySound(SaUIMgr.Current.countDownSound, null, 1f);

        if (SaGameConfig.Current.GetIsGameoverNativeAdOn() && SaNativeDlg.HasNativeAd(true))
        {
            Transform nativeadtf = transform.Find("popBox/nativead");
            if (nativeadtf != null)
            {
                string token = DGSta.GetToken(SaStaRecord.ad_native_continue, Global.levelNO);
                ShowNativeAd(nativeadtf, token, SaNativeAdType.Fall);
            }
        }
	}

    /// <summary>
    /// 退出
    /// </summary>
    public void OnClose()
    {
        SaUIMgr.Current.PlayButtonSound();

        // Giving up counts in Global.rebornNO, as a coin reborn does; the video reborn leaves it
        // unchanged.
        Global.rebornNO++;
        SingleManager.Instance.ShowLose();

        Destroy(gameObject);
    }

    /// <summary>
    /// 观看
    /// </summary>
    public void OnWatch()
    {
        SaUIMgr.Current.PlayButtonSound();
        SaStaRecord.OnUIClick(SaStaRecord.ui_video_continue, Global.levelNO);

        if (DDJni.IsVideoOnlyReady())
        {
            isVideo = true;
            // Pauses the countdown while the video plays.
            timing = false;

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
    /// <param name="type"></param>
    private void videoDismiss(string type)
    {
        if (Global.videoSender == this)
        {
            // Only a video this panel started, dismissed with type "1", revives; any other
            // dismissal resumes the countdown.
            if (isVideo && type == "1")
            {
                SingleManager.Instance.Reborn(RebornType.Video, 1);
                Destroy(gameObject);
            }
            else
            {
                timing = true;
            }
        }
    }

    /// <summary>
    /// 付款
    /// </summary>
    public void OnPay()
    {
        SaUIMgr.Current.PlayButtonSound();

        if (isGuide)
        {
            // The guide is marked done as soon as pay is pressed.
            PlayerPrefs.SetInt("GuidedReborn", 1);
        }

        int playerCoin = PlayerPrefs.GetInt("PlayerCoin");
        int price = isGuide ? 0 : SingleManager.Instance.GetRebornPrice();

        if (playerCoin >= price)
        {
            Global.SetCoin(playerCoin - price, 0, true);
            SingleManager.Instance.Reborn(RebornType.Coin, 1);
            Global.rebornNO++;

            Destroy(gameObject);
        }
        else
        {
            timing = false;
            // Short of coins, the countdown pauses and SetTiming is passed to the buy-coin dialog
            // so the countdown can restart.
            SaUIMgr.Current.ShowBuyCoin(null, "ok", SetTiming);
        }
    }

    /// <summary>
    /// 设置计时器
    /// </summary>
    private void SetTiming()
    {
        timing = true;
    }

    private void Update()
    {
        if (timing)
        {
            // The display counts down from 10 to 0 over the configured time; for example with 5 s
            // and 2.3 s left it shows ceil(4.6) = 5 and the ring fill is 0.46. A tick sound plays
            // every tenth of the countdown.
            float countDownTime = SaGameConfig.Current.GetCountDown();

            timer += Time.deltaTime;
            if (timer >= countDownTime / 10f)
            {
                timer = 0f;
                SaUIMgr.Current.PlaySound(SaUIMgr.Current.countDownSound, null, 1f);
            }

            timeLeft -= Time.deltaTime;
            if (timeLeft > 0f)
            {
                countDownText.text = Mathf.CeilToInt(timeLeft * 10f / countDownTime).ToString();
                circleImage.fillAmount = timeLeft / countDownTime;
            }
            else
            {
                countDownText.text = "0";

                // In guide mode the panel stays at 0 and waits for the free pay instead of showing
                // the lose panel.
                if (!isGuide)
                {
                    SingleManager.Instance.ShowLose();
                    Destroy(gameObject);
                }
            }
        }
    }
}
