/*
 * Sets up a screen's ad banner. Awake asks SaStaRecord to show or hide an ad according to
 * SaGameConfig. It then sizes the banner area to the ad height and shows it only when ads are
 * allowed and the map banner is on. While enabled, the screen listens for purchase results and
 * redoes the banner after a successful one. The other methods are button handlers that play the
 * click sound and open the chapter, life or coin dialogs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class RunLevel : MonoBehaviour {
	void Awake()
	{
		// A random roll below the configured percentage picks the spread banner; otherwise the
		// plain banner is shown with the map banner's token.
		if (SaGameConfig.Current.GetIsMapBannerOn()) {
			if(SaGameConfig.Current.GetIsSpreadBannerOn() 
			   && UnityEngine.Random.Range(0,100) < SaGameConfig.Current.GetMapSpreadBannerPR())
				SaStaRecord.ShowAD (true, false, string.Empty, SaStaBannerTracker.SpreadBanner);
			else
			{
				string bannerToken = DGSta.GetToken (SaStaRecord.ad_banner_map, -1);
				SaStaRecord.ShowAD (true, false, bannerToken, SaStaBannerTracker.Banner);
			}
		}
		else
			SaStaRecord.ShowAD(false, false, string.Empty, SaStaBannerTracker.Banner);

		RefreshBanner();
	}

	void RefreshBanner() {
		GameObject banner = transform.Find("banner").gameObject;
		// Adds 5 units to the ad height reported by DDJni.
		banner.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, DDJni.GetAdHeight() + 5f);
		bool show = !Platform.IsNoADs() && SaGameConfig.Current.GetIsMapBannerOn();
		banner.SetActive(show);
	}

	void OnIabPurchaseFinished(string sku, string error) {
		// A null error means success; any error text leaves the banner as it is.
		if (error == null) {
			StartCoroutine (_RefreshBanner ());
		}
	}
	
	IEnumerator _RefreshBanner() {
		// Defers the refresh to a later frame instead of running it inside the purchase callback.
		yield return new WaitForSeconds(0.0f);
		RefreshBanner ();
	}

	void OnEnable() {
		// Subscribing here and unsubscribing in OnDisable stops the handler firing while the
		// object is disabled or destroyed.
		Platform.UnityMessenger.eventIabPurchaseFinished += OnIabPurchaseFinished;
	}

	void OnDisable() {
		Platform.UnityMessenger.eventIabPurchaseFinished -= OnIabPurchaseFinished;
	}
	
	// Use this for initialization
	void Start () {
	}

	public void OnHome()
	{
		SaUIMgr.Current.PlayButtonSound ();
		Global.LoadSingleChapter (0.2f);
	}

	public void OnHeart()
	{
		SaUIMgr.Current.PlayButtonSound ();
		SaUIMgr.Current.ShowGetLife ();
	}

	public void OnCoin()
	{
		SaUIMgr.Current.PlayButtonSound ();
		SaUIMgr.Current.ShowGetCoin ();
	}
}
