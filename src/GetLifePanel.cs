/*
 * Sends the player to the buy-life or free-life panel and closes itself after the request. While
 * enabled, RefreshButtons is subscribed to SaUIMgr.Current.refreshUI, and it is removed on
 * disable; both steps are skipped when SaUIMgr.Current is null.
 */
using UnityEngine;
using UnityEngine.UI;
using static Platform;

public class GetLifePanel : SaDialog
{
	protected void OnEnable()
	{
		base.OnEnable();
		if (null != SaUIMgr.Current)
		{
			SaUIMgr.Current.refreshUI += RefreshButtons;
		}
	}
	
	protected void OnDisable()
	{
		base.OnDisable();
		if (null != SaUIMgr.Current)
		{
			SaUIMgr.Current.refreshUI -= RefreshButtons;
		}
	}
	
	// Use this for initialization
	protected void Start()
	{
		base.Start();

		this.RefreshButtons(RefreshUIType.Hearts);
	}

	private void RefreshButtons(RefreshUIType uiType, int animNum = 0)
	{
	}

	public void OnClose()
	{
		SaUIMgr.Current.PlayButtonSound();
		
		GameObject.Destroy(gameObject);
	}
	
	public void OnBuyLife()
	{
		SaUIMgr.Current.ShowBuyLife();

		OnClose();
	}
	
	public void OnFreeLife()
	{
		SaUIMgr.Current.ShowFreeLife();
		OnClose();
	}
}
