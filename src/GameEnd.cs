/*
 * Runs the end-of-game screen. Start tells AppConfig the game is over and may request score info
 * from NetMgr. It then shows or only caches an interstitial ad, fills eleven scoring rows, adds
 * their coins to the stored total and sends game data. Rows that earn coins are placed first from
 * topY downward and the rest below them, all off to the right; Update slides each row left until
 * its x reaches 0. ClickClose loads the "replay" scene after a configured delay.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class GameEnd : MonoBehaviour
{
    const float topY = 245;
    const float offsetY = 50;

    List<Transform> valuableList = new List<Transform>();
    List<Transform> valuelessList = new List<Transform>();

	void Start()
	{
		AppConfig.Instance.OnGameOver ();
		// When the counter reaches the GetFreqRank threshold, it is reset and a score request is
		// sent.
		if (AppConfig.Instance.rankPlayTimes >= AppConfig.Instance.GetFreqRank()) {
			AppConfig.Instance.rankPlayTimes = 0;
			NetMgr.Instance.GetScoreInfo (null, null);
		}
		SaStaRecord.ShowAD (false, false, string.Empty, SaStaBannerTracker.Banner);
		if (!Platform.IsNoADs ()) {
			// cbRate near 0 uses only the IsInterstritialOnlyReady path, near 1 only the
			// HasCBInterstitial path, and any value between mixes both.
			float cbRate = AppConfig.Instance.GetCBRateMiniGame();
			if (AppConfig.Instance.ShouldShowCB()) {
            	if (Mathf.Approximately(cbRate, 0f))
            	{
            		if (DDJni.IsInterstritialOnlyReady())
            			StartCoroutine(ShowInterstritial(AppConfig.Instance.GetCBDelay()));
            		else
            			DDJni.CacheInterstritialOnly();
            	}
            	else if (Mathf.Approximately(cbRate, 1f))
            	{
            		if (DDJni.HasCBInterstitial()) 
            			StartCoroutine(LoadChartBoost(AppConfig.Instance.GetCBDelay()));
            		else
            			DDJni.CacheCBInterstritial();
            	}
            	else
            	{
            		bool hasCB = DDJni.HasCBInterstitial();
            		// The CB ad is picked when the random draw is below cbRate, so a higher rate
            		// means more CB ads.
            		if (Random.Range(0f, 1f) < cbRate && hasCB) {
            			StartCoroutine(LoadChartBoost(AppConfig.Instance.GetCBDelay()));
            		}
            		else if (DDJni.IsInterstritialOnlyReady()) {
            			StartCoroutine(ShowInterstritial(AppConfig.Instance.GetCBDelay()));
            		}
            		else {
            			// Neither ad was shown here, so each kind that is not ready is cached for
            			// a later game.
            			if (!hasCB) {
            				DDJni.CacheCBInterstritial();
            			}
            			DDJni.CacheInterstritialOnly();
            		}
            	}
            } else {
            	// When ShouldShowCB is false, nothing is shown; only the kinds of ad the rate can
            	// need are cached.
            	if (Mathf.Approximately(cbRate, 0f))
            	{
            		if (!DDJni.IsInterstritialOnlyReady())
            			DDJni.CacheInterstritialOnly();
            	}
            	else if (Mathf.Approximately(cbRate, 1f))
            	{
            		if (!DDJni.HasCBInterstitial()) 
            			DDJni.CacheCBInterstritial();
            	}
            	else
            	{
            		if (!DDJni.IsInterstritialOnlyReady())
            			DDJni.CacheInterstritialOnly();
            		if (!DDJni.HasCBInterstitial()) 
            			DDJni.CacheCBInterstritial();
            	}
            }
        }

		int totalCoins = 0;
		for (int i = 0; i < 11; i++)
		{
			Transform tr = transform.Find("panel/item" + i);
			Text text = tr.Find("text").GetComponent<Text>();

			// Example: count 7 against a max of 5 with value 3 shows "× 5 × 3 = 15".
			int num = Mathf.Min(Global.endCount[i], Global.endMaxCount[i]);
			int value = Global.endValue[i];
			int coins = num * value;
			text.text = " × " + num + " × " + value + " = " + coins;

			if (coins > 0)
			{
				valuableList.Add(tr);
				text.color = Color.white;
			}
			else
			{
				valuelessList.Add(tr);
				text.color = Color.gray;
			}

			totalCoins += coins;
		}
		for (int i = 0; i < valuableList.Count; i++)
		{
			Transform tr = valuableList[i];
            float width = tr.GetComponent<RectTransform>().rect.width;
			// Earning rows start half of (screen width + row width) to the right. At 2 *
			// Screen.width per second they arrive in a little over a quarter second.
			tr.localPosition = new Vector3((Screen.width + width) * 0.5f, topY - offsetY * i, 0);
		}
		for (int i = 0; i < valuelessList.Count; i++)
		{
			Transform tr = valuelessList[i];
			float width = tr.GetComponent<RectTransform>().rect.width;
			// Rows worth nothing start a full (screen + row width) out, so they arrive later, and
			// their y continues below the last earning row.
			tr.localPosition = new Vector3((Screen.width + width) * 1, topY - offsetY * (i + valuableList.Count), 0);
		}


		Text totalText = transform.Find("totalBg/text").GetComponent<Text>();
		totalText.text = totalCoins.ToString();

		int playerCoins = PlayerPrefs.GetInt("PlayerCoin");
		Global.SetCoin(playerCoins + totalCoins, totalCoins, true);

		NetMgr.Instance.SendGameData();
	}

	void Update ()
	{
        for (int i = 0; i < 11; i++)
        {
            Transform tr = transform.Find("panel/item" + i);
            // The else branch snaps a row that overshot past 0 back to x = 0.
            if (tr.localPosition.x > 0)
            {
                tr.transform.Translate(-Screen.width * 2 * Time.deltaTime, 0, 0);
            }
            else if (!Mathf.Approximately(tr.localPosition.x, 0))
            {
                tr.localPosition = new Vector3(0, tr.localPosition.y, 0);
            }
        }
	}

	void ResetADData()
	{
		AppConfig.Instance.cbPlayTimes = 0;
		AppConfig.Instance.cbPlayTimeStamp = 0;
	}

	/// <summary>
	/// The cb counters are reset when the coroutine starts, before the delay, not when the ad is
	/// shown.
	/// </summary>
	IEnumerator ShowInterstritial(float duration) {
		ResetADData();
		yield return new WaitForSeconds (duration);
		DDJni.ShowInterstritialOnly (string.Empty);
	}

	IEnumerator LoadChartBoost(float duration) {
		ResetADData();
		yield return new WaitForSeconds (duration);
		DDJni.LoadChartBoost (string.Empty);
	}

	public void ClickClose()
	{
		UIMgr.Instance.PlayButtonSound();

		float delayTime = AppConfig.Instance.GetCloseOverDelay ();
		SceneMgr.Instance.LoadScene("replay", delayTime);
	}
}
