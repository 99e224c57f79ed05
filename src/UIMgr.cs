/*
 * Serves as the shared UI helper. Each Show method instantiates a panel prefab under the object
 * named "Canvas", keeping the prefab's local layout, then sets fields on the panel's component.
 * RefreshUI broadcasts to whatever has subscribed to refreshUI. PlaySound plays through the Canvas
 * object's audio component unless the player has muted sound.
 */
using UnityEngine;
using static Platform;
/// <summary>
/// Plain singleton, not a MonoBehaviour. The clip and prefabs load from Resources, as ShowDaily's
/// panel does.
/// </summary>
public class UIMgr
{
	public delegate void RefreshUIEvent(RefreshUIType uiType, int animNum);
	public event RefreshUIEvent refreshUI;

	public AudioClip buttonSound;
	public GameObject prefabGift;
	public GameObject prefabShop;
	public GameObject prefabRank;
	public GameObject prefabAddCoin;

	public delegate void OnCloseAddCoin(int animationCoin);

	public UIMgr()
	{
		buttonSound = Resources.Load("buttonSound", typeof(AudioClip)) as AudioClip;
		prefabGift = Resources.Load("giftPanel") as GameObject;
		prefabShop = Resources.Load("shopPanel") as GameObject;
		prefabRank = Resources.Load("rankPanel") as GameObject;
		prefabAddCoin = Resources.Load("addCoinPanel") as GameObject;
	}
	private static UIMgr instance = null;
	public static UIMgr Instance {
		get {
			if (instance == null) {
				instance = new UIMgr();
			}
			return instance;
		}
	}

	public void RefreshUI(RefreshUIType uiType, int animNum = 0)
	{
		// The null check avoids an exception when nothing has subscribed.
		if (refreshUI != null) {
			refreshUI.Invoke(uiType, animNum);
		}
	}

	public void PlaySound(AudioClip clip, GameObject canvasGO = null, float volumeScale = 1f)
	{
		int sound = PlayerPrefs.GetInt("NoSound");
		// Any nonzero "NoSound" value mutes. The missing-key default of 0 means sound is on.
		if (sound == 0) {
			if (canvasGO == null) {
				canvasGO = GameObject.Find("Canvas");
			}
			// Without an audio component on the target object, nothing plays.
			if (canvasGO != null && canvasGO.audio != null) {
				canvasGO.audio.PlayOneShot(clip, volumeScale);
			}
		}
	}

	public void PlayButtonSound()
	{
		PlaySound(buttonSound);
	}

	public void ShowGift(GiftType type, int nums)
	{
		GameObject canvas = GameObject.Find("Canvas");
		GameObject go = GameObject.Instantiate(prefabGift) as GameObject;
		go.transform.SetParent(canvas.transform, false);
		Gift gift = go.GetComponent<Gift>();
		gift.nums = nums;
		gift.type = type;
	}

	public void ShowShop(ShopType type = ShopType.Skin)
	{
		GameObject canvas = GameObject.Find("Canvas");
		GameObject go = GameObject.Instantiate(prefabShop) as GameObject;
		go.transform.SetParent(canvas.transform, false);
		Shop shop = go.GetComponent<Shop>();
		// This assignment runs before the new Shop's Start, which only happens later, so Start
		// opens the requested tab.
		shop.shopType = type;
	}

	public void ShowRank()
	{
		GameObject canvas = GameObject.Find("Canvas");
		GameObject go = GameObject.Instantiate(prefabRank) as GameObject;
		go.transform.SetParent(canvas.transform, false);
	}

	public void ShowDaily(int dayNO)
	{
		GameObject canvas = GameObject.Find("Canvas");
		GameObject go = GameObject.Instantiate(Resources.Load("dailyPanel")) as GameObject;
		go.transform.SetParent(canvas.transform, false);
		go.GetComponent<DailyAward>().curDay = dayNO;
	}

	public void ShowAddCoin(int num, OnCloseAddCoin callback = null)
	{
		GameObject canvas = GameObject.Find("Canvas");
		GameObject go = GameObject.Instantiate(prefabAddCoin) as GameObject;
		go.transform.SetParent(canvas.transform, false);
		go.transform.Find("num").GetComponent<UnityEngine.UI.Text>().text = num.ToString();
		// The callback runs when the popup closes, receiving animationCoin, as Shop.OnCloseAddCoin
		// expects.
		go.GetComponent<AddCoin>().callback = callback;
		go.GetComponent<AddCoin>().animationCoin = num;
	}
}
