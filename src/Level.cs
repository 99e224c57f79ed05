/*
 * Drives the level map screen: banner ads and the bottom button layout, the spirit animation, the
 * opening story and mission dialogs, and buttons that open other panels. Awake picks the banner
 * and places the buttons; Start hides the invite, login and share buttons, toggles the spirit mood
 * and decides which dialog to show. While enabled, it listens for in-app purchases, and a
 * successful one re-runs the banner layout on a later frame.
 */
using UnityEngine;
using System.Collections;
using static Platform;

public class Level : MonoBehaviour
{
    public GameObject mailAlert;
    public GameObject spiritSpine;
    public Transform bottomButton;
    public Transform mainButton;
    public Transform boxButton;

    private float bubbleTimer = 0;
    /// <summary>
    /// Mission number chosen in Start for the delayed activation dialog; 0 when every listed
    /// mission is already opened.
    /// </summary>
    private int activateNO = 0;
	
	private Transform fbLogin;
    private Transform fbShare;
    private Transform fbInvite;
    private Vector3 posFBLogin;
    private bool shouldShowBubble = true;

    /// <summary>
    /// The banner backdrop is sized to the ad height plus 5. When ads show, the main and box
    /// buttons sit above it at backdrop y + ad height + 75, e.g. y -600 and height 100 give -425;
    /// otherwise they sit at bottomButton's height.
    /// </summary>
    private void RefreshBanner()
    {
        GameObject adBG = transform.Find("banner").gameObject;
        adBG.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, DDJni.GetAdHeight()+5);
        bool isShowAd = !Platform.IsNoADs() && SaGameConfig.Current.GetIsMapBannerOn();
        adBG.SetActive(isShowAd);
        float padding = adBG.transform.localPosition.y+DDJni.GetAdHeight()+75;
        mainButton.localPosition = new Vector3(mainButton.localPosition.x, isShowAd ? padding : bottomButton.localPosition.y);
        boxButton.localPosition = new Vector3(boxButton.localPosition.x, isShowAd ? padding : bottomButton.localPosition.y);
    }

    private void Awake()
    {
        if (SaGameConfig.Current.GetIsMapBannerOn())
        {
            // Random.Range(0, 100) gives 0 to 99, so a spread-banner rate of 30 picks the spread
            // banner about 30 percent of the time; otherwise a normal banner with a token is
            // requested.
            if (SaGameConfig.Current.GetIsSpreadBannerOn() && Random.Range(0, 100) < SaGameConfig.Current.GetMapSpreadBannerPR())
            {
                SaStaRecord.ShowAD(true, false, string.Empty, SaStaBannerTracker.SpreadBanner);
            }
            else
            {
                string bannerToken = DGSta.GetToken(SaStaBannerTracker.Banner);
                SaStaRecord.ShowAD(true, false, bannerToken, SaStaBannerTracker.Banner);
            }
        }
        else
        {
            SaStaRecord.ShowAD(false, false, string.Empty, SaStaBannerTracker.Banner);
        }

        RefreshBanner();
    }

    void Start()
    {
        fbInvite = transform.Find("inviteButton");
        fbLogin = transform.Find("fbButton");
        fbShare = transform.Find("shareButton");
        // Saves the login button's scene position, which is written back below before the buttons
        // are laid out.
        posFBLogin = fbLogin.localPosition;
		
        fbInvite.gameObject.SetActive(false);
        fbLogin.gameObject.SetActive(false);
        fbShare.gameObject.SetActive(false);
		
		fbLogin.localPosition = posFBLogin;
		
        LayoutFbButtons();

        // The spirit mood alternates between 0 and 1 each time the map starts, choosing the normal
        // or happy loop.
        Global.spiritEmotionNO = (Global.spiritEmotionNO + 1) % 2;
        SkeletonAnimation ani = spiritSpine.GetComponent<SkeletonAnimation>();
        if (ani != null && ani.state != null)
        {
            ani.state.SetAnimation(0, Global.spiritEmotionNO == 0 ? "jl_normal" : "jl_happy", true);
        }

        // A new player meets story dialog 1 (to the tutorial) until the tutorial is finished, then
        // dialog 2 (the name) until a name is entered. After that, once a level is passed and every
        // opened mission is finished, the map opens the next mission that no finished mission's
        // dialogs open (SaUIMgr._ShowDialog chains the rest).
        bool missionsDone = true;
        for (int i = 1; i <= Global.missionContents.Length; i++)
        {
            // A mission holds back the next activation only when it is opened but not finished.
            missionsDone &= PlayerPrefs.GetInt("MissionOpen" + i) == 0 || PlayerPrefs.GetInt("MissionFinish" + i) == 1;
        }
        // Array.Find returns the first listed mission that is still unopened, e.g. with 1 and 3
        // opened it returns 4; if all are open it returns 0, and the delayed dialog then shows
        // nothing.
        activateNO = System.Array.Find(new int[] { 1, 3, 4, 9, 10, 12, 14, 15, 18, 20 }, no => PlayerPrefs.GetInt("MissionOpen" + no) == 0);
        if (PlayerPrefs.GetInt("Guided") == 0)
        {
            SaUIMgr.Current.ShowDialog(new int[] { 1 });
        }
        else if (PlayerPrefs.GetInt("EnterName") == 0)
        {
            SaUIMgr.Current.ShowDialog(new int[] { 2 });
        }
        else if (missionsDone && PlayerPrefs.GetInt("LatestLevel") > 0)
        {
            StartCoroutine(_ShowActivateMissionDialog(1f));
        }
    }

    /// <summary>
    /// Maps the chosen mission to its opening story dialogs, e.g. mission 10 gets dialogs 33 to 37,
    /// and passes ActivateMission together with activateNO to ShowDialog.
    /// </summary>
    private IEnumerator _ShowActivateMissionDialog(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        System.Collections.Generic.List<int> dialogList = new System.Collections.Generic.List<int>();
        if (activateNO == 1)
        {
            dialogList = new System.Collections.Generic.List<int>(){  4  };
        }
        else if (activateNO == 3)
        {
            dialogList = new System.Collections.Generic.List<int>(){  10  };
        }
        else if (activateNO == 4)
        {
            dialogList = new System.Collections.Generic.List<int>(){  13  };
        }
        else if (activateNO == 9)
        {
            dialogList = new System.Collections.Generic.List<int>(){  28  };
        }
        else if (activateNO == 10)
        {
            dialogList = new System.Collections.Generic.List<int>(){  33, 34, 35, 36, 37 };
        }
        else if (activateNO == 12)
        {
            dialogList = new System.Collections.Generic.List<int>(){  43  };
        }
        else if (activateNO == 14)
        {
            dialogList = new System.Collections.Generic.List<int>(){  49  };
        }
        else if (activateNO == 15)
        {
            dialogList = new System.Collections.Generic.List<int>(){  52  };
        }
        else if (activateNO == 18)
        {
            dialogList = new System.Collections.Generic.List<int>() { 61 };
        }
        else if (activateNO == 20)
        {
            dialogList = new System.Collections.Generic.List<int>() { 67 };
        }

        if (dialogList.Count > 0)
        {
            SaUIMgr.Current.ShowDialog(dialogList.ToArray(), SaUIMgr.Current.ActivateMission, activateNO);
        }
    }

    void Update()
    {
        bubbleTimer += Time.deltaTime;
        if (bubbleTimer >= 14)
        {
            bubbleTimer = 0;
        }
    }

    public void OnMission()
    {
        SaUIMgr.Current.PlayButtonSound();
        SaUIMgr.Current.ShowMission(true);
    }

    public void OnAddHearts()
    {
        SaUIMgr.Current.PlayButtonSound();
        SaUIMgr.Current.ShowGetLife();
    }
    public void OnAddCoin()
    {
        SaUIMgr.Current.PlayButtonSound();
        SaUIMgr.Current.ShowGetCoin();

    }

    public void OnMain()
    {
        SaUIMgr.Current.PlayButtonSound();
        SceneMgr.Instance.LoadScene("singleMain", 0.2f);
    }
    
    public void OnMap()
    {
        SaUIMgr.Current.PlayButtonSound();
    }
    
    public void OnBox()
    {
        SaUIMgr.Current.PlayButtonSound();
        SaUIMgr.Current.ShowShop(SingleShopType.Prop, null, false);
    }
	
    /// <summary>
    /// A successful share resets SaGameConfig.Current.passshares to 0; the buttons are laid out
    /// again in both cases.
    /// </summary>
    private void OnShare(bool success)
    {
        if (success)
        {
            SaGameConfig.Current.passshares = 0;
        }
        LayoutFbButtons();
    }
	
    /// <summary>
    /// A successful login resets SaGameConfig.Current.passlogins to 0, a failed one shows a retry
    /// message, and the buttons are laid out again in both cases.
    /// </summary>
    private void OnLoginResult(bool success)
    {
        if (success)
        {
            SaGameConfig.Current.passlogins = 0;
        }
        else
        {
            SaUIMgr.Current.ShowCommonPanel("Login failed, please try it again.");
        }
		LayoutFbButtons();
    }
	
	private void LayoutFbButtons()
	{

	}
	
	public void OnSpirit()
	{
		ShowBubble();
	}

    private void ShowBubble(GameResult result = GameResult.None)
    {
        if (shouldShowBubble)
        {
            SaUIMgr.Current.ShowBubbleDialog(result);
        }
    }

    private void OnEnable()
    {
        UnityMessenger.eventIabPurchaseFinished += OnIabPurchaseFinished;

        // Where the app config allows it, the stickee is shown with a chance of GetMapStickeePR
        // percent each time the map is enabled, and hidden otherwise; OnDisable hides it again.
        if (SaAppConfig.GetIsStickee())
        {
            if (Random.Range(0, 100) < SaGameConfig.Current.GetMapStickeePR())
            {
                DDJni.ShowStickee(FendetecGameShowStickeePosition.MiddleLeft, string.Empty);
            }
            else
            {
                DDJni.HideStickee();
            }
        }
    }

    private void OnDisable()
    {
        UnityMessenger.eventIabPurchaseFinished -= OnIabPurchaseFinished;
        DDJni.HideStickee();
    }

    private void OnIabPurchaseFinished(string sku, string error)
    {
        // A null error means the purchase succeeded; the banner layout is then redone so that the
        // ad state is checked again.
        if (error == null)
        {
            StartCoroutine(_RefreshBanner());
        }
    }

    private IEnumerator _RefreshBanner()
    {
        // Waiting zero seconds defers RefreshBanner to a later frame instead of running it inside
        // the purchase event.
        yield return new WaitForSeconds(0);
        RefreshBanner();
    }
}
