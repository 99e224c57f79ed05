/*
 * Runs a free-coin popup with up to three reward routes: task offers, a rewarded video and a timed
 * chest. Start loads the two cooldowns from SaGameConfig, refreshes the buttons and lays them out,
 * and Update then refreshes them once a second. Each cooldown is kept in PlayerPrefs as the time
 * of the last claim, so it outlives the panel, and RefreshButtons compares that time plus the
 * cooldown with the clock. OnWatchVideo records this panel in Global.videoSender, and videoDismiss
 * pays out only for that sender.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using static Platform;
using LitJson;

public class FreeCoinPanel : SaNativeDlg
{
	public GameObject topPos;
	public GameObject middlePos;
	public GameObject bottomPos;
	
	public GameObject missionButton;
	public GameObject watchButton;
	public GameObject watchTimeIcon;
	public ArtText watchTimeText;
	public GameObject chestButton;
	public GameObject chestTimeIcon;
	public ArtText chestTimeText;

    private GameObject canvas;
    /// <summary>
    /// True only while a video started by this panel is showing; videoDismiss grants coins only
    /// when it is set, and OnGetChest and the no-video branch clear it.
    /// </summary>
    private bool isVideo;
    
    /// <summary>
    /// Cooldowns in seconds, loaded in Start; RefreshButtons adds them to the stored claim times.
    /// </summary>
    private int watchCD = 0;
    private int chestCD = 0;
    /// <summary>
    /// Seconds gathered toward the next once-a-second refresh in Update.
    /// </summary>
    private float timer = 0;
	
	protected void OnEnable()
	{
		base.OnEnable();

        // Registers the panel's game object for video messages while it is enabled; OnDisable
        // removes it, so a disabled panel is dropped from the listeners.
        UnityMessenger.AddVideoLisener(gameObject);
	}

	protected void OnDisable()
	{
		base.OnDisable();
        UnityMessenger.RemoveVideoLisener(gameObject);
	}
	
	// Use this for initialization
	protected void Start()
	{
		base.Start();

        canvas = GameObject.Find("Canvas");
        // The cooldowns must be loaded before RefreshButtons, which would otherwise add zero and
        // show every claimed reward as ready.
        watchCD = SaGameConfig.Current.GetCoinVideoCD();
        chestCD = SaGameConfig.Current.GetCoinGiftCD();

        RefreshButtons();
		LayoutButtons(true);

		// The native ad is placed only when one is available and the prefab has a popBox/nativead
		// child.
		if (SaNativeDlg.HasNativeAd(true))
		{
			Transform adNode = this.transform.Find("popBox/nativead");
			if (adNode != null)
			{
				string token = DGSta.GetToken(SaNativeAdType.Win);
				this.ShowNativeAd(adNode, token, SaNativeAdType.Win);
			}	
		}
	}

	/// <summary>
	/// Shows each button only when its source is available, then positions the visible ones;
	/// isStart is true only from Start, so the display stats are recorded once and not on each
	/// relayout after a failed video.
	/// </summary>
	private void LayoutButtons(bool isStart = false)
	{
		missionButton.SetActive(DDJni.HasTapjoyRewards());
        watchButton.SetActive(DDJni.IsVideoOnlyReady() && SaGameConfig.Current.GetIsCoinVideoOn());
        chestButton.SetActive(SaGameConfig.Current.GetIsCoinGiftOn());
			
		var buttonList = new System.Collections.Generic.List<GameObject>();
		if (missionButton.activeSelf)
		{
			buttonList.Add(missionButton);
			if (isStart) SaStaRecord.OnUIShow(SaStaKeyT.FreeCoinMission);
		}
		if (watchButton.activeSelf)
		{
			buttonList.Add(watchButton);
			if (isStart) SaStaRecord.OnUIShow(SaStaKeyT.FreeCoinVideo);
		}
		if (chestButton.activeSelf)
		{
			buttonList.Add(chestButton);
		}
		
		// One button sits at middlePos; two sit halfway between top and middle and halfway between
		// middle and bottom, e.g. top y 200, middle 0, bottom -200 gives 100 and -100. With three
		// buttons or none, positions stay as placed in the scene.
		if (buttonList.Count == 1)
		{
			buttonList[0].transform.localPosition = middlePos.transform.localPosition;
		}
		else if (buttonList.Count == 2)
		{
			buttonList[0].transform.localPosition = (topPos.transform.localPosition+middlePos.transform.localPosition)*0.5f;
			buttonList[1].transform.localPosition = (bottomPos.transform.localPosition+middlePos.transform.localPosition)*0.5f;
		}
	}

    void Update()
    {
        timer += Time.deltaTime;
        if (timer >= 1f)
        {
            timer = 0;
            RefreshButtons();
        }
    }

    /// <summary>
    /// For the video and then the chest: no stored time means never claimed and ready; otherwise
    /// the button is ready once now reaches the stored time plus the cooldown. A waiting button is
    /// not interactable and shows its clock icon and remaining time.
    /// </summary>
    private void RefreshButtons()
    {
		bool isReady = false;
        string watchtime = PlayerPrefs.GetString("FreeCoinWatchTime");
        if (watchtime == string.Empty)
        {
			isReady = true;
        }
        else
        {
            DateTime validDate = DateTime.Parse(watchtime).AddSeconds(watchCD);
            if (DateTime.Compare(DateTime.Now, validDate) >= 0)
            {
				isReady = true;
            }
            else
            {
                // Shows the minutes and seconds parts as two digits each, e.g. 90 seconds left
                // gives 01:30.
                TimeSpan ts = validDate - DateTime.Now;
                string minuteStr = string.Format("{0:D2}", ts.Minutes);
                string secondStr = string.Format("{0:D2}", ts.Seconds);
                watchTimeText.text = minuteStr + ":" + secondStr;
            }
        }
		watchButton.GetComponent<Button>().interactable = isReady;
        watchTimeIcon.SetActive(!isReady);
        watchTimeText.gameObject.SetActive(!isReady);

		// The same steps for the chest, with its own key and cooldown.
		isReady = false;
        string chesttime = PlayerPrefs.GetString("FreeCoinChestTime");
        if (chesttime == string.Empty)
        {
            isReady = true;
        }
        else
        {
            DateTime validDate = DateTime.Parse(chesttime).AddSeconds(chestCD);
            if (DateTime.Compare(DateTime.Now, validDate) >= 0)
            {
                isReady = true;
            }
            else
            {
                TimeSpan ts = validDate - DateTime.Now;
                string minuteStr = string.Format("{0:D2}", ts.Minutes);
                string secondStr = string.Format("{0:D2}", ts.Seconds);
                chestTimeText.text = minuteStr + ":" + secondStr;
            }
        }
		chestButton.GetComponent<Button>().interactable = isReady;
        chestTimeIcon.SetActive(!isReady);
        chestTimeText.gameObject.SetActive(!isReady);
    }

	public void OnClose()
	{
		SaUIMgr.Current.PlayButtonSound();

        GameObject.Destroy(gameObject);
	}

	public void OnDoMission()
	{
		SaUIMgr.Current.PlayButtonSound();
        SaStaRecord.OnUIClick(SaStaKeyT.FreeCoinMission);
        
        // With no task offer ready, one is requested and the player sees an alert; the panel
        // closes in both cases.
        if (DDJni.HasTapjoyRewards())
        {
            DDJni.ShowTapjoyRewards();
        }
        else
        {
            DDJni.CacheTapjoyRewards();
            DDJni.ShowSystemAlert("Sorry", "no coin task now!", "OK");
        }

        GameObject.Destroy(gameObject);
    }

    public void OnWatchVideo()
    {
        SaUIMgr.Current.PlayButtonSound();
        SaStaRecord.OnUIClick(SaStaKeyT.FreeCoinVideo);
        // Background music on the canvas is stopped while the video plays and resumed in
        // videoDismiss, or at once when no video is ready.
        if (canvas != null && canvas.audio != null)
        {
            canvas.audio.Stop();
        }

        // Global.videoSender lets videoDismiss tell this panel's video apart from one started by
        // another listener.
        if (DDJni.IsVideoOnlyReady())
        {
            isVideo = true;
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

    /// <summary>
    /// Audio resumes for any dismissal this panel owns; the reward or relayout happens only while
    /// isVideo is still set.
    /// </summary>
    private void videoDismiss(string type)
    {
        if (Global.videoSender == this)
        {
            if (canvas != null && canvas.audio != null && !canvas.audio.isPlaying)
            {
                canvas.audio.Play();
            }
            if (isVideo)
            {
                // On success the reward is added to the PlayerCoin value and the video cooldown
                // starts; any other type re-runs LayoutButtons, which hides the watch button when
                // no video is ready.
                if (type == "1") //success
                {
                    int cion = PlayerPrefs.GetInt("PlayerCoin");
                    Global.SetCoin(cion + SaConst.videoCoin, SaConst.videoCoin);
                    SetWatchTime();
                }
                else //fail
                {
                    this.LayoutButtons();
                }
            }
        }
    }


    public void OnGetChest()
    {
        isVideo = false;
        SaUIMgr.Current.PlayButtonSound();
        // The chest cooldown is written as soon as the flop opens, not when its result reaches
        // OnGetChestFinished.
        SaUIMgr.Current.ShowFlop(FlopType.Coin, OnGetChestFinished);

        SetChestTime();
    }
	
	public void OnGetChestFinished(int resultNum)
	{
		// A result of zero or less adds no coins.
		if (resultNum > 0) {
			int cion = PlayerPrefs.GetInt("PlayerCoin");
			Global.SetCoin(cion+resultNum, resultNum);		
		}
	}

    private void SetWatchTime()
    {
        // The claim time is stored as DateTime.Now text and read back with DateTime.Parse in
        // RefreshButtons; refreshing here disables the button at once instead of waiting for
        // Update.
        string watchtime = DateTime.Now.ToString();
        PlayerPrefs.SetString("FreeCoinWatchTime", watchtime);
        RefreshButtons();
    }

    private void SetChestTime()
    {
        string chesttime = DateTime.Now.ToString();
        PlayerPrefs.SetString("FreeCoinChestTime", chesttime);
        RefreshButtons();
    }
}
