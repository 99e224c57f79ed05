/*
 * Coin shop offering three in-app packs, a task wall, a rewarded video and a free chest flip, with
 * the video and the chest each on its own cooldown. Each cooldown's start time is stored in
 * PlayerPrefs as DateTime.Now.ToString(). RefreshButtons runs at Start, once a second from Update,
 * and right after a start time is written. It enables a button once its cooldown has passed and
 * otherwise shows an mm:ss countdown. Video results arrive through videoDismiss, which acts only
 * for the panel recorded in Global.videoSender.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class BuyCoinPanel : SaDialog 
{
	public SaUIMgr.OnClosePopBox callback;

	public ArtText[] coinTexts;
	public ArtText[] moneyTexts;

	public GameObject missionButton;

	public GameObject watchButton;
	public GameObject watchTimeIcon;
	public ArtText watchTimeText;

	public GameObject chestButton;
	public GameObject chestTimeIcon;
	public ArtText chestTimeText;

	public GameObject buyButton1;
	public GameObject buyButton2;
	public GameObject buyButton3;
	public GameObject[] buttonPositions;

	GameObject canvas;
	bool isVideo;
	int watchCD;
	int chestCD;
	float timer = 0;
	
	protected void OnEnable()
	{
		base.OnEnable();
		// Registers for video callbacks while enabled, paired with the removal in OnDisable.
		Platform.UnityMessenger.AddVideoLisener(this.gameObject);
	}
	
	protected void OnDisable()
	{
		base.OnDisable();
		Platform.UnityMessenger.RemoveVideoLisener(this.gameObject);
	}

	protected void Start()
	{
		base.Start();
		canvas = GameObject.Find("Canvas");
		watchCD = SaGameConfig.Current.GetCoinVideoCD();
		chestCD = SaGameConfig.Current.GetCoinGiftCD();
		RefreshButtons();

		// Fills exactly three slots, so coinTexts, moneyTexts, SaConst.buyCoins and SaConst.money
		// each need at least three entries.
		for (int i = 0; i < 3; i++) 
		{
			coinTexts[i].text = SaConst.buyCoins[i].ToString();
			moneyTexts[i].text = "$" + SaConst.money[i].ToString();
		}
	}

	public void OnClose()
	{
		SaUIMgr.Current.PlayButtonSound();
		if (callback != null)
		{
			callback();
		}
		Destroy(gameObject);
	}

	public void OnFree()
	{
		SaUIMgr.Current.PlayButtonSound();
		SaUIMgr.Current.ShowFreeCoin();
		// With a callback the panel stays open under the free-coin view; without one it closes
		// itself.
		if (callback == null)
		{
			Destroy(gameObject);
		}
	}

	#region 购买内购
	public void OnBuy1()
	{
		SaUIMgr.Current.PlayButtonSound();
		if (DDJni.IsIAPSupported())
		{
			DDJni.Startpurchase(SaConst.skus[0]);
		}
		else
		{
			DDJni.ShowSystemAlert("Sorry", "This device is not supported!", "OK");
		}
	}

	public void OnBuy2()
	{
		SaUIMgr.Current.PlayButtonSound();
		if (DDJni.IsIAPSupported())
		{
			DDJni.Startpurchase(SaConst.skus[1]);
		}
		else
		{
			DDJni.ShowSystemAlert("Sorry", "This device is not supported!", "OK");
		}
	}

	public void OnBuy3()
	{
		SaUIMgr.Current.PlayButtonSound();
		if (DDJni.IsIAPSupported())
		{
			DDJni.Startpurchase(SaConst.skus[2]);
		}
		else
		{
			DDJni.ShowSystemAlert("Sorry", "This device is not supported!", "OK");
		}
	}
	#endregion 购买内购

	void Update()
	{
		timer += Time.deltaTime;
		// Refreshes once per accumulated second so the countdown text ticks.
		if (timer >= 1)
		{
			timer = 0f;
			RefreshButtons();
		}
	}

	void RefreshButtons()
	{
		bool watchOK = false;
		string watchTimeStr = PlayerPrefs.GetString("FreeCoinWatchTime");
		// No stored time means the video has never been watched, so it is available at once.
		if (watchTimeStr == string.Empty)
		{
			watchOK = true;
		}
		else
		{
			DateTime watchTime = DateTime.Parse(watchTimeStr).AddSeconds(watchCD);
			if (DateTime.Compare(DateTime.Now, watchTime) >= 0)
			{
				watchOK = true;
			}
			else
			{
				// Example: watchCD 300, watched at 12:00:00, now 12:03:20 leaves 100 s, shown as
				// "01:40" from the Minutes and Seconds parts.
				TimeSpan remainTime = watchTime - DateTime.Now;
				string minutes = string.Format("{0:D2}", remainTime.Minutes);
				string seconds = string.Format("{0:D2}", remainTime.Seconds);
				watchTimeText.text = minutes + ":" + seconds;
			}
		}
		Button watchButtonV = watchButton.GetComponentInChildren<Button>();
		if (watchButtonV != null)
		{
			watchButtonV.interactable = watchOK;
		}
		watchTimeIcon.SetActive(!watchOK);
		watchTimeText.gameObject.SetActive(!watchOK);

		bool chestOK = false;
		string chestTimeStr = PlayerPrefs.GetString("FreeCoinChestTime");
		if (chestTimeStr == string.Empty)
		{
			chestOK = true;
		}
		else
		{
			DateTime chestTime = DateTime.Parse(chestTimeStr).AddSeconds(chestCD);
			if (DateTime.Compare(DateTime.Now, chestTime) >= 0)
			{
				chestOK = true;
			}
			else
			{
				TimeSpan remainTime = chestTime - DateTime.Now;
				string minutes = string.Format("{0:D2}", remainTime.Minutes);
				string seconds = string.Format("{0:D2}", remainTime.Seconds);
				chestTimeText.text = minutes + ":" + seconds;
			}
		}
		Button chestButtonV = chestButton.GetComponentInChildren<Button>();
		if (chestButtonV != null)
		{
			chestButtonV.interactable = chestOK;
		}
		chestTimeIcon.SetActive(!chestOK);
		chestTimeText.gameObject.SetActive(!chestOK);
	}

	public void OnDoMission()
	{
		SaStaRecord.OnUIClick(SaStaRecord.ui_tapjoy, -1);
		if (DDJni.HasTapjoyRewards())
		{
			DDJni.ShowTapjoyRewards();
		}
		else
		{
			DDJni.CacheTapjoyRewards();
			DDJni.ShowSystemAlert("Sorry", "no coin task now!", "OK");
		}
		// Closes through OnClose whether or not rewards were shown, which also runs the callback.
		OnClose();
	}

	public void OnWatchVideo()
	{
		SaUIMgr.Current.PlayButtonSound();
		SaStaRecord.OnUIClick(SaStaRecord.ui_video_coin, -1);
		// Stops the canvas music before a video; videoDismiss restarts it, and the not-ready
		// branch restarts it at once.
		if (canvas != null && canvas.audio != null)
		{
			canvas.audio.Stop();
		}
		if (DDJni.IsVideoOnlyReady())
		{
			isVideo = true;
			// Marks this panel as the video's owner so videoDismiss ignores dismissals for other
			// senders.
			Global.videoSender = this;
			DDJni.ShowVideoOnly(string.Empty);
		}
		else
		{
			isVideo = false;
			SaUIMgr.Current.AudioPlay(canvas);
			SaUIMgr.Current.ShowCommonPanel("Sorry, video is not available");
		}
	}

	void videoDismiss(string type)
	{
		if (Global.videoSender == this)
		{
			if (canvas != null && canvas.audio != null && !canvas.audio.isPlaying)
			{
				canvas.audio.Play();
			}
			// Coins are granted only when this panel started a real video and the dismiss type is
			// "1"; then the watch cooldown starts.
			if (isVideo && type == "1")
			{
				int oldCoin = PlayerPrefs.GetInt("PlayerCoin");
				Global.SetCoin(oldCoin + SaConst.videoCoin, SaConst.videoCoin);
				SetWatchTime();
			}
		}
	}

	public void OnGetChest()
	{
		isVideo = false;
		SaUIMgr.Current.PlayButtonSound();
		SaUIMgr.Current.ShowFlop(FlopType.Coin, OnGetChestFinished);
		// The chest cooldown starts as soon as the flop opens, before a card is picked; coins are
		// added later in OnGetChestFinished.
		SetChestTime();
	}

	public void OnGetChestFinished(int resultNum)
	{
		// A result of 0, as when the flop closes without a pick, adds nothing.
		if (resultNum > 0)
		{
			int oldCoin = PlayerPrefs.GetInt("PlayerCoin");
			Global.SetCoin(oldCoin + resultNum, resultNum);
		}
	}

	void SetWatchTime()
	{
		// write freeCoinTime
		string dateString = DateTime.Now.ToString();
		PlayerPrefs.SetString("FreeCoinWatchTime", dateString);
		RefreshButtons();
	}
	
	void SetChestTime()
	{
		// write freeCoinTime
		string dateString = DateTime.Now.ToString();
		PlayerPrefs.SetString("FreeCoinChestTime", dateString);
		RefreshButtons();
	}
}
