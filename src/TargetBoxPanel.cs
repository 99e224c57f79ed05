/*
 * Dialog that plays the gift box animation and reveals the gift in skinName 1.5 s later. After
 * another 0.5 s it shows the done button and asks SaGameConfig for the level's gift-box ad. OnDone
 * closes the dialog.
 */
using UnityEngine;
using System.Collections;

public class TargetBoxPanel : SaDialog {
	public GameObject box;
	public GameObject gift;
	public GameObject doneButton;
	
	[HideInInspector]
	public string skinName;
	
	// Use this for initialization
	protected new void Start () {
		base.Start();
		
		SkeletonAnimation boxAnim = box.GetComponent<SkeletonAnimation> ();
		boxAnim.state.SetAnimation (0, "gift_box_click", false);

		StartCoroutine (_ShowGift ());
	}

	IEnumerator _ShowGift() {
		yield return new WaitForSeconds (1.5f);
		
		SkeletonAnimation giftAnim = gift.GetComponent<SkeletonAnimation>();
		// Read here, 1.5 s after Start, so skinName must be set before then.
		giftAnim.initialSkinName = skinName;
		gift.SetActive (true);

		yield return new WaitForSeconds (0.5f);
		doneButton.SetActive (true);

		SaGameConfig.Current.ShowGiftBoxAd (Global.levelNO);
	}
	
	public void OnDone()
	{
		SaUIMgr.Current.PlayButtonSound ();
		Destroy (gameObject);
	}
}
