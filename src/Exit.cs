/*
 * Exit prompt where OnYes quits the application, OnNo dismisses, and current points to the live
 * instance between Awake and OnDestroy. A native ad appears only when DDJni.IsIAPNoAD() is false
 * and a native ad exists.
 */
using UnityEngine;

public class Exit : SaNativeDlg 
{
	public static Exit current = null;

	public void OnYes()
	{
		Application.Quit();
	}
	
	public void OnNo()
	{
		Dismiss("no");
	}

	protected void Awake()
	{
		base.Awake();
		current = this;
	}

	protected void OnDestroy()
	{
		base.OnDestroy();
		current = null;
	}

	protected void Start()
	{
		base.Start();

		if (!DDJni.IsIAPNoAD() && DDJni.HasNativeAd())
		{
			Transform nativeadT = transform.Find("nativead");

			string token = DGSta.GetToken(SaStaRecord.ad_native_exit, -1);
			ShowNativeAd(nativeadT, token, SaNativeAdType.Exit);
		}
	}
}
