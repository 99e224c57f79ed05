/*
 * Sends the player to the buy-coin or free-coin panel and closes itself once the next panel has
 * been requested.
 */
using UnityEngine;
using UnityEngine.UI;
using static Platform;

public class GetCoinPanel : SaDialog
{
	// Use this for initialization
	protected void Start()
	{
		base.Start();
	}
	
	public void OnClose()
	{
		SaUIMgr.Current.PlayButtonSound();
		
		GameObject.Destroy(gameObject);
	}
	
	public void OnBuyCoin()
	{
        SaUIMgr.Current.ShowBuyCoin(null, "ok", null);
		OnClose();
	}

	public void OnFreeCoin()
	{
		SaUIMgr.Current.ShowFreeCoin();
		OnClose();
	}
}
