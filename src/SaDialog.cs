/*
 * Hides the banner ad while the dialog is enabled, if hideAD is set, and shows it again on disable
 * when it was visible. It also tells eventMessage subscribers about Start and OnDestroy.
 */
using UnityEngine;
using System;

public delegate void OnSaDialogMessage(SaDialog dlg, String message);

public class SaDialog : UIDialog {
	public bool hideAD = false;

	private DDBannerData bannerData;
		
	/// <summary>
	/// The event is static, so every SaDialog instance reports to the same subscribers, passing
	/// itself and "Start" or "OnDestroy".
	/// </summary>
	public static event OnSaDialogMessage eventMessage;
	
	protected new void Awake() {
		base.Awake();
	}
	
	protected new virtual void Start() {
		base.Start();
		if (eventMessage != null) {
			eventMessage.Invoke(this, "Start");
		}
	}
	
	protected new virtual void OnEnable() {
		base.OnEnable();
		_HideAD();
	}
	
	protected new virtual void OnDisable() {
		base.OnDisable();
		if (hideAD) {
			if (bannerData.visible) {
				DDJni.ShowAD(true, bannerData.top, bannerData.token, bannerData.tracker);
			}
		}
	}
	
	protected new void OnDestroy() {
		base.OnDestroy();
		if (eventMessage != null) {
			eventMessage.Invoke(this, "OnDestroy");
		}
	}
	
	private void _HideAD() {
		if (hideAD) {
			// The snapshot is kept so that OnDisable shows the banner again with the same top,
			// token and tracker.
			bannerData = DDJni.banner;
			if (bannerData.visible) {
				DDJni.ShowAD(false, bannerData.top, bannerData.token, bannerData.tracker);
			}
		}
	}
	
	/// <summary>
	/// If hideAD is already set, the banner was hidden in OnEnable, so nothing is done.
	/// </summary>
	protected void ForceHideAD() {
		if (!hideAD) {
			hideAD = true;
			_HideAD();
		}
	}
}
