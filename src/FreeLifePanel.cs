/*
 * Runs a free-heart popup with a rewarded video and a timed chest, following the same cycle as the
 * coin panel: Start loads the heart cooldowns, refreshes and lays out the buttons, and Update
 * refreshes them once a second. Claim times live in PlayerPrefs under FreeLifeWatchTime and
 * FreeLifeChestTime, apart from the coin keys, so the two panels' cooldowns run independently. A
 * successful video or chest adds hearts to the Hearts value through Global.SetHearts.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using static Platform;
using LitJson;

public class FreeLifePanel : SaNativeDlg
{
	public GameObject middlePos;
	
	public GameObject watchButton;
	public GameObject watchTimeIcon;
	public ArtText watchTimeText;
	public GameObject chestButton;
	public GameObject chestTimeIcon;
	public ArtText chestTimeText;
	
    private GameObject canvas;
    /// <summary>
    /// Set only while this panel's own video is showing, so videoDismiss grants hearts only then.
    /// </summary>
    private bool isVideo;
    
    private int watchCD = 0;
    private int chestCD = 0;
    private float timer = 0;

	protected void OnEnable()
	{
		base.OnEnable();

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
        // Cooldowns are loaded before the first RefreshButtons, which adds them to the stored
        // claim times.
        watchCD = SaGameConfig.Current.GetHeartVideoCD();
        chestCD = SaGameConfig.Current.GetHeartGiftCD();
        
        RefreshButtons();
		LayoutButtons(true);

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
	/// A hidden watch button moves the chest button to middlePos, and a hidden chest button moves
	/// the watch button there; with both shown, they keep their scene positions.
	/// </summary>
	private void LayoutButtons(bool isStart = false)
	{
        watchButton.SetActive(DDJni.IsVideoOnlyReady() && SaGameConfig.Current.GetIsHeartVideoOn());
        chestButton.SetActive(SaGameConfig.Current.GetIsHeartGiftOn());
		
		if (watchButton.activeSelf) {
			if (isStart) SaStaRecord.OnUIShow(SaStaKeyT.FreeLifeVideo);
		} else {
			chestButton.transform.localPosition = middlePos.transform.localPosition;
		}
		if (!chestButton.activeSelf) {
			watchButton.transform.localPosition = middlePos.transform.localPosition;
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
    /// Each button is ready when it has no stored claim time or when now has reached that time plus
    /// its cooldown; otherwise it is disabled and shows a clock and the remaining mm:ss.
    /// </summary>
    private void RefreshButtons()
    {
		bool isReady = false;
        string watchtime = PlayerPrefs.GetString("FreeLifeWatchTime");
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
                // E.g. 125 seconds left gives minutes 2 and seconds 5, shown as 02:05.
                TimeSpan ts = validDate - DateTime.Now;
                string minuteStr = string.Format("{0:D2}", ts.Minutes);
                string secondStr = string.Format("{0:D2}", ts.Seconds);
                watchTimeText.text = minuteStr + ":" + secondStr;
            }
        }
		watchButton.GetComponent<Button>().interactable = isReady;
        watchTimeIcon.SetActive(!isReady);
        watchTimeText.gameObject.SetActive(!isReady);

		isReady = false;
        string chesttime = PlayerPrefs.GetString("FreeLifeChestTime");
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
	}
	
    public void OnWatchVideo()
    {
        SaUIMgr.Current.PlayButtonSound();
        SaStaRecord.OnUIClick(SaStaKeyT.FreeLifeVideo);
        if (canvas != null && canvas.audio != null)
        {
            canvas.audio.Stop();
        }
		
		// Global.videoSender marks this panel as the owner of the video, so videoDismiss can
		// ignore videos started elsewhere.
		if(DDJni.IsVideoOnlyReady()) {
            isVideo = true;
            Global.videoSender = this;
            DDJni.ShowVideoOnly(string.Empty);
		} else {
            isVideo = false;
            // With no video ready, the canvas audio stopped above is restarted at once.
            SaUIMgr.Current.AudioPlay(canvas);
            SaUIMgr.Current.ShowCommonPanel("Sorry, video is not available");
        }
    }
	
    private void videoDismiss(string type)
    {
        // Audio resumes for any dismissal of this panel's video; hearts are added and the cooldown
        // started only when type is "1", and any other type lays the buttons out again, hiding the
        // watch button if no video is ready.
        if (Global.videoSender == this)
        {
            if (canvas != null && canvas.audio != null && !canvas.audio.isPlaying)
            {
                canvas.audio.Play();
            }
            if (isVideo)
            {
                if (type == "1") //success
                {
                    int heart = PlayerPrefs.GetInt("Hearts");
                    Global.SetHearts(heart + SaConst.videoHearts);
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
        // The chest cooldown starts as soon as the flop opens, whatever result later reaches
        // OnGetChestFinished.
        SaUIMgr.Current.ShowFlop(FlopType.Heart, OnGetChestFinished);

        SetChestTime();
    }
	
	public void OnGetChestFinished(int resultNum)
	{
		// A result of zero or less grants nothing.
		if (resultNum > 0) {
			int heart = PlayerPrefs.GetInt("Hearts");
			Global.SetHearts(heart+resultNum);		
		}
	}

    private void SetWatchTime()
    {
        // Stored as DateTime.Now text and parsed back in RefreshButtons; the immediate refresh
        // disables the button without waiting for Update.
        string watchtime = DateTime.Now.ToString();
        PlayerPrefs.SetString("FreeLifeWatchTime", watchtime);
        RefreshButtons();
    }

    private void SetChestTime()
    {
        string chesttime = DateTime.Now.ToString();
        PlayerPrefs.SetString("FreeLifeChestTime", chesttime);
        RefreshButtons();
    }
}
