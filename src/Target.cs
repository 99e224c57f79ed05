/*
 * Pre-level dialog where the player picks a shield, opens the skin shop or a gift box, and then
 * plays or retries. Start clears the per-attempt choices in Global, places the shield, skin and
 * play buttons by isLong and by whether the skin slot is unlocked, and caches the shield button's
 * parts before the first RefreshTarget, which writes to them. RefreshTarget is hooked to SaUIMgr's
 * refreshUI while the dialog is enabled and is also called after shield, gift and shop actions. A
 * chosen shield lives only in Global.shieldNum until OnPlay takes it from the count stored in
 * PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine;
using Spine.Unity;

public class Target : SaNativeDlg
{
	public GameObject playButton;
	public GameObject retryButton;
	public GameObject box;
	public GameObject gift;
	
	public Button giftButton;
	public GameObject shieldBg;
	public Button shieldButton;
	public GameObject skinBg;
	public Sprite defaultSkin;
	public Sprite emptySp;
	public Sprite addSp;

	[HideInInspector] public bool closeGotoMap;
	[HideInInspector] public bool isRetry;
	[HideInInspector] public bool isLong;

	private Image shieldButtonImage;
    private GameObject shieldButtonSelect;
    private ArtText shieldButtonNum;

	protected void OnEnable()
    {
        base.OnEnable();

        // The handler is only added when a UI manager exists, and OnDisable removes the same
        // handler.
        if (SaUIMgr.Current != null)
        {
            SaUIMgr.Current.refreshUI += RefreshTarget;
        }
    }

    protected void OnDisable()
    {
        base.OnDisable();

        if (SaUIMgr.Current != null)
        {
            SaUIMgr.Current.refreshUI -= RefreshTarget;
        }
    }

	protected void Start()
	{
		base.Start();

		// Clears shield and added-time choices from any earlier dialog so each attempt starts with
		// nothing chosen.
		Global.shieldNum = 0;
		Global.addTimeNum = 0;

		// Play and retry share one spot; only one of them shows.
		playButton.SetActive(!isRetry);
		retryButton.SetActive(isRetry);

		if (SaGameConfig.Current.HasGiftBox(Global.levelNO))
		{

		}
		else
		{
			// Without a gift box for this level the gift button is hidden and the other buttons
			// are moved into its space.
			giftButton.gameObject.SetActive(false);

			// The skin slot shows only once "GuideUnlockSkin" is nonzero.
			skinBg.SetActive(PlayerPrefs.GetInt("GuideUnlockSkin") != 0);
			// The isLong layout puts the rows at y 200 and -40 instead of 100 and -160; with the
			// skin slot, shield and skin sit at x -100 and 100, otherwise the shield is centred.
			if (isLong)
			{
				if (skinBg.activeSelf)
				{
					shieldBg.transform.localPosition = new Vector3(-100, 200, 0);
					skinBg.transform.localPosition = new Vector3(100, 200, 0);
				}
				else
				{
					shieldBg.transform.localPosition = new Vector3(0, 200, 0);
				}
				playButton.transform.localPosition = new Vector3(0, -40, 0);
				retryButton.transform.localPosition = new Vector3(0, -40, 0);
			}
			else
			{
				if (skinBg.activeSelf)
				{
					shieldBg.transform.localPosition = new Vector3(-100, 100, 0);
					skinBg.transform.localPosition = new Vector3(100, 100, 0);
				}
				else
				{
					shieldBg.transform.localPosition = new Vector3(0, 100, 0);
				}
				playButton.transform.localPosition = new Vector3(0, -160, 0);
				retryButton.transform.localPosition = new Vector3(0, -160, 0);
			}
		}

		// These lookups need children named "select" and "num", and must run before RefreshTarget
		// below.
		shieldButtonImage = shieldButton.GetComponent<Image>();
        shieldButtonSelect = shieldButton.transform.Find("select").gameObject;
        shieldButtonNum = shieldButton.transform.Find("num").GetComponent<ArtText>();

		RefreshTarget(RefreshUIType.Coins);
		if (HasNativeAd(true))
        {
            // The native ad is shown only if the "popBox/nativead" child exists.
            Transform native = this.transform.Find("popBox/nativead");
            if (native != null)
            {
                string token = DGSta.GetToken(SaStaRecord.ad_native_level_start, Global.levelNO);
                ShowNativeAd(native, token, SaNativeAdType.Win);
            }
        }
	}

	public void OnGift()
	{
		SaUIMgr.Current.PlayButtonSound();
		// Turned off first so the box can be opened only once.
		giftButton.interactable = false;

		int[] pr = SaGameConfig.Current.GetGiftBoxPR();
		// Picks an index from the weights in pr: 0 to 4 are lives, 5 to 9 are gold, 10 is a
		// shield.
		int index = Utils.RandomIndex(pr);

		int[] coinNum = {50, 100, 150, 200, 350};
		string[] typeArr = {"gift_life_1", "gift_life_2", "gift_life_3", "gift_life_4", "gift_life_5", "gift_gold_50", "gift_gold_100", "gift_gold_150", "gift_gold_200", "gift_gold_350", "gift_dun"};
		SkeletonAnimation sa = gift.GetComponent<SkeletonAnimation>();
		string giftBoxResult = typeArr[index];
		sa.initialSkinName = giftBoxResult;
		box.SetActive(false);
		gift.SetActive(true);
		SaUIMgr.Current.ShowTargetBox(giftBoxResult);

		if (index >= 0 && index <= 4)
		{
			int hearts = PlayerPrefs.GetInt("Hearts");
			// Index n gives n + 1 hearts, so index 2 grants 3 hearts and shows skin "gift_life_3".
			Global.SetHearts(hearts + index + 1, false, false);
		}
		else if (index >= 5 && index <= 9)
		{
			int playerCoin = PlayerPrefs.GetInt("PlayerCoin");
			// Index 7 maps to coinNum[2], adding 150 coins.
			int addCoinNum = coinNum[index - 5];
			Global.SetCoin(playerCoin + addCoinNum, addCoinNum, false);
		}
		else if (index == 10)
		{
			int shieldNum = PlayerPrefs.GetInt("ShieldNum");
			// The shield goes straight into the stored count; the refresh then shows the new
			// number.
			PlayerPrefs.SetInt("ShieldNum", shieldNum + 1);
			RefreshTarget(RefreshUIType.Coins);
		}
	}

	public void OnClose()
	{
		SaUIMgr.Current.PlayButtonSound();
		
		if (closeGotoMap)
		{
			Global.LoadSingleLevel(0.2f);
		}
		else
		{
			Destroy(this.gameObject);
		}
	}

	public void OnPlay()
	{
		SaUIMgr.Current.PlayButtonSound();

		int shieldNum = PlayerPrefs.GetInt("ShieldNum");
		// The chosen shield leaves the stored count only here; 3 stored with 1 chosen leaves 2.
		PlayerPrefs.SetInt("ShieldNum", shieldNum - Global.shieldNum);
		
		if (Global.loadRecordY)
		{
			int playerCoin = PlayerPrefs.GetInt("PlayerCoin");
			// Takes 50 coins when Global.loadRecordY is set.
			Global.SetCoin(playerCoin - 50, 0, true);
		}

		Global.LoadSingleGame(0.2f);
	}

	public void OnShield()
    {
		SaUIMgr.Current.PlayButtonSound();

        // Toggles the choice: a chosen shield is cleared, otherwise one is chosen if any are
        // stored, and with none stored the prop shop opens and refreshes this dialog when it
        // closes.
        if (Global.shieldNum > 0)
        {
            Global.shieldNum = 0;
        }
        else
        {
            if (PlayerPrefs.GetInt("ShieldNum") > 0)
            {
                Global.shieldNum = 1;
            }
            else
            {
				Global.shieldNum = 0;
                SaUIMgr.Current.ShowShop(SingleShopType.Prop, OnCloseShopCallback);
            }
        }

        RefreshTarget(RefreshUIType.Coins);
    }

	public void OnSkin()
	{
		SaUIMgr.Current.PlayButtonSound();

		SaUIMgr.Current.ShowShop(SingleShopType.Skin, OnCloseShopCallback);
	}

    private void OnCloseShopCallback()
    {
        RefreshTarget(RefreshUIType.Coins);
    }

    /// <summary>
    /// uiType and animNum are not read. The shield button shows one of three states: chosen (select
    /// mark, no count), in stock (count shown), or none (the add sprite).
    /// </summary>
    private void RefreshTarget(RefreshUIType uiType, int animNum = 0)
    {
        int shieldNum = PlayerPrefs.GetInt("ShieldNum");
        if (Global.shieldNum > 0)
        {
            shieldButtonImage.sprite = emptySp;
            shieldButtonSelect.SetActive(true);
			shieldButtonNum.gameObject.SetActive(false);
        }
        else
        {
            if (shieldNum > 0)
            {
                shieldButtonImage.sprite = emptySp;
                shieldButtonSelect.SetActive(false);
				shieldButtonNum.gameObject.SetActive(true);
				shieldButtonNum.text = shieldNum.ToString();
            }
            else
            {
                shieldButtonImage.sprite = addSp;
                shieldButtonSelect.SetActive(false);
                shieldButtonNum.gameObject.SetActive(false);
            }
        }

		int curSkin = PlayerPrefs.GetInt("CurSkin");
		Image skinIcon = skinBg.transform.Find("icon").GetComponent<Image>();
		if (curSkin > 0)
		{
			// Loads the current skin's sprite from Resources by its number; a CurSkin of 0 or less
			// uses defaultSkin.
			skinIcon.sprite = Resources.Load("singleSkins/qiu" + curSkin + "_1_1", typeof(Sprite)) as Sprite;
		}
		else
		{
			skinIcon.sprite = defaultSkin;
		}
    }
}
