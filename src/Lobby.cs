/*
 * Runs the lobby screen. On start it schedules a banner ad, restores the saved player name and
 * sound icon, decides whether to show the daily award, counts lobby visits to light the rate
 * arrow, and lays out the bottom button row by platform and purchase state. Button handlers read
 * and write PlayerPrefs keys that other screens also use (PlayerName, NoSound, Guided,
 * ClickedRate, ClickedShop), then hand off to UIMgr, SceneMgr or DDJni. Starting a game goes
 * through CanPlay, which rejects a blank name. When a start interstitial is shown, the scene
 * change waits for the messenger's close event, subscribed in OnEnable and removed in OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Lobby : MonoBehaviour
{
    /// <summary>
    /// Shown on the sound button while NoSound is nonzero; soundSp1 is shown while NoSound is 0.
    /// </summary>
    public Sprite soundSp0;
    public Sprite soundSp1;

    private InputField nameField;
    private Image soundImage;
    private ScaleAction shopAction;
    private ScaleAction rateAction;
    private GameObject shopArrow;
    private GameObject rateArrow;

    private IEnumerator DelayShowBanner(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        SaStaRecord.ShowAD(true, false, "", SaStaBannerTracker.Banner);
    }

    void Start()
    {
        StartCoroutine(DelayShowBanner(0.1f));
        nameField = transform.Find("nameField").GetComponent<InputField>();
        nameField.text = PlayerPrefs.GetString("PlayerName", "player");
        soundImage = transform.Find("soundButton").GetComponent<Image>();
        SetSoundImage();
        if (Global.shouldShowDailyAward)
        {
            bool show = false;
            int day = 1;
            string dateStr = PlayerPrefs.GetString("DailyDate");
            // An empty DailyDate, which is also the default when the key was never stored, shows
            // the award at day 1.
            if (dateStr == string.Empty)
            {
                show = true;
            }
            else
            {
                // Compares today with the day after the stored date. A result of 0 means the last
                // award was yesterday, so the streak continues. Above 0 means a day or more was
                // skipped, so day stays 1. Below 0 means it is still the stored day, so nothing is
                // shown. DateTime.Parse throws if the stored text is not a date. Example: DailyNO
                // 7 claimed yesterday gives 7 % 7 + 1 = 1, restarting the cycle.
                int compare = System.DateTime.Compare(System.DateTime.Now.Date, System.DateTime.Parse(dateStr).AddDays(1));
                show = compare >= 0;
                if (compare == 0)
                {
                    // 7天后再重新计数
                    day = PlayerPrefs.GetInt("DailyNO") % 7 + 1;
                }
            }
            if (show)
            {
                UIMgr.Instance.ShowDaily(day);
            }
        }
        // Reset to true after the check, so a caller that clears the flag suppresses the award for
        // only one lobby entry.
        Global.shouldShowDailyAward = true;

        shopAction = transform.Find("shopButton").GetComponent<ScaleAction>();
        shopArrow = transform.Find("shopArrow").gameObject;
        DoShopAnimation();

        rateAction = transform.Find("rateButton").GetComponent<ScaleAction>();
        rateArrow = transform.Find("rateArrow").gameObject;
        // OpenLobby counts lobby entries. On the tenth entry it wraps to 0, then either shows the
        // rate arrow (rate never clicked) or sets rateAction.times to -1. Example: stored 9
        // becomes 10, which is at least 10, so 0 is saved.
        int openLobbyTimes = PlayerPrefs.GetInt("OpenLobby") + 1;
        if (openLobbyTimes >= 10)
        {
            openLobbyTimes = 0;
            if (0 == PlayerPrefs.GetInt("ClickedRate"))
            {
                rateArrow.SetActive(true);
            }
            else
            {
                rateAction.times = -1;
            }
        }
        PlayerPrefs.SetInt("OpenLobby", openLobbyTimes);

        GameObject singleButton = transform.Find("singleButton").gameObject;
        // Application.levelCount is the number of scenes in the build, so this button appears only
        // when there are more than 6.
        singleButton.SetActive(Application.levelCount > 6);

        RefreshButtons();

        if (Application.platform != RuntimePlatform.IPhonePlayer)
        {
            Transform trans = transform.Find("restore");
            trans.gameObject.SetActive(false);
        }
    }

    public void DoShopAnimation()
    {
    }

    /// <summary>
    /// Places the buttons in a row centred on x = 0, spaced 110 apart. There are five slots (-220
    /// to 220) when the noAD or set button is visible and four slots (-165 to 165) otherwise. noAD
    /// takes precedence, although it needs iPhone and set needs Android. Each arrow is then moved
    /// to its button's new x. The method runs again after a successful purchase, so the row
    /// re-centres when the noAD button hides.
    /// </summary>
    private void RefreshButtons()
    {
        Transform soundButton = transform.Find("soundButton");
        Transform shopButton = transform.Find("shopButton");
        Transform rankButton = transform.Find("rankButton");
        Transform noADButton = transform.Find("noADButton");
        Transform rateButton = transform.Find("rateButton");
        Transform setButton = transform.Find("setButton");
        noADButton.gameObject.SetActive(Application.platform == RuntimePlatform.IPhonePlayer && !DDJni.IsIAPNoAD());
        setButton.gameObject.SetActive(Application.platform == RuntimePlatform.Android && AppConfig.Instance.ShouldShowBattery());
        if (noADButton.gameObject.activeSelf)
        {
            soundButton.localPosition = new Vector3(-220, soundButton.localPosition.y, 0);
            shopButton.localPosition = new Vector3(-110, shopButton.localPosition.y, 0);
            rankButton.localPosition = new Vector3(0, rankButton.localPosition.y, 0);
            noADButton.localPosition = new Vector3(110, noADButton.localPosition.y, 0);
            rateButton.localPosition = new Vector3(220, rateButton.localPosition.y, 0);
        }
        else if (setButton.gameObject.activeSelf)
        {
            soundButton.localPosition = new Vector3(-220, soundButton.localPosition.y, 0);
            shopButton.localPosition = new Vector3(-110, shopButton.localPosition.y, 0);
            rankButton.localPosition = new Vector3(0, rankButton.localPosition.y, 0);
            rateButton.localPosition = new Vector3(110, rateButton.localPosition.y, 0);
            setButton.localPosition = new Vector3(220, setButton.localPosition.y, 0);
        }
        else
        {
            soundButton.localPosition = new Vector3(-165, soundButton.localPosition.y, 0);
            shopButton.localPosition = new Vector3(-55, shopButton.localPosition.y, 0);
            rankButton.localPosition = new Vector3(55, rankButton.localPosition.y, 0);
            rateButton.localPosition = new Vector3(165, rateButton.localPosition.y, 0);
        }
        shopArrow.transform.localPosition = new Vector3(shopButton.localPosition.x, shopArrow.transform.localPosition.y, 0);
        rateArrow.transform.localPosition = new Vector3(rateButton.localPosition.x, rateArrow.transform.localPosition.y, 0);
    }

    public void OnGuide()
    {
        UIMgr.Instance.PlayButtonSound();
        Global.LoadGuide();
    }

    /// <summary>
    /// The button sound plays even when the start is refused. A name that is empty or only
    /// whitespace blocks the start. Otherwise the untrimmed text is stored in both PlayerPrefs and
    /// the shared game data.
    /// </summary>
    private bool CanPlay()
    {
        UIMgr.Instance.PlayButtonSound();
        string name = nameField.text;
        if (name.Trim() == string.Empty)
        {
            return false;
        }
        PlayerPrefs.SetString("PlayerName", name);
        GameDataSingleton.Data.name = name;
        return true;
    }

    public void OnGame()
    {
        if (!CanPlay())
        {
            return;
        }
        // A Guided value of 0, also the default when the key is unset, sends the player to the
        // guide instead of the "diff" scene.
        if (PlayerPrefs.GetInt("Guided") == 0)
        {
            Global.LoadGuide();
        }
        else
        {
            if (AppConfig.Instance.ShouldShowStartFull())
            {
                // When the interstitial is shown, the scene load is deferred to
                // startInterstitialDidClose.
                DDJni.ShowStartInterstitial("");
            }
            else
            {
                SceneMgr.Instance.LoadScene("diff", 0.2f);
            }
        }
    }

    void OnEnable()
    {
        Platform.UnityMessenger.eventStartInterstitialDidClose += new OnUnityMessenger(startInterstitialDidClose);
    }

    void OnDisable()
    {
        // Removing with a fresh delegate works because C# delegate removal matches on target and
        // method.
        Platform.UnityMessenger.eventStartInterstitialDidClose -= new OnUnityMessenger(startInterstitialDidClose);
    }

    public void startInterstitialDidClose(string unused)
    {
        SceneMgr.Instance.LoadScene("diff", 0.2f);
    }

    public void OnSingle()
    {
        if (!CanPlay())
        {
            return;
        }
        Global.LoadSingleLevel(0.2f);
    }

    public void OnSound()
    {
        int noSound = PlayerPrefs.GetInt("NoSound");
        // Toggles between 0 and 1; SetSoundImage then reads the stored value back.
        noSound = (noSound + 1) % 2;
        PlayerPrefs.SetInt("NoSound", noSound);
        SetSoundImage();
        UIMgr.Instance.PlayButtonSound();
    }

    private void SetSoundImage()
    {
        int noSound = PlayerPrefs.GetInt("NoSound");
        soundImage.sprite = noSound == 0 ? soundSp1 : soundSp0;
    }

    public void OnShop()
    {
        UIMgr.Instance.PlayButtonSound();
        UIMgr.Instance.ShowShop(ShopType.Skin);
        // Clears the shop animation count and hides the arrow; ClickedShop records that the shop
        // was opened.
        shopAction.times = 0;
        shopArrow.SetActive(false);
        PlayerPrefs.SetInt("ClickedShop", 1);
    }

    public void OnRank()
    {
        UIMgr.Instance.PlayButtonSound();
        UIMgr.Instance.ShowRank();
    }

    public void OnNoAD()
    {
        UIMgr.Instance.PlayButtonSound();
        // Registers the lobby as the purchase listener for the product callbacks below; both
        // callbacks clear the listener again.
        Platform.UnityMessenger.iapLisener = gameObject;
        DDJni.Startpurchase("colorballs.noad");
    }

    public void OnRestore()
    {
        UIMgr.Instance.PlayButtonSound();
        Platform.UnityMessenger.iapLisener = gameObject;
        DDJni.Restore();
    }

    /// <summary>
    /// Re-runs RefreshButtons so the noAD button's visibility and the row spacing follow the new
    /// purchase state.
    /// </summary>
    public void productPurchaseSucceeded(string pid)
    {
        Platform.UnityMessenger.iapLisener = null;
        RefreshButtons();
    }

    public void productPurchaseFailed(string pid)
    {
        Platform.UnityMessenger.iapLisener = null;
    }

    public void OnRate()
    {
        UIMgr.Instance.PlayButtonSound();
        DDJni.GotoRateApp();
        rateAction.times = 0;
        rateArrow.SetActive(false);
        // Once ClickedRate is 1, the tenth-visit check in Start no longer shows the rate arrow.
        PlayerPrefs.SetInt("ClickedRate", 1);
    }

    public void OnSet()
    {
        UIMgr.Instance.PlayButtonSound();
        DDJni.ShowChargingBoostAlert();
    }
}
