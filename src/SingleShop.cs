/*
 * Runs the shop dialog, which has a skin tab and a prop tab. Start hides the canvas heart, coin
 * and star buttons, which OnClose shows again. It then builds one button per entry of
 * Global.singleSkinCoins, placed in a three-column grid by each skin's saved SkinPos, and draws
 * the tab, shield count, skin panel and guide state. Buying a skin or shield deducts coins through
 * Global.SetCoin and records ownership in PlayerPrefs, then redraws the affected part. shopType
 * and isGuide are read in Start, so values assigned before then decide the opening tab and guide
 * mode.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SingleShop : SaDialog {
    const float leftX = -170f;
    const float topY = -80f;
    const float offsetX = 170f;
    const float offsetY = 200f;
    const int propPrice = 600;
    public Sprite[] skinSprites;
    public Sprite[] propSprites;
    public Sprite[] popBoxSprites;
    public Image popBoxImage;
	
    public GameObject buttonPrefab;
    public GameObject closeButton;
    public GameObject skinButton;
    public GameObject propButton;
    GameObject heartButton;
    GameObject coinButton;
    GameObject starButton;
    [HideInInspector]
    public SingleShopType shopType;
    public SaUIMgr.OnClosePopBox callback;
    [HideInInspector]
    public bool isGuide;
	
    protected void Start() {
        base.Start();
        //heart coin star hide
        heartButton = GameObject.Find("Canvas/heartButton");
        coinButton = GameObject.Find("Canvas/coinButton");
        starButton = GameObject.Find("Canvas/starButton");
        // The three buttons are toggled only if all of them are found; otherwise none is touched.
        if (heartButton != null && coinButton != null && starButton != null) {
            heartButton.SetActive(false);
            coinButton.SetActive(false);
            starButton.SetActive(false);
        }

        Transform parentTrans = transform.Find("popBox/skinPanel/content");
        for (int i = 0; i < Global.singleSkinCoins.Length; ++i) {
            GameObject button = Instantiate(buttonPrefab) as GameObject;
            button.name = "button" + i;
            // The grid slot comes from the skin's saved position, not its index. Skin 0 has no key
            // and reads 0, the top-left slot. SetParent with false keeps this localPosition
            // relative to the new parent.
            button.transform.localPosition = GetButtonPos(PlayerPrefs.GetInt("SkinPos" + i));
            button.transform.SetParent(parentTrans, false);
            // Button 0 keeps the prefab's own ball sprite.
            if (i > 0) {
                Image skinBallImage = button.transform.Find("ball").GetComponent<Image>();
                skinBallImage.sprite = Resources.Load("singleSkins/qiu" + i + "_1_1", typeof(Sprite)) as Sprite;
            }

            // This copy gives each listener its own index; capturing i would hand every button the
            // loop's final value.
            int no = i;
            button.GetComponent<Button>().onClick.AddListener(() => {
                OnButton(no);
            });
        }
        transform.Find("popBox/propPanel/content/propBg1/num").GetComponent<ArtText>().text = propPrice.ToString();
        RefreshType();
        RefreshProp();
        RefreshSkinPanel();
        RefreshGuide();
    }

    private void RefreshGuide(){
        // Guide mode survives only while GuideUnlockSkin is 0, so it ends for good once any skin
        // is bought.
        isGuide = isGuide && (PlayerPrefs.GetInt ("GuideUnlockSkin") == 0? true: false);
        skinButton.SetActive (isGuide || (PlayerPrefs.GetInt ("GuideUnlockSkin") == 0? false:true) );
        // While guiding, the close and prop buttons are disabled, so the dialog can't be closed or
        // switched to props until a skin is bought.
        closeButton.GetComponent<Button>().enabled = !isGuide;
        propButton.GetComponent<Button>().enabled = !isGuide;
        
        int newSkin = Global.GetNewSkinIndex();
        Transform parentTrans = transform.Find("popBox/skinPanel/content");
        parentTrans.Find("finger").gameObject.SetActive (isGuide);
        // The guide index is used as a grid position, the same way OnFinger compares it to SkinPos
        // values. The finger sits 50 units right of that slot and is moved last so it draws above
        // the buttons.
        parentTrans.Find("finger").localPosition = GetButtonPos(newSkin) + new Vector3(50f, 0f, 0f);
        parentTrans.Find("finger").SetAsLastSibling();
    }

    public void OnClose(){
        SaUIMgr.Current.PlayButtonSound();

        if(heartButton != null && coinButton != null && starButton != null){
            heartButton.SetActive(true);
            coinButton.SetActive(true);
            starButton.SetActive(true);
        }

        // The callback runs before the dialog is destroyed; Retry, for instance, passes one that
        // redraws its buttons.
        if (callback != null) {
            callback();
        }
		
        Destroy (this.gameObject);
    }

    public void OnBuyCoin() {
        SaUIMgr.Current.PlayButtonSound();

        SaUIMgr.Current.ShowBuyCoin(null, "ok");
    }

    public void OnFreeCoin() {
        SaUIMgr.Current.PlayButtonSound();

        SaUIMgr.Current.ShowFreeCoin();
    }

    public void OnSkin() {
        SaUIMgr.Current.PlayButtonSound();

        shopType = SingleShopType.Skin;
        RefreshType();
    }

    public void OnProp() {
        SaUIMgr.Current.PlayButtonSound();

        shopType = SingleShopType.Prop;
        RefreshType();
    }

    void RefreshType() {
        // In each sprite pair, index 0 is the look of the selected tab and index 1 the unselected
        // look.
        transform.Find("popBox/skin").GetComponent<Image>().sprite = skinSprites[shopType == SingleShopType.Skin ? 0 : 1];
        transform.Find("popBox/prop").GetComponent<Image>().sprite = propSprites[shopType == SingleShopType.Prop ? 0 : 1];
        popBoxImage.sprite = popBoxSprites[shopType == SingleShopType.Skin ? 0 : 1];

        transform.Find("popBox/skinPanel").gameObject.SetActive(shopType == SingleShopType.Skin);
        transform.Find("popBox/propPanel").gameObject.SetActive(shopType == SingleShopType.Prop);
    }

    void RefreshProp() {
        transform.Find("popBox/top/shieldBg/num").GetComponent<ArtText>().text = PlayerPrefs.GetInt("ShieldNum").ToString();
    }

    public void OnBuyShield() {
        SaUIMgr.Current.PlayButtonSound();

        int coinCount = PlayerPrefs.GetInt("PlayerCoin");
        // With 700 coins, a shield leaves 100 and adds one to ShieldNum; with 599, the
        // not-enough-coins dialog opens instead.
        if (coinCount >= propPrice) {
            Global.SetCoin(coinCount - propPrice, 0, true);
            int shieldCount = PlayerPrefs.GetInt("ShieldNum");
            PlayerPrefs.SetInt("ShieldNum", shieldCount + 1);
            RefreshProp();
        } else {
            SaUIMgr.Current.ShowNotEnoughCoin();
        }
    }

    public void OnWatch() {
    }

    protected void OnEnable() {
        base.OnEnable();

        // The dialog is registered for video messages only while enabled, matching the removal in
        // OnDisable.
        Platform.UnityMessenger.AddVideoLisener(this.gameObject);
    }

    protected void OnDisable() {
        base.OnDisable();

        Platform.UnityMessenger.RemoveVideoLisener(this.gameObject);
    }

    private void RefreshSkinPanel() {
        for (int i = 0; i < Global.singleSkinCoins.Length; ++i) {
            // Skin 0 counts as owned whether or not its key is set.
            bool isOpen = (PlayerPrefs.GetInt("SkinOpen" + i) == 1 || i == 0);
            Transform button = transform.Find("popBox/skinPanel/content/button" + i);
            GameObject skinBall = button.Find("ball").gameObject;
            GameObject skinLock = button.Find("lock").gameObject;
            GameObject selectBg = button.Find("selectBg").gameObject;
            GameObject selectGO = button.Find("selectBg/select").gameObject;
            GameObject buyBg = button.Find("buyBg").gameObject;
            ArtText coinNum = button.Find("buyBg/num").GetComponent<ArtText>();
            skinBall.SetActive(isOpen);
            skinLock.SetActive(!isOpen);
            selectBg.SetActive(isOpen);
            selectGO.SetActive(isOpen && PlayerPrefs.GetInt("CurSkin") == i);
            buyBg.SetActive(!isOpen);
            // The price is looked up by the skin's grid position, not its index; a skin placed at
            // position 5 shows singleSkinCoins[5].
            coinNum.text = Global.singleSkinCoins[PlayerPrefs.GetInt("SkinPos" + i)].ToString();
        }
    }

    private Vector3 GetButtonPos(int no) {
        // For example, position 4 is column 1, row 1: x = −170 + 170 = 0 and y = −80 − 200 = −280.
        // The three columns sit at −170, 0 and 170.
        float x = leftX + offsetX * (no % 3);
        float y = topY - offsetY * (no / 3);
        return new Vector3(x, y, 0);
    }

    /// <summary>
    /// This maps the guide's grid position back to the skin whose SkinPos matches and acts as if
    /// that button were tapped. Nothing happens if no skin matches.
    /// </summary>
    public void OnFinger() {
        int newSkinIdx = Global.GetNewSkinIndex();
        for (int i = 0; i < Global.singleSkinCoins.Length; ++i) {
            if (newSkinIdx == PlayerPrefs.GetInt("SkinPos" + i)) {
                OnButton(i);
                return;
            }
        }
    }

    private void OnButton(int buttonNO) {
        SaUIMgr.Current.PlayButtonSound();

        Utils.Log("OnButton: " + buttonNO);

        // An owned skin is simply selected at no cost; a locked one is bought at its position's
        // price and selected at once.
        bool isOpen = (PlayerPrefs.GetInt("SkinOpen" + buttonNO) == 1 || buttonNO == 0);
        if (isOpen) {
            PlayerPrefs.SetInt("CurSkin", buttonNO);
        } else {
            int coinCount = PlayerPrefs.GetInt("PlayerCoin");
            int needCoin = Global.singleSkinCoins[PlayerPrefs.GetInt("SkinPos" + buttonNO)];
            if (coinCount >= needCoin) {
                Global.SetCoin(coinCount - needCoin, 0, true);
                PlayerPrefs.SetInt("CurSkin", buttonNO);
                PlayerPrefs.SetInt("SkinOpen" + buttonNO, 1);

                // Any purchase ends the guide. RefreshGuide then hides the finger and re-enables
                // the close and prop buttons.
                PlayerPrefs.SetInt ("GuideUnlockSkin", 1);
                RefreshGuide();
            } else {
                SaUIMgr.Current.ShowNotEnoughCoin();
            }
        }
        // The panel is redrawn on every path, including when coins run short.
        RefreshSkinPanel();
    }
}
