/*
 * Runs the game-over retry dialog. On start it may show a native ad, clears the per-attempt shield
 * and time counters, caches the shield button's parts and draws the buttons. The shield button
 * toggles Global.shieldNum between 0 and 1 as a selection for the next attempt, or opens the prop
 * shop when none are owned. The stored shield count is reduced by that selection only when OnRetry
 * reloads the game. Button handlers and the shop-close callback all redraw through RefreshTarget,
 * which rereads PlayerPrefs each time.
 */
using UnityEngine;
using UnityEngine.UI;

public class Retry : SaNativeDlg {
    public Button shieldButton;
    public Sprite emptySp;
    public Sprite addSp;
    public GameObject skinBg;
    public Sprite defaultSkin;
    Image shieldButtonImage;
    GameObject shieldButtonSelect;
    ArtText shieldButtonNum;
	
	protected void Start () {
        base.Start();

        SaGameConfig.Current.OnGameoverAD(Global.levelNO, false);
        // The native ad is skipped only when inter-only mode is on and an interstitial is also on
        // for this level; otherwise it needs the game-over native setting and a loaded ad.
        if (!(SaGameConfig.Current.GetIsInterOnlyOn() && SaGameConfig.Current.IsInterstitialOn(Global.levelNO))) {
            if (SaGameConfig.Current.GetIsGameoverNativeAdOn() && SaNativeDlg.HasNativeAd(true)) {
                var group = transform.Find("popBox/nativead");
                if (group != null) {
                    var token = DGSta.GetToken(SaStaRecord.ad_native_fall, Global.levelNO);
                    ShowNativeAd(group, token, SaNativeAdType.Fall);
                }
            }
        }

        // Both counters start at zero, so a selection made before this dialog opened does not
        // carry into the next attempt.
        Global.shieldNum = 0;
        Global.addTimeNum = 0;

        // These three parts must be cached before RefreshTarget runs, because it writes to each of
        // them.
        shieldButtonImage = shieldButton.GetComponent<Image>();
        shieldButtonSelect = shieldButton.transform.Find("select").gameObject;
        shieldButtonNum = shieldButton.transform.Find("num").GetComponent<ArtText>();
        RefreshTarget(RefreshUIType.Coins);
    }
	
    public void OnRetry() {
        SaUIMgr.Current.PlayButtonSound();

        int shieldCount = PlayerPrefs.GetInt("ShieldNum");
        // The shield is paid for only here, on retry. For example, 3 stored shields with one
        // selected leaves 2. If nothing is selected, nothing is subtracted.
        PlayerPrefs.SetInt("ShieldNum", shieldCount - Global.shieldNum);
        Global.LoadSingleGame(0.2f);
    }

    public void OnClose() {
        SaUIMgr.Current.PlayButtonSound();

        Global.LoadSingleLevel(0.2f);
    }

    public void OnShield() {
        SaUIMgr.Current.PlayButtonSound();

        // A second tap deselects. With no shields owned, the shop opens and shieldNum stays 0; the
        // shop's close callback redraws so a purchase made there shows up.
        if (Global.shieldNum > 0) {
            Global.shieldNum = 0;
        } else {
            int shieldCount = PlayerPrefs.GetInt("ShieldNum");
            if (shieldCount > 0) {
                Global.shieldNum = 1;
            } else {
                SaUIMgr.Current.ShowShop(SingleShopType.Prop, OnCloseShopCallback);
            }
        }
        RefreshTarget(RefreshUIType.Coins);
    }

    public void OnSkin() {
        SaUIMgr.Current.PlayButtonSound();

        SaUIMgr.Current.ShowShop(SingleShopType.Skin, OnCloseShopCallback);
    }

    private void OnCloseShopCallback() {
        RefreshTarget(RefreshUIType.Coins);
    }

    /// <summary>
    /// Both arguments are ignored; every call redraws the shield button and the skin icon.
    /// </summary>
    void RefreshTarget(RefreshUIType uiType, int animNum = 0){
        // The skin background appears only once GuideUnlockSkin is nonzero.
        skinBg.SetActive (PlayerPrefs.GetInt ("GuideUnlockSkin") == 0? false: true);
		
        int shieldCount = PlayerPrefs.GetInt("ShieldNum");
        // The button has three states. If a shield is selected, the select mark shows and the
        // count is hidden. If shields are owned but none is selected, the count shows. If none are
        // owned, the add sprite shows.
        if (Global.shieldNum > 0) {
            shieldButtonImage.sprite = emptySp;
            shieldButtonSelect.SetActive(true);
            shieldButtonNum.gameObject.SetActive(false);
        } else {
            if (shieldCount > 0) {
                shieldButtonImage.sprite = emptySp;
                shieldButtonSelect.SetActive(false);
                shieldButtonNum.gameObject.SetActive(true);
                shieldButtonNum.text = shieldCount.ToString();
            } else {
                shieldButtonImage.sprite = addSp;
                shieldButtonSelect.SetActive(false);
                shieldButtonNum.gameObject.SetActive(false);
            }
        }
		
        //skin
        int curSkinNO = PlayerPrefs.GetInt("CurSkin");
        Image skinBallImage = skinBg.transform.Find("icon").GetComponent<Image>();
        // Skin numbers above 0 load their sprite from Resources by number; for example, skin 3
        // loads "singleSkins/qiu3_1_1". Skin 0 uses defaultSkin.
        if (curSkinNO > 0) {
            skinBallImage.sprite = Resources.Load("singleSkins/qiu" + curSkinNO + "_1_1", typeof(Sprite)) as Sprite;
        } else {
            skinBallImage.sprite = defaultSkin;
        }
    }
}
