/*
 * Level-complete dialog. Start credits a first-clear bonus, shows the coins earned, may show a
 * native ad, then sets up two free-coin buttons, a rewarded video and a chest, whose cooldowns are
 * timestamps in PlayerPrefs. Update calls RefreshButtons once a second to count the timers down.
 * The video result comes back through videoDismiss while the UnityMessenger listener registered in
 * OnEnable is active, and Global.videoSender ties that result to this dialog. RefreshGuide locks
 * the other buttons while the skin-unlock guide is pending and runs again after the shop closes or
 * coins are granted.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using static Platform;

public class Win : SaNativeDlg
{
	[HideInInspector] public int star;
	
	/// <summary>
	/// Starts at 0 and gains 100 only the first time the level is passed.
	/// </summary>
	private int awardCoin;

	public GameObject doneButton;
	public GameObject nextButton;
	public GameObject skinButton;

	public GameObject watchButton;
	public GameObject watchFreeText;
    public ArtText watchTimeText;

    public GameObject chestButton;
    public GameObject chestFreeText;
    public ArtText chestTimeText;

	private GameObject canvas;

	private bool isVideo;
	private bool videoReady;
	private int watchCD;
	private int chestCD;
    private float timer;
    
	private bool isGuide;

	protected void OnEnable()
    {
        base.OnEnable();
        UnityMessenger.AddVideoLisener(this.gameObject);
    }

    protected void OnDisable()
    {
        base.OnDisable();
        UnityMessenger.RemoveVideoLisener(this.gameObject);
    }

	protected void Start()
	{
		base.Start();

		SaGameConfig.Current.OnGameoverAD(Global.levelNO, true);

		// A per-level key such as "FirstPassLevel3", set at once so later wins add nothing.
		if (PlayerPrefs.GetInt("FirstPassLevel" + Global.levelNO) == 0)
		{
			PlayerPrefs.SetInt("FirstPassLevel" + Global.levelNO, 1);
			awardCoin += 100;
		}

		int playerCoin = PlayerPrefs.GetInt("PlayerCoin");
		Global.SetCoin(playerCoin + awardCoin, awardCoin);

		ArtText num = transform.Find("bar/num").GetComponent<ArtText>();
		// The shown total adds coins collected in play (Global.eatCoins), but only awardCoin is
		// credited here.
		num.text = (awardCoin + Global.eatCoins).ToString();

		// The next button appears only for levels below 10.
		transform.Find("nextButton").gameObject.SetActive(Global.levelNO < 10);

		if (SaGameConfig.Current.GetIsInterOnlyOn() && SaGameConfig.Current.IsInterstitialOn(Global.levelNO))
		{
			
		}
		else
		{
			if (SaGameConfig.Current.GetIsWinNativeAdOn())
            {
                if (HasNativeAd(true))
                {
                    Transform native = transform.Find("nativead");
                    if (native != null)
                    {
                        string token = DGSta.GetToken(SaStaRecord.ad_native_pass, Global.levelNO);
                        ShowNativeAd(native, token, SaNativeAdType.Win);
                    }
                }
            }
		}

		// Worked out once in Start; RefreshButtons reuses this value every second.
		videoReady = DDJni.IsVideoOnlyReady() && SaGameConfig.Current.GetIsCoinVideoOn();
		canvas = GameObject.Find("Canvas");

		watchCD = SaGameConfig.Current.GetCoinVideoCD();
		chestCD = SaGameConfig.Current.GetCoinGiftCD();

		RefreshButtons();
		RefreshGuide();
	}

	private void RefreshGuide()
    {
        bool hasNewSkin = Global.GetNewSkinIndex() != 0;
        // The guide runs only when a new skin exists and the guide has not been marked done.
        isGuide = hasNewSkin && PlayerPrefs.GetInt("GuideUnlockSkin") == 0;
        skinButton.GetComponent<Button>().interactable = hasNewSkin;
        skinButton.transform.Find("text").gameObject.SetActive(hasNewSkin);
        skinButton.transform.Find("icon").gameObject.SetActive(hasNewSkin);
        skinButton.transform.Find("finger").gameObject.SetActive(isGuide);
        // Turning the Button components off blocks every other action while the finger points at
        // the skin button.
        doneButton.GetComponent<Button>().enabled = !isGuide;
        nextButton.GetComponent<Button>().enabled = !isGuide;
        watchButton.GetComponent<Button>().enabled = !isGuide;
        chestButton.GetComponent<Button>().enabled = !isGuide;
    }

	public void OnDone()
	{
		SaUIMgr.Current.PlayButtonSound();
		Global.LoadSingleLevel(0.2f);
	}

	public void OnNext()
	{
		SaUIMgr.Current.PlayButtonSound();
		// Moves to the next level number before opening its target dialog, then removes this one.
		Global.levelNO++;
		SaUIMgr.Current.ShowTarget(true, true);
		Destroy(this.gameObject);
	}

	public void OnSkin()
	{
		SaUIMgr.Current.PlayButtonSound();
		SaUIMgr.Current.ShowShop(SingleShopType.Skin, RefreshGuide, isGuide);
	}

	private void Update()
    {
        timer += Time.deltaTime;
        // Frame time adds up, so the buttons refresh about once a second.
        if (timer >= 1f)
        {
            timer = 0f;

            RefreshButtons();
        }
    }

	private void RefreshButtons()
	{
		#region Video
        bool watchState = false;
        string watchTimeStr = PlayerPrefs.GetString("FreeCoinWatchTime");
        // An empty stored time means the reward was never used, so it is available.
        if (watchTimeStr == string.Empty)
        {
            watchState = true;
        }
        else
        {
            // The cooldown ends watchCD seconds after the stored time; 90 seconds before that end
            // the label reads "01:30".
            DateTime watchTime = DateTime.Parse(watchTimeStr).AddSeconds(watchCD);
            if (DateTime.Compare(DateTime.Now, watchTime) >= 0)
            {
                watchState = true;
            }
            else
            {
                TimeSpan timeSpan = watchTime - DateTime.Now;
                // Only Minutes and Seconds are shown, so 1h 2m 5s left would read "02:05".
                string minute = string.Format("{0:D2}", timeSpan.Minutes);
                string second = string.Format("{0:D2}", timeSpan.Seconds);
                watchTimeText.text = minute + ":" + second;
            }
        }

        watchState = watchState && videoReady;
        watchButton.GetComponent<Button>().interactable = watchState;
        watchFreeText.SetActive(watchState);
        // The countdown is hidden when the reward is available or while its text is still "0".
        watchTimeText.gameObject.SetActive(!watchState && watchTimeText.text != "0");
		#endregion

        #region Gift
		bool chestState = false;
		string chestTimeStr = PlayerPrefs.GetString("FreeCoinChestTime");
        if (chestTimeStr == string.Empty)
        {
            chestState = true;
        }
        else
        {
            DateTime chestTime = DateTime.Parse(chestTimeStr).AddSeconds(chestCD);
            if (DateTime.Compare(DateTime.Now, chestTime) >= 0)
            {
                chestState = true;
            }
            else
            {
                TimeSpan timeSpan = chestTime - DateTime.Now;
                string minute = string.Format("{0:D2}", timeSpan.Minutes);
                string second = string.Format("{0:D2}", timeSpan.Seconds);
                chestTimeText.text = minute + ":" + second;
            }
        }

        chestState = chestState && SaGameConfig.Current.GetIsCoinGiftOn();
        chestButton.GetComponent<Button>().interactable = chestState;
        chestFreeText.SetActive(chestState);
        chestTimeText.gameObject.SetActive(!chestState && chestTimeText.text != "0");
		#endregion
	}

	public void OnWatchVideo()
    {
		SaUIMgr.Current.PlayButtonSound();
		SaStaRecord.OnUIClick((int)UIClickID.winWatch, -1);

		// Music stops during the video and restarts in videoDismiss.
		if (canvas != null && canvas.audio != null)
		{
			canvas.audio.Stop();
		}
		if (DDJni.IsVideoOnlyReady())
		{
			isVideo = true;
			// Records this dialog as the requester so videoDismiss acts only for it.
			Global.videoSender = this;
			DDJni.ShowVideoOnly(string.Empty);
		}
		else
		{
			isVideo = false;
			SaUIMgr.Current.ShowCommonPanel("Sorry, video is not available");
		}
    }

	private void videoDismiss(string type)
	{
		if (Global.videoSender == this)
		{
			if (canvas != null && canvas.audio != null && !canvas.audio.isPlaying)
			{
				canvas.audio.Play();
			}

			// Coins are granted only when this dialog started a video and type is "1"; then the
			// cooldown starts.
			if (isVideo && type == "1")
			{
				int playerCoin = PlayerPrefs.GetInt("PlayerCoin");
				Global.SetCoin(playerCoin + SaConst.videoCoin, SaConst.videoCoin);

				SetWatchTime();
				RefreshGuide();
			}
		}
	}

	public void OnGetChest()
    {
        isVideo = false;
		SaUIMgr.Current.PlayButtonSound();
		// The cooldown starts as soon as the flop opens, whatever its result.
		SaUIMgr.Current.ShowFlop(FlopType.Coin, OnGetChestFinished);
		SetChestTime();
    }

	public void OnGetChestFinished(int resultNum)
    {
        // Only a positive result is credited.
        if (resultNum > 0)
        {
            int playerCoin = PlayerPrefs.GetInt("PlayerCoin");
            Global.SetCoin(playerCoin + resultNum, resultNum);
			RefreshGuide();
        }
    }

    private void SetWatchTime()
    {
        // Written with DateTime.ToString and read back with DateTime.Parse in RefreshButtons, both
        // using the current culture.
        string watchTimeStr = DateTime.Now.ToString();
        PlayerPrefs.SetString("FreeCoinWatchTime", watchTimeStr);
        RefreshButtons();
    }

    private void SetChestTime()
    {
        string openChestTimeStr = DateTime.Now.ToString();
        PlayerPrefs.SetString("FreeCoinChestTime", openChestTimeStr);
        RefreshButtons();
    }
}
