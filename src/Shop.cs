/*
 * Runs the shop panel with a skin tab and a prop tab. Player state lives in PlayerPrefs:
 * PlayerCoin, ShieldNum, AddTimeNum, CurSkin, SkinOpen{i} and SkinPos{i}. Start builds one button
 * per Global.skinCoins entry, placed in a three-column grid by its stored SkinPos slot and wired
 * to OnButton. Every purchase rereads the coins, deducts through Global.SetCoin, updates the
 * counts and refreshes the affected panel. While the panel is enabled, its GameObject is
 * registered as a video listener with UnityMessenger. videoDismiss credits coins according to
 * whether OnWatch showed a video.
 */
using UnityEngine;
using UnityEngine.UI;
using static Platform;
public class Shop : MonoBehaviour
{
	const float leftX = -190f;
	const float topY = -100f;
	const float offsetX = 190f;
	const float offsetY = 200f;

	const int propPrice = 600;

	public Sprite[] skinSprites;
	public Sprite[] propSprites;
	public GameObject buttonPrefab;

	bool isVideo;

	[HideInInspector]
	public ShopType
		shopType;

	/// <summary>
	/// shopType is set by UIMgr.ShowShop after instantiation, so Start's RefreshType sees the
	/// requested tab.
	/// </summary>
	void Start ()
	{
		//create button
		Transform
			parent = transform.Find("popBox/skinPanel/content");

		for (int i = 0; i < Global.skinCoins.Length; i++) {
			GameObject go = Instantiate(buttonPrefab) as GameObject;
			go.name = "button" + i;
			go.transform.localPosition = GetButtonPos(PlayerPrefs.GetInt("SkinPos" + i));
			go.transform.SetParent(parent, false);
			// Skin 0 keeps the prefab's sprite. The others load skins/skin{i}_1_1 from Resources.
			if (i > 0) {
				Image skin = go.transform.Find("ball").GetComponent<Image>();
				skin.sprite = Resources.Load("skins/skin" + i + "_1_1", typeof(Sprite)) as Sprite;
			}

			// A per-iteration copy is needed because the lambda would otherwise capture the shared
			// loop variable, and every button would report skinCoins.Length.
			int no = i;
			go.GetComponent<Button>().onClick.AddListener(() => OnButton(no));
		}

		transform.Find("popBox/watch/num").GetComponent<ArtText>().text = "+" + 50.ToString();
		transform.Find("popBox/propPanel/content/propBg1/button/num").GetComponent<ArtText>().text = propPrice.ToString();
		transform.Find("popBox/propPanel/content/propBg2/button/num").GetComponent<ArtText>().text = propPrice.ToString();

		RefreshType();
		RefreshProp();
		RefreshSkinPanel();
	}

	public void OnClose()
	{
		UIMgr.Instance.PlayButtonSound();
		// The close delay comes from config and is 0 by default.
		Destroy(gameObject, AppConfig.Instance.GetCloseShopDelay());
	}

	public void OnSkin()
	{
		UIMgr.Instance.PlayButtonSound();
		shopType = ShopType.Skin;
		RefreshType();
	}

	public void OnProp()
	{
		UIMgr.Instance.PlayButtonSound();
		shopType = ShopType.Prop;
		RefreshType();
	}

	private void RefreshType()
	{
		// Index 0 is the selected-tab sprite and 1 the unselected one.
		transform.Find("popBox/skin").GetComponent<Image>().sprite = skinSprites[(shopType == ShopType.Skin) ? 0 : 1];
		transform.Find("popBox/prop").GetComponent<Image>().sprite = propSprites[(shopType == ShopType.Prop) ? 0 : 1];
		transform.Find("popBox/skinPanel").gameObject.SetActive(shopType == ShopType.Skin);
		transform.Find("popBox/propPanel").gameObject.SetActive(shopType == ShopType.Prop);
	}

	private void RefreshProp()
	{
		transform.Find("top/num1").GetComponent<ArtText>().text = "*" + PlayerPrefs.GetInt("ShieldNum").ToString();
		transform.Find("top/num2").GetComponent<ArtText>().text = "*" + PlayerPrefs.GetInt("AddTimeNum").ToString();
	}

	public void OnBuyShield()
	{
		UIMgr.Instance.PlayButtonSound();
		int curCoin = PlayerPrefs.GetInt("PlayerCoin");
		// With too few coins nothing happens. For example, 700 coins leaves 100 and ShieldNum goes
		// up by one.
		if (curCoin >= propPrice) {
			Global.SetCoin(curCoin - propPrice);

			int count = PlayerPrefs.GetInt("ShieldNum");
			PlayerPrefs.SetInt("ShieldNum", count + 1);

			RefreshProp();
		}
	}

	public void OnBuyTime()
	{
		UIMgr.Instance.PlayButtonSound();
		int curCoin = PlayerPrefs.GetInt("PlayerCoin");
		if (curCoin >= propPrice) {
			Global.SetCoin(curCoin - propPrice);

			int count = PlayerPrefs.GetInt("AddTimeNum");
			PlayerPrefs.SetInt("AddTimeNum", count + 1);
			RefreshProp();
		}
	}

	public void OnFree()
	{
		UIMgr.Instance.PlayButtonSound();
		// If no rewards are ready, a cache is requested and an alert is shown.
		if (DDJni.HasTapjoyRewards()) {
			DDJni.ShowTapjoyRewards();
		} else {
			DDJni.CacheTapjoyRewards();
			DDJni.ShowSystemAlert("Sorry", "no coin task now!", "OK");
		}
	}

	public void OnWatch()
	{
		UIMgr.Instance.PlayButtonSound();
		if (DDJni.IsVideoOnlyReady()) {
			// isVideo records which path ran so videoDismiss grants 50 for a video and 15
			// otherwise. The fallback opens a 15-coin gift panel.
			isVideo = true;
			DDJni.ShowVideoOnly(string.Empty);
		} else {
			isVideo = false;

			UIMgr.Instance.ShowGift(GiftType.Coin, 15);
		}
	}

	private void videoDismiss(string type)
	{
		// Only "1" grants coins, and other values leave the balance unchanged.
		if (type == "1") {
			int curCoin = PlayerPrefs.GetInt("PlayerCoin");

			int nums = (isVideo) ? 50 : 15;
			// The new total is written immediately. OnCloseAddCoin passes the stored total again
			// with the animation amount once the popup closes.
			Global.SetCoin(curCoin + nums, 0, true);
			PlayerPrefs.Save();
			UIMgr.Instance.ShowAddCoin(nums, OnCloseAddCoin);
		}
	}

	private void OnCloseAddCoin(int animCoin)
	{
		int curCoin = PlayerPrefs.GetInt("PlayerCoin");
		Global.SetCoin(curCoin, animCoin, true);
	}

	private void OnEnable()
	{
		UnityMessenger.AddVideoLisener(this.gameObject);
	}
	
	private void OnDisable()
	{
		UnityMessenger.RemoveVideoLisener(this.gameObject);
	}

	private void RefreshSkinPanel()
	{
		for(int i = 0; i < Global.skinCoins.Length; i++) {
			// Skin 0 counts as owned even without a SkinOpen flag.
			bool isOpen = (PlayerPrefs.GetInt("SkinOpen" + i) == 1 || i == 0);
			Transform bt = transform.Find("popBox/skinPanel/content/button" + i);

			GameObject skin = bt.Find("ball").gameObject;
			GameObject select = bt.Find("select").gameObject;
			GameObject locker = bt.Find("lock").gameObject;
			GameObject coins = bt.Find("bar").gameObject;
			
			ArtText text = bt.Find("bar/num").GetComponent<ArtText>();
			skin.SetActive(isOpen);
			select.SetActive(isOpen && PlayerPrefs.GetInt("CurSkin") == i);
			locker.SetActive(!isOpen);
			coins.SetActive(!isOpen);
			int pos = PlayerPrefs.GetInt("SkinPos" + i);
			// Prices are looked up by the button's grid slot, not by its skin index.
			text.text = Global.skinCoins[pos].ToString();
		}
	}
	//获取按钮位置
	private Vector3 GetButtonPos(int no)
	{
		// For example, slot 4 gives x = -190 + 190 * 1 = 0 and y = -100 - 200 * 1 = -300, the
		// middle of the second row.
		float x = leftX + offsetX * (no % 3);
		float y = topY - offsetY * (no / 3);
		return new Vector3(x, y, 0f);
	}
	//按钮点击
	private void OnButton(int buttonNO)
	{
		UIMgr.Instance.PlayButtonSound();
		Utils.Log("OnButton: " + buttonNO);
		bool isOpen = (PlayerPrefs.GetInt("SkinOpen" + buttonNO) == 1 || buttonNO == 0);

		// Owned skins are simply selected. Locked ones are bought and selected only if the coins
		// cover the slot's price.
		if (isOpen) {
			PlayerPrefs.SetInt("CurSkin", buttonNO);
		} else {
			int curCoin = PlayerPrefs.GetInt("PlayerCoin");
			int pos = PlayerPrefs.GetInt("SkinPos" + buttonNO);
			int price = Global.skinCoins[pos];
			if (curCoin >= price) {
				Global.SetCoin(curCoin - price);
		
				PlayerPrefs.SetInt("CurSkin", buttonNO);
				PlayerPrefs.SetInt("SkinOpen" + buttonNO, 1);
			}
		}
		RefreshSkinPanel();
	}
}
