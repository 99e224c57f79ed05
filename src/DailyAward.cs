/*
 * Fills a seven-day reward panel from the children day1 to day7 and pays the reward for curDay.
 * Each day gets its amount from Global.dailyCoins and one of three looks: earlier days are grey,
 * curDay is white, and later days hide coin and number behind the "unknown" child. Start reads
 * curDay once, so it must be set before Start runs. OnTake plays a sound, triggers the Lobby shop
 * animation, pays the reward and destroys the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyAward : MonoBehaviour
{
    public Sprite[] bgSprites;
    public Sprite[] coinSprites;
    public Sprite[] dayGraySprites;
    public Sprite[] dayWhiteSprites;
    public Sprite[] dayBlueSprites;

	[HideInInspector]
	public int curDay;

	void Start()
	{
		// Title sprite arrays are indexed i - 1, so each needs seven entries; bgSprites uses slots
		// 0 to 2 and coinSprites slots 0 and 1, chosen by state.
		for (int i = 1; i <= 7; i++)
		{
			Transform dayTr = transform.Find("day" + i);
			Image bgImg = dayTr.GetComponent<Image>();
			Image dayImg = dayTr.Find("title").GetComponent<Image>();
			GameObject coinGo = dayTr.Find("coin").gameObject;
			Image coinImg = coinGo.GetComponent<Image>();
			GameObject coinNumGo = dayTr.Find("num").gameObject;
			Text coinText = coinNumGo.GetComponent<Text>();
			coinText.text = Global.dailyCoins[i - 1].ToString();
			GameObject unknownGo = dayTr.Find("unknown").gameObject;

			coinGo.SetActive(i <= curDay);
			coinNumGo.SetActive(i <= curDay);
			unknownGo.SetActive(i > curDay);

			if (i < curDay) // 已领取
			{
			    bgImg.sprite = bgSprites[0];
                dayImg.sprite = dayGraySprites[i - 1];
			    coinImg.sprite = coinSprites[0];
				coinText.color = Color.gray;
			}
			else if (i == curDay) // 可领取
			{
				bgImg.sprite = bgSprites[1];
				dayImg.sprite = dayWhiteSprites[i - 1];
				coinImg.sprite = coinSprites[1];
				coinText.color = Color.white;
			}
			else if (i > curDay) // 不可领取
			{
				bgImg.sprite = bgSprites[2];
                dayImg.sprite = dayBlueSprites[i - 1];
			}
		}

		// A curDay outside 1 to 7 still draws the panel but stores and pays nothing.
		if (curDay >= 1 && curDay <= 7)
		{
		    PlayerPrefs.SetInt("DailyNO", curDay);
		    // ToShortDateString formats with the current culture, so the stored string depends on
		    // device settings.
		    string nowTime = System.DateTime.Now.ToShortDateString();
		    PlayerPrefs.SetString("DailyDate", nowTime);
			int playerCoin = PlayerPrefs.GetInt ("PlayerCoin");
			// Example: with curDay 3 the new total is the stored coins plus Global.dailyCoins[2].
			Global.SetCoin (playerCoin + Global.dailyCoins [curDay - 1], 0, true);
		}
	}

	public void OnTake()
	{
		UIMgr.Instance.PlayButtonSound();

		GameObject go = GameObject.Find ("Canvas");
		if (go != null) {
			go.GetComponent<Lobby> ().DoShopAnimation ();
		}

		if (curDay >= 1 && curDay <= 7)
		{
            int playerCoin = PlayerPrefs.GetInt("PlayerCoin");
			Global.SetCoin(playerCoin, Global.dailyCoins[curDay - 1], true);
		}

		Destroy(gameObject);
	}
}
