/*
 * Central UI manager: it spawns popup panels from inspector-assigned prefabs under the active
 * object named "Canvas", plays UI sounds through that Canvas's AudioSource, credits in-app coin
 * purchases, and forwards refresh and music notifications to whoever subscribed. Callers reach it
 * through the static Current, which Awake sets and OnDestroy clears. Mission completion follows a
 * chain of steps. RefreshMission(n) runs DoMissionTint, which reads the "MissionFinish" flags in
 * PlayerPrefs, tints the map piece of mission n and returns how long that takes. _RefreshMission
 * then applies the finished state and plays the Spine appear animations, and _ShowDialog opens the
 * story dialog. When that dialog ends, its ActivateMission callback opens the next mission and
 * tints it with force set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class SaUIMgr : MonoBehaviour {
	/// <summary>
	/// Signature for UI refresh listeners; animNum is passed through untouched, and RefreshUI
	/// supplies 0 when the caller omits it.
	/// </summary>
	public delegate void RefreshUIEvent (RefreshUIType uiType, int animNum);
	public event RefreshUIEvent refreshUI;

	public delegate void MusicEvent ();
	public event MusicEvent musicEvent;

	/// <summary>
	/// The null check is required because invoking a C# event that has no subscribers throws a
	/// NullReferenceException.
	/// </summary>
	public void RefreshUI (RefreshUIType uiType, int animNum = 0) {
		if (refreshUI != null) {
			refreshUI(uiType, animNum);
		}
	}

	/// <summary>
	/// Same null guard as RefreshUI, for listeners that react to music changes.
	/// </summary>
	public void RefreshMusic () {
		if (musicEvent != null) {
			musicEvent();
		}
	}

	/// <summary>
	/// Clips handed to PlaySound; PlayButtonSound is the only place in this file that picks one of
	/// them.
	/// </summary>
	public AudioClip buttonSound;
	public AudioClip winSound;
	public AudioClip loseSound;
	public AudioClip countDownSound;
	/// <summary>
	/// Each Show method instantiates one of these prefabs. Fields ending in L are the alternate
	/// layouts, chosen when the caller passes isLong or when SaNativeDlg.HasNativeAd(true) returns
	/// true.
	/// </summary>
	public GameObject prefabCommonPanel;
	public GameObject prefabWhitePanel;
	public GameObject prefabEmptyPanel;
	public GameObject prefabHighlight;
	public GameObject prefabSemiBlack;
	/// <summary>
	/// The container that ShowSemiBlacks fills with the four strips T, B, L and R below.
	/// </summary>
	public GameObject prefabSemiBlacks;
	public GameObject prefabSemiBlackT;
	public GameObject prefabSemiBlackB;
	public GameObject prefabSemiBlackL;
	public GameObject prefabSemiBlackR;
	public GameObject prefabExit;
	public GameObject prefabExitL;
	public GameObject prefabShop;
	public GameObject prefabBuyProp;
	public GameObject prefabPause;
	public GameObject prefabPauseL;
	public GameObject prefabWin;
	public GameObject prefabWinL;
	public GameObject prefabLose;
	public GameObject prefabLoseL;
	public GameObject prefabBorn;
	public GameObject prefabBornL;
	public GameObject prefabReborn;
	public GameObject prefabRebornL;
	public GameObject prefabRetry;
	public GameObject prefabRetryL;
	public GameObject prefabHint;
	public GameObject prefabTarget;
	public GameObject prefabTargetL;
	public GameObject prefabTargetBox;
	public GameObject prefabMission;
	public GameObject prefabDialog;
	public GameObject prefabBubbleDialog;
	public GameObject prefabGetCoin;
	public GameObject prefabBuyCoin;
	public GameObject prefabFreeCoin;
	public GameObject prefabFreeCoinL;
	public GameObject prefabGetLife;
	public GameObject prefabBuyLife;
	public GameObject prefabBuyLifeL;
	public GameObject prefabFreeLife;
	public GameObject prefabFreeLifeL;
	public GameObject prefabEnterName;
	public GameObject prefabGuideNote;
	public GameObject prefabGuideLevel;
	public GameObject prefabGuideMission1;
	public GameObject prefabUnlockShield;
	public GameObject prefabUnlockAddTime;
	public GameObject prefabPropNote;
	public GameObject prefabLightBall;
	public GameObject prefabFlyCoin;
	public GameObject prefabFlyHeart;
	
	public Sprite[] diamondsSp;
	public Sprite moonStoneSp;
	public Sprite crystalSp;

	/// <summary>
	/// Map backgrounds that DoMissionTint swaps in: map1 uses goodBg_2 once mission 10 is finished
	/// (goodBg_1 otherwise), and map2 uses map2_goodBg.
	/// </summary>
	public Sprite map1_goodBg_1;
	public Sprite map1_goodBg_2;
	public Sprite map2_goodBg;

	public Sprite[] missionIcons;
	public int[] smallLevels;

	/// <summary>
	/// Single shared instance; whichever SaUIMgr ran Awake last is the one returned.
	/// </summary>
	static SaUIMgr current;
	public static SaUIMgr Current {
		get { return current; }
	}

	private string[] usersReq;
	private string[] usersGive;

	void Awake () {
		current = this;
	}

	void Start () {

	}

	/// <summary>
	/// Clearing the reference makes Current return null once this object is gone, instead of a
	/// destroyed Unity object.
	/// </summary>
	void OnDestroy () {
		current = null;
	}

	void OnLevelWasLoaded(int level) {
		
	}

	/// <summary>
	/// Handler for the platform purchase event; a null error counts as success. The sku is matched
	/// against SaConst.skus, and the index found selects the coin amount and the price reported to
	/// OnPay. For example, if sku equals SaConst.skus[2], buyCoins[2] is added to the stored
	/// "PlayerCoin" total.
	/// </summary>
	void OnIabPurchaseFinished (string sku, string error) {    
		if (error == null) {
			int index = Utils.ArrayIndexOf (SaConst.skus, sku);
			// An unknown sku gives -1, and an index past the end of buyCoins would throw; both
			// cases leave the handler without crediting anything.
			if (index < 0 || index >= SaConst.buyCoins.Length)
				return;
			int coinTotal = PlayerPrefs.GetInt ("PlayerCoin");
			Global.SetCoin (coinTotal + SaConst.buyCoins[index], 0, true);
			// PlayerPrefs.Save writes to disk at once, so the credited coins persist even if the
			// app is killed before a normal save.
			PlayerPrefs.Save();

			SaStaRecord.ShowAD(false, false, string.Empty, SaStaBannerTracker.Banner);
			Current.ShowCommonPanel ("Thanks for your purchase! Play with no ads.");
			if (index != -1)
				SaStaRecord.OnPay (SaConst.money [index]);
		}
	}

	/// <summary>
	/// The subscription is paired with the removal in OnDisable. A disabled or destroyed manager
	/// then gets no purchase results, and re-enabling it cannot attach the handler twice.
	/// </summary>
	void OnEnable() {
		Platform.UnityMessenger.eventIabPurchaseFinished += OnIabPurchaseFinished;
	}
	
	void OnDisable() {
		Platform.UnityMessenger.eventIabPurchaseFinished -= OnIabPurchaseFinished;
	}
	
	/// <summary>
	/// A missing "NoSound" key reads as 0, so sound is on by default; any nonzero value mutes.
	/// Without an explicit target, the Canvas is looked up by name on every call. PlayOneShot
	/// layers the clip over whatever the source is playing and leaves the source's own clip
	/// unchanged.
	/// </summary>
	public void PlaySound (AudioClip clip, GameObject canvasGO = null, float volumeScale = 1) {
		int noSound = PlayerPrefs.GetInt ("NoSound");
		if (noSound == 0) {
			if (canvasGO == null)
				canvasGO = GameObject.Find ("Canvas");
			if (canvasGO != null && canvasGO.audio != null) {
				canvasGO.audio.PlayOneShot (clip, volumeScale);
			}
		}
	}

	public void PlayButtonSound () {
		PlaySound (buttonSound);
	}

	/// <summary>
	/// Stops the Canvas AudioSource; unlike PlaySound it ignores the "NoSound" setting.
	/// </summary>
	public void AudioStop (GameObject canvasGO = null) {
		if(canvasGO == null)
			canvasGO = GameObject.Find("Canvas");
		if(canvasGO != null && canvasGO.audio != null) {
			canvasGO.audio.Stop();
		}
	}
	
	/// <summary>
	/// The isPlaying check keeps repeated calls from restarting the source's clip from the
	/// beginning; this method does not consult "NoSound" either.
	/// </summary>
	public void AudioPlay (GameObject canvasGO = null) {
		if(canvasGO == null)
			canvasGO = GameObject.Find("Canvas");
		if(canvasGO != null && canvasGO.audio != null) {
			if(!canvasGO.audio.isPlaying) {
				canvasGO.audio.Play();
			}
		}
	}

	/// <summary>
	/// The component fields are set after Instantiate returns. The panel's Awake and OnEnable have
	/// already run by then, so only code from its Start onward sees contentStr, contentSp, the
	/// callback and showClose.
	/// </summary>
	public void ShowCommonPanel (string contentStr, Sprite contentSp = null, OnDialogDismiss callback = null, bool showClose = false) {
		GameObject canvasObj = GameObject.Find ("Canvas");
		GameObject panel = Instantiate (prefabCommonPanel) as GameObject;
		// Passing false as worldPositionStays keeps the prefab's local position, scale and anchors
		// relative to the Canvas, instead of preserving its world transform.
		panel.transform.SetParent (canvasObj.transform, false);
		panel.GetComponent<CommonPanel> ().contentStr = contentStr;
		panel.GetComponent<CommonPanel> ().contentSp = contentSp;
		panel.GetComponent<CommonPanel> ().delegateDismiss = callback;
		panel.GetComponent<CommonPanel> ().showClose = showClose;
	}

	public void ShowWhitePanel () {
		GameObject canvasObj = GameObject.Find ("Canvas");
		GameObject panel = Instantiate (prefabWhitePanel) as GameObject;
		panel.transform.SetParent (canvasObj.transform, false);
		// The white panel removes itself after half a second; the caller holds no reference to it.
		Destroy (panel, 0.5f);
	}

	/// <summary>
	/// A short-lived panel that lives for destroyDelay seconds. The mission flow sizes it to the
	/// delays its coroutines wait on, for example 2 seconds for an ordinary tint.
	/// </summary>
	public void ShowEmptyPanel (float destroyDelay) {
		GameObject canvasObj = GameObject.Find ("Canvas");
		GameObject panel = Instantiate (prefabEmptyPanel) as GameObject;
		panel.transform.SetParent (canvasObj.transform, false);
		Destroy (panel, destroyDelay);
	}

	/// <summary>
	/// Before parenting, localPosition equals the world position. SetParent with false then keeps
	/// that value as the local offset inside the Canvas. The scale set afterwards overrides the
	/// prefab's x and y scale and fixes z at 1. The panel is returned so the caller can destroy it
	/// later.
	/// </summary>
	public GameObject ShowHighlight (Vector3 localPos, float scaleX, float scaleY) {
		GameObject canvasObj = GameObject.Find ("Canvas");
		GameObject panel = Instantiate (prefabHighlight) as GameObject;
		panel.transform.localPosition = localPos;
		panel.transform.SetParent (canvasObj.transform, false);
		panel.transform.localScale = new Vector3 (scaleX, scaleY, 1);
		return panel;
	}

	/// <summary>
	/// Same placement order as ShowHighlight, using the semi-black prefab.
	/// </summary>
	public GameObject ShowSemiBlack (Vector3 localPos, float scaleX, float scaleY) {
		GameObject canvasObj = GameObject.Find ("Canvas");
		GameObject panel = Instantiate (prefabSemiBlack) as GameObject;
		panel.transform.localPosition = localPos;
		panel.transform.SetParent (canvasObj.transform, false);
		panel.transform.localScale = new Vector3 (scaleX, scaleY, 1);
		return panel;
	}

	/// <summary>
	/// Builds a frame of four dark strips around an open middle area. Only the top and bottom
	/// heights are scaled, by height*640/(width*960). On a 640x960 screen the factor is 1; on
	/// 640x1136 it is about 1.18, so a top of 180 becomes about 213. Left and right widths are used
	/// as given.
	/// </summary>
	public GameObject ShowSemiBlacks (float topOffset, float bottomOffset, float leftOffset, float rightOffset) {
		// Screen.width*960 is integer multiplication; the float 640f in the numerator makes the
		// division a float division.
		float verticalLen = Screen.height * 640f / (Screen.width * 960);
		topOffset *= verticalLen;
		bottomOffset *= verticalLen;
		GameObject canvasObj = GameObject.Find ("Canvas");
		GameObject containerObj = Instantiate (prefabSemiBlacks) as GameObject;
		containerObj.transform.SetParent (canvasObj.transform, false);

		GameObject topObj = Instantiate(prefabSemiBlackT) as GameObject;
		topObj.transform.SetParent (containerObj.transform, false);
		// The size is set along the vertical axis with the prefab's existing anchors, so only the
		// strip's height changes.
		topObj.GetComponent<RectTransform>().SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, topOffset);

		GameObject bottomObj = Instantiate(prefabSemiBlackB) as GameObject;
		bottomObj.transform.SetParent (containerObj.transform, false);
		bottomObj.GetComponent<RectTransform>().SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, bottomOffset);

		GameObject leftObj = Instantiate(prefabSemiBlackL) as GameObject;
		leftObj.transform.SetParent (containerObj.transform, false);
		RectTransform leftRect = leftObj.GetComponent<RectTransform>();
		leftRect.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, leftOffset);
		// offsetMin.y and offsetMax.y pull the left strip's bottom and top edges in by the scaled
		// bottom and top heights, so it sits between the two horizontal strips rather than over
		// them.
		leftRect.offsetMin = new Vector2 (leftRect.offsetMin.x, bottomOffset);
		leftRect.offsetMax = new Vector2 (leftRect.offsetMax.x, -topOffset);

		GameObject rightObj = Instantiate(prefabSemiBlackR) as GameObject;
		rightObj.transform.SetParent (containerObj.transform, false);
		RectTransform rightRect = rightObj.GetComponent<RectTransform>();
		rightRect.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, rightOffset);
		// The same vertical inset as the left strip, applied to the right strip.
		rightRect.offsetMin = new Vector2 (rightRect.offsetMin.x, bottomOffset);
		rightRect.offsetMax = new Vector2 (rightRect.offsetMax.x, -topOffset);
		
		return containerObj;
	}

	/// <summary>
	/// Unlike the other panels, this one is not parented to the Canvas here; Exit.Show is called on
	/// it directly.
	/// </summary>
	public void ShowExit (bool isLong) {
		GameObject panel = Instantiate (isLong ? prefabExitL : prefabExit) as GameObject;
		Exit exit = panel.GetComponent<Exit> ();
		exit.Show ();
	}

	/// <summary>
	/// The flop panel prefab is loaded by name from a Resources folder on each call rather than
	/// taken from an inspector field.
	/// </summary>
	public void ShowFlop (FlopType type, OnFlopFinish callback) {
		GameObject canvasObj = GameObject.Find ("Canvas");
		GameObject panel = Instantiate (Resources.Load ("FlopPanel", typeof(GameObject))) as GameObject;
		panel.transform.SetParent (canvasObj.transform, false);
		panel.GetComponent<FlopPanel> ().type = type;
		panel.GetComponent<FlopPanel> ().callback = callback;
	}

	/// <summary>
	/// Callback type handed to panels and run by them; it is invoked outside this file.
	/// </summary>
	public delegate void OnClosePopBox ();

	public void ShowShop (SingleShopType shopType = SingleShopType.Prop, OnClosePopBox callback = null, bool isGuide = false) {
		GameObject canvasObj = GameObject.Find ("Canvas");
		GameObject panel = Instantiate (prefabShop) as GameObject;
		panel.transform.SetParent (canvasObj.transform, false);
		panel.GetComponent<SingleShop> ().shopType = shopType;
		panel.GetComponent<SingleShop> ().callback = callback;
		panel.GetComponent<SingleShop> ().isGuide = isGuide;
	}

	public void ShowBuyProp (PropType propType = PropType.Bomb, OnClosePopBox callback = null) {
		GameObject canvasObj = GameObject.Find ("Canvas");
		GameObject panel = Instantiate (prefabBuyProp) as GameObject;
		panel.transform.SetParent (canvasObj.transform, false);
		panel.GetComponent<BuyPropPanel> ().propType = propType;
		panel.GetComponent<BuyPropPanel> ().callback = callback;
	}

	/// <summary>
	/// The long layout is used whenever SaNativeDlg.HasNativeAd(true) is true at the moment of the
	/// call.
	/// </summary>
	public void ShowPause () {
		GameObject canvasObj = GameObject.Find ("Canvas");
		GameObject panel = Instantiate (SaNativeDlg.HasNativeAd(true) ? prefabPauseL : prefabPause) as GameObject;
		panel.transform.SetParent (canvasObj.transform, false);
	}

	public void ShowWin (int star, bool isLong = false) {
		GameObject canvasObj = GameObject.Find ("Canvas");
		GameObject panel = Instantiate (isLong ? prefabWinL : prefabWin) as GameObject;
		panel.transform.SetParent (canvasObj.transform, false);
		panel.GetComponent<Win>().star = star;
	}

	/// <summary>
	/// The reborn price comes from SingleManager and is written into the child at
	/// "popBox/needBg/num". If that path is absent, Find returns null and the GetComponent call
	/// throws.
	/// </summary>
	public void ShowLose (bool isLong = false) {
		GameObject canvasObj = GameObject.Find ("Canvas");
		GameObject panel = Instantiate (isLong ? prefabLoseL : prefabLose) as GameObject;
		panel.transform.SetParent (canvasObj.transform, false);
		panel.transform.Find("popBox/needBg/num").GetComponent<ArtText>().text = SingleManager.Instance.GetRebornPrice ().ToString ();
	}

	public void ShowBorn (OnDialogDismiss callback) {
		GameObject canvasObj = GameObject.Find ("Canvas");
		GameObject panel = Instantiate (SaNativeDlg.HasNativeAd(true) ? prefabBornL : prefabBorn) as GameObject;
		panel.transform.SetParent (canvasObj.transform, false);
		panel.GetComponent<BornPanel> ().delegateDismiss = callback;
	}

	public void ShowReborn (bool isGuide = false, bool isLong = false) {
		GameObject canvasObj = GameObject.Find ("Canvas");
		GameObject panel = Instantiate (isLong ? prefabRebornL : prefabReborn) as GameObject;
		panel.transform.SetParent (canvasObj.transform, false);
		panel.GetComponent<RebornPanel> ().isGuide = isGuide;
	}

	/// <summary>
	/// Global.SetNeedData fills both need counts and types by ref and sets the two icon images.
	/// When the second count is 0, the first row is re-centred and the whole second row is hidden.
	/// For example, counts 3 and 0 show a single row whose number reads "*3" at x=120.
	/// </summary>
	public void ShowHint () {
		GameObject canvasObj = GameObject.Find ("Canvas");
		GameObject panel = Instantiate (prefabHint) as GameObject;
		panel.transform.SetParent (canvasObj.transform, false);

		int needNum1 = 0;
		int needNum2 = 0;
		NeedType propType1 = NeedType.None;
		NeedType propType2 = NeedType.None;

		Image needImg1 = panel.transform.Find("dialog/icon1").GetComponent<Image>();
		Image needImg2 = panel.transform.Find("dialog/icon2").GetComponent<Image>();
		Global.SetNeedData (ref needNum1, ref propType1, needImg1, ref needNum2, ref propType2, needImg2);

		panel.transform.Find("dialog/num1").GetComponent<ArtText>().text = "*" + needNum1;
		panel.transform.Find("dialog/num2").GetComponent<ArtText>().text = "*" + needNum2;

		if(needNum2 == 0) {
			panel.transform.Find("dialog/text1").localPosition = new Vector3(-100, 30, 0);
			panel.transform.Find("dialog/icon1").localPosition = new Vector3(20, 30, 0);
			panel.transform.Find("dialog/num1").localPosition = new Vector3(120, 30, 0);
			panel.transform.Find("dialog/text2").gameObject.SetActive(false);
			panel.transform.Find("dialog/icon2").gameObject.SetActive(false);
			panel.transform.Find("dialog/num2").gameObject.SetActive(false);
		}
	}

	public void ShowRetry (bool isLong = false) {
		GameObject canvasObj = GameObject.Find ("Canvas");
		GameObject panel = Instantiate (isLong ? prefabRetryL : prefabRetry) as GameObject;
		panel.transform.SetParent (canvasObj.transform, false);
	}

	/// <summary>
	/// isLong is set from a second HasNativeAd(true) call, matching the check that chose the
	/// prefab. The panel is returned so the caller can adjust it further.
	/// </summary>
	public GameObject ShowTarget (bool showClose = true, bool closeGotoMap = false, bool isRetry = false) {
		GameObject canvasObj = GameObject.Find ("Canvas");
		GameObject panel = Instantiate (SaNativeDlg.HasNativeAd(true) ? prefabTargetL : prefabTarget) as GameObject;
		panel.transform.SetParent (canvasObj.transform, false);
		panel.transform.Find("popBox/close").gameObject.SetActive (showClose);
		panel.transform.Find("popBox/levelNO").GetComponent<ArtText>().text = Global.GetLevelString();
		panel.GetComponent<Target> ().closeGotoMap = closeGotoMap;
		panel.GetComponent<Target> ().isRetry = isRetry;
		panel.GetComponent<Target> ().isLong = SaNativeDlg.HasNativeAd(true);
		return panel;
	}

	public void ShowTargetBox (string skinName) {
		GameObject canvasObj = GameObject.Find ("Canvas");
		GameObject panel = Instantiate (prefabTargetBox) as GameObject;
		panel.transform.SetParent (canvasObj.transform, false);
		panel.GetComponent<TargetBoxPanel> ().skinName = skinName;
	}

	/// <summary>
	/// With showClose false the mission list runs in guided mode: the close button is hidden, the
	/// finger is shown and scrolling is disabled. A semi-black frame with top 180 and bottom 560,
	/// scaled, and guide note 12 are added, and the note is raised by the ad height when the map
	/// shows a banner.
	/// </summary>
	public void ShowMission (bool showClose = true) {
		GameObject canvasObj = GameObject.Find ("Canvas");
		GameObject panel = Instantiate (prefabMission) as GameObject;
		panel.transform.SetParent (canvasObj.transform, false);
		panel.transform.Find("popBox/close").gameObject.SetActive (showClose);
		panel.transform.Find("popBox/finger").gameObject.SetActive (!showClose);
		panel.transform.Find("popBox/panel").GetComponent<ScrollRect>().enabled = showClose;
		if(!showClose) {
			GameObject semiBlacksObj = ShowSemiBlacks (180, 560, 0, 0);
			// The name is what GuideNote12End looks up under the Canvas to remove the frame once
			// the note closes.
			semiBlacksObj.name = "semiBlacks";
			ShowGuideNote (12, GuideNote12End, Global.IsMapShowBanner () ? DDJni.GetAdHeight () : 0);
		}
	}

	/// <summary>
	/// Runs as the close callback of guide note 12 and destroys the frame created in ShowMission.
	/// </summary>
	void GuideNote12End () {
		GameObject canvasObj = GameObject.Find ("Canvas");
		GameObject semiBlacksObj = canvasObj.transform.Find("semiBlacks").gameObject;
		if (semiBlacksObj != null) {
			Destroy(semiBlacksObj);
		}
	}

	public delegate void OnDialogFinish (int missionNO);
	
	/// <summary>
	/// Global.isShowingDialog is raised before the panel exists, so ShowBubbleDialog stays
	/// suppressed from this point; this method does not clear the flag.
	/// </summary>
	public void ShowDialog (int[] dialogNOs, OnDialogFinish callback = null, int missionNO = 0) {
		Global.isShowingDialog = true;
		GameObject canvasObj = GameObject.Find ("Canvas");
		GameObject panel = Instantiate (prefabDialog) as GameObject;
		panel.transform.SetParent (canvasObj.transform, false);
		panel.GetComponent<Dialog> ().dialogNOs = dialogNOs;
		panel.GetComponent<Dialog> ().callback = callback;
		panel.GetComponent<Dialog> ().missionNO = missionNO;
	}

	/// <summary>
	/// At most one bubble is shown at a time. GameObject.Find("bubbleDialog") finds only an active
	/// object with that name, which is why the new panel is renamed below: the next call can then
	/// detect it.
	/// </summary>
	public void ShowBubbleDialog (GameResult result = GameResult.None) {
		if (!Global.isShowingDialog && GameObject.Find ("bubbleDialog") == null) {
			GameObject canvasObj = GameObject.Find ("Canvas");
			GameObject panel = Instantiate (prefabBubbleDialog) as GameObject;
			panel.transform.SetParent (canvasObj.transform, false);
			panel.name = "bubbleDialog";
			panel.GetComponent<BubbleDialog>().result = result;
		}
	}

	public void ShowGetCoin () {
		GameObject canvasObj = GameObject.Find ("Canvas");
		GameObject panel = Instantiate (prefabGetCoin) as GameObject;
		panel.transform.SetParent (canvasObj.transform, false);
	}

	/// <summary>
	/// When the player closes the message, ShowBuyCoinCallback receives the button name and opens
	/// the coin shop only for "ok".
	/// </summary>
	public void ShowNotEnoughCoin () {
		ShowCommonPanel ("Gold coin is insufficient, please purchase gold coins first.", null, ShowBuyCoinCallback, true);
	}

	/// <summary>
	/// Adapter whose parameter list lets it be passed as the OnDialogDismiss callback; it forwards
	/// to ShowBuyCoin without a close callback.
	/// </summary>
	public void ShowBuyCoinCallback (UIDialog dialog = null, string button = "ok") {
		ShowBuyCoin (dialog, button);
	}

	public void ShowBuyCoin (UIDialog dialog = null, string button = "ok", OnClosePopBox callback = null) {
		// Any button other than "ok", such as a close, leaves without showing anything.
		if (button == "ok") {
			GameObject canvasObj = GameObject.Find ("Canvas");
			GameObject panel = Instantiate (prefabBuyCoin) as GameObject;
			panel.transform.SetParent (canvasObj.transform, false);
			panel.GetComponent<BuyCoinPanel> ().callback = callback;
		}
	}

	public void ShowFreeCoin () {
		GameObject canvasObj = GameObject.Find ("Canvas");
		GameObject panel = Instantiate (SaNativeDlg.HasNativeAd(true) ? prefabFreeCoinL : prefabFreeCoin) as GameObject;
		panel.transform.SetParent (canvasObj.transform, false);
	}

	public void ShowGetLife () {
		GameObject canvasObj = GameObject.Find ("Canvas");
		GameObject panel = Instantiate (prefabGetLife) as GameObject;
		panel.transform.SetParent (canvasObj.transform, false);
	}

	public void ShowBuyLife () {
		GameObject canvasObj = GameObject.Find ("Canvas");
		GameObject panel = Instantiate (SaNativeDlg.HasNativeAd(true) ? prefabBuyLifeL : prefabBuyLife) as GameObject;
		panel.transform.SetParent (canvasObj.transform, false);
	}

	public void ShowFreeLife () {
		GameObject canvasObj = GameObject.Find ("Canvas");
		GameObject panel = Instantiate (SaNativeDlg.HasNativeAd(true) ? prefabFreeLifeL : prefabFreeLife) as GameObject;
		panel.transform.SetParent (canvasObj.transform, false);
	}

	public void ShowEnterName () {
		GameObject canvasObj = GameObject.Find ("Canvas");
		GameObject panel = Instantiate (prefabEnterName) as GameObject;
		panel.transform.SetParent (canvasObj.transform, false);
	}

	/// <summary>
	/// Waits dt seconds and then moves the rect. The coroutine belongs to this manager, so it ends
	/// without moving anything if this GameObject is destroyed or deactivated first.
	/// </summary>
	IEnumerator _ReseRectPos(RectTransform rect, Vector2 pos, float dt) {
		yield return new WaitForSeconds(dt);
		rect.anchoredPosition = pos;
	}
	public void ReseRectPos(RectTransform rect, Vector2 pos, float dt) {
		StartCoroutine (_ReseRectPos (rect, pos, dt));
	}

	/// <summary>
	/// offsetY shifts the child "dialog" vertically, and its x is forced to 0. For example, an
	/// anchored y of -200 with an offset of 100 gives (0, -100). Callers pass the ad height so the
	/// note clears a banner.
	/// </summary>
	public void ShowGuideNote (int guideNoteNO, OnClosePopBox callback = null, float offsetY = 0f) {
		GameObject canvasObj = GameObject.Find ("Canvas");
		GameObject panel = Instantiate (prefabGuideNote) as GameObject;
		panel.transform.SetParent (canvasObj.transform, false);
		panel.GetComponent<GuideNotePanel> ().guideNoteNO = guideNoteNO;
		panel.GetComponent<GuideNotePanel> ().callback = callback;
		RectTransform rect = panel.transform.Find("dialog").GetComponent<RectTransform>();
		rect.anchoredPosition = new Vector2(0, rect.anchoredPosition.y + offsetY);
	}

	/// <summary>
	/// The Canvas is looked up after the wait, so the panel joins whichever Canvas is active when
	/// the delay ends.
	/// </summary>
	IEnumerator _ShowGuideLevel (int level, float delay) {
		yield return new WaitForSeconds (delay);
		GameObject canvasObj = GameObject.Find ("Canvas");
		GameObject panel = Instantiate (prefabGuideLevel) as GameObject;
		panel.transform.SetParent (canvasObj.transform, false);
		panel.GetComponent<GuideLevel> ().guideLevel = level;
	}

	public void ShowGuideLevel (int level, float delay = 0f) {
		StartCoroutine (_ShowGuideLevel (level, delay));
	}

	/// <summary>
	/// Turns on the Canvas's "semiBlack" overlay and the star button arrow. SetAsLastSibling makes
	/// the star button draw above the overlay, because later UI siblings render on top. Guide note
	/// 11 then opens, and closing it runs _ShowGuideMission1.
	/// </summary>
	public void ShowGuideMission1 () {
		GameObject canvasObj = GameObject.Find ("Canvas");
		canvasObj.transform.Find("semiBlack").gameObject.SetActive (true);
		canvasObj.transform.Find("starButton/arrow").gameObject.SetActive (true);
		canvasObj.transform.Find("starButton").SetAsLastSibling ();
		ShowGuideNote (11, _ShowGuideMission1, Global.IsMapShowBanner () ? DDJni.GetAdHeight () : 0);
	}
	/// <summary>
	/// Opens the first mission guide panel and hides the overlay and arrow that ShowGuideMission1
	/// turned on.
	/// </summary>
	void _ShowGuideMission1 () {
		GameObject canvasObj = GameObject.Find ("Canvas");
		GameObject panel = Instantiate (prefabGuideMission1) as GameObject;
		panel.transform.SetParent (canvasObj.transform, false);
		canvasObj.transform.Find("semiBlack").gameObject.SetActive (false);
		canvasObj.transform.Find("starButton/arrow").gameObject.SetActive (false);
	}

	public void ShowUnlockShield (OnClosePopBox callback = null) {
		GameObject canvasObj = GameObject.Find ("Canvas");
		GameObject panel = Instantiate (prefabUnlockShield) as GameObject;
		panel.transform.SetParent (canvasObj.transform, false);
		panel.GetComponent<UnlockProp> ().callback = callback;
	}

	public void ShowUnlockAddTime (OnClosePopBox callback = null) {
		GameObject canvasObj = GameObject.Find ("Canvas");
		GameObject panel = Instantiate (prefabUnlockAddTime) as GameObject;
		panel.transform.SetParent (canvasObj.transform, false);
		panel.GetComponent<UnlockProp> ().callback = callback;
	}

	public void ShowPropNote (PropNoteType noteType, OnClosePopBox callback = null) {
		GameObject canvasObj = GameObject.Find ("Canvas");
		GameObject panel = Instantiate (prefabPropNote) as GameObject;
		panel.transform.SetParent (canvasObj.transform, false);
		panel.GetComponent<PropNotePanel> ().noteType = noteType;
		panel.GetComponent<PropNotePanel> ().callback = callback;
	}

	IEnumerator _SpawnLightBall (float delay) {
		yield return new WaitForSeconds (delay);
		GameObject canvasObj = GameObject.Find ("Canvas");
		GameObject panel = Instantiate (prefabLightBall) as GameObject;
		panel.transform.SetParent (canvasObj.transform, false);
	}

	public void SpawnLightBall (float delay = 0f) {
		StartCoroutine (_SpawnLightBall (delay));
	}

	/// <summary>
	/// Does nothing unless the loaded scene is named "singleLevel".
	/// </summary>
	public void SpawnFlyCoin () {
		if (Application.loadedLevelName == "singleLevel") {
			GameObject canvasObj = GameObject.Find ("Canvas");
			GameObject panel = Instantiate (prefabFlyCoin) as GameObject;
			panel.transform.SetParent (canvasObj.transform, false);
		}
	}
	
	public void SpawnFlyHeart () {
		if (Application.loadedLevelName == "singleLevel") {
			GameObject canvasObj = GameObject.Find ("Canvas");
			GameObject panel = Instantiate (prefabFlyHeart) as GameObject;
			panel.transform.SetParent (canvasObj.transform, false);
		}
	}

	/// <summary>
	/// With missionNO 0, the default, every finished mission is simply redrawn in its final state.
	/// With a positive number, that mission's tint plays and an empty panel lasts the returned
	/// delay; _RefreshMission continues after it. The caller must already have stored
	/// "MissionFinish"+n as 1, otherwise the tint block is skipped and the delay is 0.
	/// </summary>
	public void RefreshMission (int missionNO = 0) {
		float animDelay = DoMissionTint (missionNO);
		if(missionNO > 0) {
			ShowEmptyPanel(animDelay);
			StartCoroutine (_RefreshMission (missionNO, animDelay));
		}
	}
	
	/// <summary>
	/// Works on two layers: the map content under "Canvas0", which holds the backgrounds and is
	/// scrolled, and the one under "Canvas", which holds foreground pieces such as the bridge. Each
	/// mission from 1 to 20 with a finish flag of 1, or the forced one, is handled in turn. The
	/// mission equal to missionNO scrolls the content to a fixed position and gets a TintAction;
	/// every other qualifying mission is set straight to its finished look. The return value comes
	/// only from the matching mission: 2 for a tint, 2.7 with smoke, 0 if nothing matched.
	/// </summary>
	private float DoMissionTint (int missionNO, bool force = false) {
		Transform mapPanel0 = GameObject.Find("Canvas0/mapPanel/content").transform;
		Transform mapPanel = GameObject.Find("Canvas/mapPanel/content").transform;
		RectTransform trans = mapPanel0.GetComponent<RectTransform>();
		Transform bgMap1 = mapPanel0.Find ("map1");
		Transform fgMap1 = mapPanel.Find ("map1");
		Transform bgMap2 = mapPanel0.Find ("map2");
		float animDelay = 0f;

		// The key is built by concatenation, so "MissionFinish" + 1 reads "MissionFinish1". The
		// force clause lets ActivateMission tint a mission whose finish flag is still 0.
		if (PlayerPrefs.GetInt ("MissionFinish" + 1) == 1 || (missionNO == 1 && force)) {
			if (missionNO == 1) {
				trans.anchoredPosition = new Vector2 (0, 0);
				bgMap1.gameObject.AddComponent<TintAction> ();
				GameObject badObj = bgMap1.Find("bg_floorBad").gameObject;
				badObj.AddComponent<TintAction> ();
				animDelay = 2f;
			} else {
				int fin10 = PlayerPrefs.GetInt ("MissionFinish" + 10);
				// Once mission 1 is done, map1's background depends on whether mission 10 is also
				// finished.
				bgMap1.GetComponent<Image>().sprite = fin10 == 1 ? map1_goodBg_2 : map1_goodBg_1;
				GameObject badObj = bgMap1.Find("bg_floorBad").gameObject;
				badObj.SetActive (false);
			}
		}
		if (PlayerPrefs.GetInt ("MissionFinish" + 2) == 1 || (missionNO == 2 && force)) {
			GameObject badObj = bgMap1.Find("bg_treeRedBad").gameObject;
			if (missionNO == 2) {
				trans.anchoredPosition = new Vector2 (0, -320);
				badObj.AddComponent<TintAction> ();
				animDelay = 2f;
			} else {
				badObj.SetActive (false);
				for (int i = 1; i <= 5; i++) {
					GameObject goodObj = bgMap1.Find("bg_treeRedGood" + i).gameObject;
					goodObj.SetActive (true);
				}
			}
		}
		
		if (PlayerPrefs.GetInt ("MissionFinish" + 3) == 1 || (missionNO == 3 && force)) {
			GameObject badObj = bgMap1.Find("bg_deerBad").gameObject;
			GameObject smokeObj = bgMap1.Find("bg_deerSmoke").gameObject;
			GameObject goodObj = bgMap1.Find("bg_deerGood").gameObject;
			if (missionNO == 3) {
				trans.anchoredPosition = new Vector2 (0, -80);
				badObj.AddComponent<TintAction> ();
				// A forced call only tints. The normal completion path also schedules _ShowSmoke
				// at 2 seconds and returns 0.7 + 2 = 2.7, so the refresh after it starts once the
				// smoke has begun.
				if (force) {
					animDelay = 2f;
				} else {
					StartCoroutine (_ShowSmoke (missionNO, 2f));
					animDelay = 0.7f + 2f;
				}
			} else {
				badObj.SetActive (false);
				smokeObj.SetActive (false);
				goodObj.SetActive (true);
				goodObj.GetComponent<DeerSpine>().isStart = true;
			}
		}

		if (PlayerPrefs.GetInt ("MissionFinish" + 4) == 1 || (missionNO == 4 && force)) {
			GameObject badObj = bgMap1.Find("bg_lakeBad").gameObject;
			GameObject goodObj = bgMap1.Find("bg_lakeGood").gameObject;
			if (missionNO == 4) {
				trans.anchoredPosition = new Vector2 (0, 0);
				badObj.AddComponent<TintAction> ();
				animDelay = 2f;
			} else {
				badObj.SetActive (false);
				goodObj.SetActive (true);
			}
		}

		if (PlayerPrefs.GetInt ("MissionFinish" + 5) == 1 || (missionNO == 5 && force)) {
			GameObject badObj = bgMap1.Find("bg_fishBad").gameObject;
			GameObject smokeObj = bgMap1.Find("bg_fishSmoke").gameObject;
			GameObject goodObj = bgMap1.Find("bg_fishGood").gameObject;
			if (missionNO == 5) {
				trans.anchoredPosition = new Vector2 (0, 0);
				badObj.AddComponent<TintAction> ();
				if (force) {
					animDelay = 2f;
				} else {
					StartCoroutine (_ShowSmoke (missionNO, 2f));
					animDelay = 0.7f + 2f;
				}
			} else {
				badObj.SetActive (false);
				smokeObj.SetActive (false);
				goodObj.SetActive (true);
			}
		}

		if (PlayerPrefs.GetInt ("MissionFinish" + 6) == 1 || (missionNO == 6 && force)) {
			GameObject badObj = fgMap1.Find("fg_bridgeBad").gameObject;
			GameObject goodObj = bgMap1.Find("bg_bridgeGood").gameObject;
			if (missionNO == 6) {
				trans.anchoredPosition = new Vector2 (0, -480);
				badObj.AddComponent<TintAction> ();
				animDelay = 2f;
			} else {
				badObj.SetActive (false);
				goodObj.SetActive (true);
			}
		}

		if (PlayerPrefs.GetInt ("MissionFinish" + 7) == 1 || (missionNO == 7 && force)) {
			// Mission 7 only scrolls the map and adds no tint, so its returned delay stays 0.
			// _RefreshMission then continues after a zero-second wait.
			if (missionNO == 7) {
				trans.anchoredPosition = new Vector2 (0, -480);
			} else {
				GameObject goodObj = fgMap1.Find("fg_dandelion").gameObject;
				goodObj.SetActive (true);
			}
		}

		if (PlayerPrefs.GetInt ("MissionFinish" + 8) == 1 || (missionNO == 8 && force)) {
			if (missionNO == 8) {
				trans.anchoredPosition = new Vector2 (0, -540);
				for (int i = 1; i <= 5; i++) {
					GameObject badObj = bgMap1.Find("bg_treeYellowBad" + i).gameObject;
					badObj.AddComponent<TintAction> ();
				}
				animDelay = 2f;
			} else {
				for (int i = 1; i <= 5; i++) {
					GameObject badObj = bgMap1.Find("bg_treeYellowBad" + i).gameObject;
					GameObject goodObj = bgMap1.Find("bg_treeYellowGood" + i).gameObject;
					badObj.SetActive (false);
					goodObj.SetActive (true);
				}
			}
		}

		if (PlayerPrefs.GetInt ("MissionFinish" + 9) == 1 || (missionNO == 9 && force)) {
			if (missionNO == 9) {
				trans.anchoredPosition = new Vector2 (0, -480);
				for (int i = 1; i <= 8; i++) {
					GameObject badObj = bgMap1.Find("bg_flowerBad" + i).gameObject;
					badObj.AddComponent<TintAction> ();
				}
				animDelay = 2f;
			} else {
				for (int i = 1; i <= 8; i++) {
					GameObject badObj = bgMap1.Find("bg_flowerBad" + i).gameObject;
					GameObject goodObj = bgMap1.Find("bg_flowerGood" + i).gameObject;
					badObj.SetActive (false);
					goodObj.SetActive (true);
				}
			}
		}
		
		if (PlayerPrefs.GetInt ("MissionFinish" + 10) == 1 || (missionNO == 10 && force)) {
			// Mission 10 tints the whole map2 object rather than a child piece.
			if (missionNO == 10) {
				trans.anchoredPosition = new Vector2 (0, -1520);
				bgMap2.gameObject.AddComponent<TintAction> ();
				animDelay = 2f;
			} else {
				bgMap2.GetComponent<Image>().sprite = map2_goodBg;
			}
		}

		if (PlayerPrefs.GetInt ("MissionFinish" + 11) == 1 || (missionNO == 11 && force)) {
			if (missionNO == 11) {
				trans.anchoredPosition = new Vector2 (0, -1920);
				for (int i = 1; i <= 6; i++) {
					GameObject badObj = bgMap2.Find("bg_treeBad" + i).gameObject;
					badObj.AddComponent<TintAction> ();
				}
				animDelay = 2f;
			} else {
				for (int i = 1; i <= 6; i++) {
					GameObject badObj = bgMap2.Find("bg_treeBad" + i).gameObject;
					GameObject goodObj = bgMap2.Find("bg_treeGood" + i).gameObject;
					badObj.SetActive (false);
					goodObj.SetActive (true);
				}
			}
		}

		if (PlayerPrefs.GetInt ("MissionFinish" + 12) == 1 || (missionNO == 12 && force)) {
			GameObject badObj = bgMap2.Find("bg_pyramidBad1").gameObject;
			GameObject goodObj = bgMap2.Find("bg_pyramidGood1").gameObject;
			if (missionNO == 12) {
				trans.anchoredPosition = new Vector2 (0, -2720);
				badObj.AddComponent<TintAction> ();
				animDelay = 2f;
			} else {
				badObj.SetActive (false);
				goodObj.SetActive (true);
			}
		}
		
		if (PlayerPrefs.GetInt ("MissionFinish" + 13) == 1 || (missionNO == 13 && force)) {
			GameObject badObj = bgMap2.Find("bg_pyramidBad2").gameObject;
			GameObject goodObj = bgMap2.Find("bg_pyramidGood2").gameObject;
			if (missionNO == 13) {
				trans.anchoredPosition = new Vector2 (0, -2720);
				badObj.AddComponent<TintAction> ();
				animDelay = 2f;
			} else {
				badObj.SetActive (false);
				goodObj.SetActive (true);
			}
		}

		if (PlayerPrefs.GetInt ("MissionFinish" + 14) == 1 || (missionNO == 14 && force)) {
			GameObject badObj = bgMap2.Find("bg_lionBad").gameObject;
			GameObject smokeObj = bgMap2.Find("bg_lionSmoke").gameObject;
			GameObject goodObj = bgMap2.Find("bg_lionGood").gameObject;
			if (missionNO == 14) {
				trans.anchoredPosition = new Vector2 (0, -2120);
				badObj.AddComponent<TintAction> ();
				if (force) {
					animDelay = 2f;
				} else {
					StartCoroutine (_ShowSmoke (missionNO, 2f));
					animDelay = 0.7f + 2f;
				}
			} else {
				badObj.SetActive (false);
				smokeObj.SetActive (false);
				goodObj.SetActive (true);
			}
		}

		if (PlayerPrefs.GetInt ("MissionFinish" + 15) == 1 || (missionNO == 15 && force)) {
			GameObject badObj = bgMap2.Find("bg_poolBad").gameObject;
			GameObject smokeObj = bgMap2.Find("bg_poolSmoke").gameObject;
			GameObject goodObj = bgMap2.Find("bg_poolGood").gameObject;
			if (missionNO == 15) {
				trans.anchoredPosition = new Vector2 (0, -1520);
				badObj.AddComponent<TintAction> ();
				if (force) {
					animDelay = 2f;
				} else {
					StartCoroutine (_ShowSmoke (missionNO, 2f));
					animDelay = 0.7f + 2f;
				}
			} else {
				badObj.SetActive (false);
				smokeObj.SetActive (false);
				goodObj.SetActive (true);
			}
		}

		if (PlayerPrefs.GetInt ("MissionFinish" + 16) == 1 || (missionNO == 16 && force)) {
			GameObject badObj = bgMap2.Find("bg_gardenBad").gameObject;
			GameObject goodObj1 = bgMap2.Find("bg_gardenGood1").gameObject;
			GameObject goodObj2 = bgMap2.Find("bg_gardenGood2").gameObject;
			if (missionNO == 16) {
				trans.anchoredPosition = new Vector2 (0, -1520);
				badObj.AddComponent<TintAction> ();
				animDelay = 2f;
			} else {
				badObj.SetActive (false);
				goodObj1.SetActive (true);
				goodObj2.SetActive (true);
			}
		}

		if (PlayerPrefs.GetInt ("MissionFinish" + 17) == 1 || (missionNO == 17 && force)) {
			// Like mission 10, mission 17 tints the entire map2 object; its finished state only
			// turns on bg_floorGood.
			if (missionNO == 17) {
				trans.anchoredPosition = new Vector2 (0, -1520);
				bgMap2.gameObject.AddComponent<TintAction> ();
				animDelay = 2f;
			} else {
				GameObject goodObj = bgMap2.Find("bg_floorGood").gameObject;
				goodObj.SetActive (true);
			}
		}

		if (PlayerPrefs.GetInt ("MissionFinish" + 18) == 1 || (missionNO == 18 && force)) {
			if (missionNO == 18) {
				trans.anchoredPosition = new Vector2 (0, -1420);
				for (int i = 1; i <= 5; i++) {
					GameObject badObj = bgMap2.Find("bg_camelBad" + i).gameObject;
					badObj.AddComponent<TintAction> ();
				}
				animDelay = 2f;
			} else {
				for (int i = 1; i <= 5; i++) {
					GameObject badObj = bgMap2.Find("bg_camelBad" + i).gameObject;
					GameObject goodObj = bgMap2.Find("bg_camelGood" + i).gameObject;
					badObj.SetActive (false);
					goodObj.SetActive (true);
				}
			}
		}

		if (PlayerPrefs.GetInt ("MissionFinish" + 19) == 1 || (missionNO == 19 && force)) {
			if (missionNO == 19) {
				trans.anchoredPosition = new Vector2 (0, -1920);
				for (int i = 1; i <= 7; i++) {
					GameObject badObj = bgMap2.Find("bg_cactusBad" + i).gameObject;
					badObj.AddComponent<TintAction> ();
				}
				animDelay = 2f;
			} else {
				// The finished state hides 7 bad cacti but shows 10 good ones, and _RefreshMission
				// animates all 10.
				for (int i = 1; i <= 7; i++) {
					GameObject badObj = bgMap2.Find("bg_cactusBad" + i).gameObject;
					badObj.SetActive (false);
				}
				for (int i = 1; i <= 10; i++) {
					GameObject goodObj = bgMap2.Find("bg_cactusGood" + i).gameObject;
					goodObj.SetActive (true);
				}
			}
		}

		if (PlayerPrefs.GetInt ("MissionFinish" + 20) == 1 || (missionNO == 20 && force)) {
			GameObject badObj = bgMap2.Find("bg_boxBad").gameObject;
			GameObject goodObj = bgMap2.Find("bg_boxGood").gameObject;
			if (missionNO == 20) {
				trans.anchoredPosition = new Vector2 (0, -2520);
				badObj.AddComponent<TintAction> ();
				animDelay = 2f;
			} else {
				badObj.SetActive (false);
				goodObj.SetActive (true);
			}
		}
		// Copies map1's background position onto the foreground map1, so that pieces on the two
		// canvases stay aligned.
		fgMap1.localPosition = bgMap1.localPosition;
		return animDelay;
	}

	/// <summary>
	/// Runs after the tint delay for the smoke missions 3, 5, 14 and 15; any other number does
	/// nothing. For 3 and 14 the bad object is hidden as the smoke appears. For 5 and 15 it stays
	/// visible until the later refresh turns it off. The smoke animation plays once on track 0.
	/// </summary>
	IEnumerator _ShowSmoke (int missionNO, float animDelay) {
		yield return new WaitForSeconds(animDelay);

		Transform mapPanel0 = GameObject.Find("Canvas0/mapPanel/content").transform;
		Transform bgMap1 = mapPanel0.Find ("map1");
		Transform bgMap2 = mapPanel0.Find ("map2");

		if (missionNO == 3) {
			GameObject badObj = bgMap1.Find("bg_deerBad").gameObject;
			badObj.SetActive (false);
			GameObject smokeObj = bgMap1.Find("bg_deerSmoke").gameObject;
			smokeObj.SetActive (true);
			SkeletonAnimation smokeAnim = smokeObj.GetComponent<SkeletonAnimation> ();
			smokeAnim.state.SetAnimation (0, "yan", false);
		} else if (missionNO == 5) {
			GameObject smokeObj = bgMap1.Find("bg_fishSmoke").gameObject;
			smokeObj.SetActive (true);
			SkeletonAnimation smokeAnim = smokeObj.GetComponent<SkeletonAnimation> ();
			smokeAnim.state.SetAnimation (0, "yan", false);
		} else if (missionNO == 14) {
			GameObject badObj = bgMap2.Find("bg_lionBad").gameObject;
			badObj.SetActive (false);
			GameObject smokeObj = bgMap2.Find("bg_lionSmoke").gameObject;
			smokeObj.SetActive (true);
			SkeletonAnimation smokeAnim = smokeObj.GetComponent<SkeletonAnimation> ();
			smokeAnim.state.SetAnimation (0, "yan", false);
		} else if (missionNO == 15) {
			GameObject smokeObj = bgMap2.Find("bg_poolSmoke").gameObject;
			smokeObj.SetActive (true);
			SkeletonAnimation smokeAnim = smokeObj.GetComponent<SkeletonAnimation> ();
			smokeAnim.state.SetAnimation (0, "yan", false);
		}
	}

	/// <summary>
	/// After the tint delay, RefreshMission() with no argument redraws every finished mission,
	/// including this one, in its final state. Then the newly shown objects play their Spine appear
	/// animations. AddAnimation with delay 0 queues a looping idle after each appear. dialogDelay
	/// defaults to 1 second and rises to 1.5, 2 or 2.5 for the longer animations. An empty panel
	/// covers that delay before the dialog opens.
	/// </summary>
	IEnumerator _RefreshMission(int missionNO, float animDelay) {
		yield return new WaitForSeconds(animDelay);
		RefreshMission ();
		Transform mapPanel0 = GameObject.Find("Canvas0/mapPanel/content").transform;
		Transform bgMap1 = mapPanel0.Find ("map1");
		Transform bgMap2 = mapPanel0.Find ("map2");

		float dialogDelay = 1f;
		if (missionNO == 2) {
			dialogDelay = 1f;
			for (int i = 1; i <= 5; i++) {
				GameObject goodObj = bgMap1.Find("bg_treeRedGood" + i).gameObject;
				SkeletonAnimation treeAnim = goodObj.GetComponent<SkeletonAnimation>();
				treeAnim.state.SetAnimation (0, "map_1_tree", false);
			}
		} else if (missionNO == 3) {
			dialogDelay = 1.5f;
			GameObject goodObj = bgMap1.Find("bg_deerGood").gameObject;
			SkeletonAnimation deerAnim = goodObj.GetComponent<SkeletonAnimation>();
			deerAnim.state.SetAnimation (0, "map_1_deer_appear", false);
			deerAnim.state.AddAnimation (0, "map_1_deer_stand_idle", true, 0);
		} else if (missionNO == 5) {
			GameObject goodObj = bgMap1.Find("bg_fishGood").gameObject;
			SkeletonAnimation fishAnim = goodObj.GetComponent<SkeletonAnimation>();
			fishAnim.state.SetAnimation (0, "map_1_lotus_appear", false);
			fishAnim.state.AddAnimation (0, "map_1_lotus_idle", true, 0);
		} else if (missionNO == 6) {
			GameObject goodObj = bgMap1.Find("bg_bridgeGood").gameObject;
			SkeletonAnimation bridgeAnim = goodObj.GetComponent<SkeletonAnimation>();
			bridgeAnim.state.SetAnimation (0, "map_1_bridge", false);
		} else if (missionNO == 8) {
			dialogDelay = 1f;
			for (int i = 1; i <= 5; i++) {
				GameObject goodObj = bgMap1.Find("bg_treeYellowGood" + i).gameObject;
				SkeletonAnimation treeAnim = goodObj.GetComponent<SkeletonAnimation>();
				treeAnim.state.SetAnimation (0, "map_1_tree", false);
			}
		} else if (missionNO == 9) {
			for (int i = 1; i <= 8; i++) {
				GameObject goodObj = bgMap1.Find("bg_flowerGood" + i).gameObject;
				SkeletonAnimation flowerAnim = goodObj.GetComponent<SkeletonAnimation>();
				flowerAnim.state.SetAnimation (0, "map_1_flower", false);
			}
		} else if (missionNO == 11) {
			dialogDelay = 1f;
			for (int i = 1; i <= 6; i++) {
				GameObject goodObj = bgMap2.Find("bg_treeGood" + i).gameObject;
				SkeletonAnimation treeAnim = goodObj.GetComponent<SkeletonAnimation>();
				treeAnim.state.SetAnimation (0, "map_2_tree", false);
			}
		} else if (missionNO == 12) {
			GameObject goodObj = bgMap2.Find("bg_pyramidGood1").gameObject;
			SkeletonAnimation pyramidAnim = goodObj.GetComponent<SkeletonAnimation>();
			pyramidAnim.state.SetAnimation (0, "map_2_pyramid", false);
		} else if (missionNO == 13) {
			GameObject goodObj = bgMap2.Find("bg_pyramidGood2").gameObject;
			SkeletonAnimation pyramidAnim = goodObj.GetComponent<SkeletonAnimation>();
			pyramidAnim.state.SetAnimation (0, "map_2_pyramid_gold", false);
			pyramidAnim.state.AddAnimation (0, "map_2_pyramid_gold_dile", true, 0);
		} else if (missionNO == 14) {
			dialogDelay = 2.5f;
			GameObject goodObj = bgMap2.Find("bg_lionGood").gameObject;
			SkeletonAnimation lionAnim = goodObj.GetComponent<SkeletonAnimation>();
			lionAnim.state.SetAnimation (0, "map_2_lion_appear", false);
			lionAnim.state.AddAnimation (0, "map_2_lion_idle", true, 0);
		} else if (missionNO == 15) {
			dialogDelay = 2f;
			GameObject goodObj = bgMap2.Find("bg_poolGood").gameObject;
			SkeletonAnimation poolGoodAnim = goodObj.GetComponent<SkeletonAnimation>();
			poolGoodAnim.state.SetAnimation (0, "map_2_pool_appear", false);
			poolGoodAnim.state.AddAnimation (0, "map_2_pool_idle", true, 0);
		} else if (missionNO == 16) {
			dialogDelay = 2.5f;
			GameObject goodObj1 = bgMap2.Find("bg_gardenGood1").gameObject;
			GameObject goodObj2 = bgMap2.Find("bg_gardenGood2").gameObject;
			SkeletonAnimation gardenAnim1 = goodObj1.GetComponent<SkeletonAnimation>();
			SkeletonAnimation gardenAnim2 = goodObj2.GetComponent<SkeletonAnimation>();
			gardenAnim1.state.SetAnimation (0, "map_2_garden_behind", false);
			gardenAnim2.state.SetAnimation (0, "map_2_garden_top", false);
		} else if (missionNO == 18) {
			dialogDelay = 1f;
			for (int i = 1; i <= 5; i++) {
				GameObject goodObj = bgMap2.Find("bg_camelGood" + i).gameObject;
				SkeletonAnimation camelAnim = goodObj.GetComponent<SkeletonAnimation>();
				camelAnim.state.SetAnimation (0, "map_2_camel", false);
				camelAnim.state.AddAnimation (0, "map_2_camel_idle", true, 0);
			}
		} else if (missionNO == 19) {
			for (int i = 1; i <= 10; i++) {
				GameObject goodObj = bgMap2.Find("bg_cactusGood" + i).gameObject;
				SkeletonAnimation cactiAnim = goodObj.GetComponent<SkeletonAnimation>();
				cactiAnim.state.SetAnimation (0, "map_2_cacti", false);
			}
		} else if (missionNO == 20) {
			GameObject goodObj = bgMap2.Find("bg_boxGood").gameObject;
			SkeletonAnimation boxGoodAnim = goodObj.GetComponent<SkeletonAnimation>();
			boxGoodAnim.state.SetAnimation (0, "map_2_box", false);
			boxGoodAnim.state.AddAnimation (0, "map_2_box_idle", true, 0);
		}
		ShowEmptyPanel(dialogDelay);
		StartCoroutine (_ShowDialog(missionNO, dialogDelay));
	}

	/// <summary>
	/// Picks the story dialog numbers for the finished mission and, for some missions, the mission
	/// to open afterwards, where activateNO 0 means none. The closing dialog of chapter 1, for
	/// missions 1 to 9, or chapter 2, for missions 10 to 20, is appended the first time every
	/// mission in that range is finished. For example, finishing mission 9 last gives {29, 30, 22,
	/// 31, 32} with activateNO 7.
	/// </summary>
	IEnumerator _ShowDialog (int missionNO, float dialogDelay) {
		yield return new WaitForSeconds(dialogDelay);

		List<int> dialogList = new List<int>();
		int activateNO = 0;
		if (missionNO == 1) {
			dialogList = new List<int>{5, 6, 7};
			activateNO = 2;
		} else if(missionNO == 2) {
			dialogList = new List<int>{8, 9, 25};
			activateNO = 8;
		} else if(missionNO == 3) {
			dialogList = new List<int>{11, 12};
		} else if(missionNO == 4) {
			dialogList = new List<int>{14, 15, 16};
			activateNO = 5;
		} else if(missionNO == 5) {
			dialogList = new List<int>{17, 18, 19};
			activateNO = 6;
		} else if(missionNO == 6) {
			dialogList = new List<int>{20, 21};
		} else if(missionNO == 7) {
			dialogList = new List<int>{23, 24};
		} else if(missionNO == 8) {
			dialogList = new List<int>{26, 27};
		} else if(missionNO == 9) {
			dialogList = new List<int>{29, 30, 22};
			activateNO = 7;
		} else if(missionNO == 10) {
			dialogList = new List<int>{38, 39, 58};
			activateNO = 17;
		} else if(missionNO == 11) {
			dialogList = new List<int>{41, 42};
		} else if(missionNO == 12) {
			dialogList = new List<int>{44, 45, 46};
			activateNO = 13;
		} else if(missionNO == 13) {
			dialogList = new List<int>{47, 48};
		} else if(missionNO == 14) {
			dialogList = new List<int>{50, 51};
		} else if(missionNO == 15) {
			dialogList = new List<int>{53, 54, 55};
			activateNO = 16;
		} else if(missionNO == 16) {
			dialogList = new List<int>{56, 57, 40};
			activateNO = 11;
		} else if(missionNO == 17) {
			dialogList = new List<int>{59, 60, 64};
			activateNO = 19;
		} else if(missionNO == 18) {
			dialogList = new List<int>{62, 63};
		} else if(missionNO == 19) {
			dialogList = new List<int>{65, 66};
		} else if(missionNO == 20) {
			dialogList = new List<int>{68, 69};
		}
		if (PlayerPrefs.GetInt ("ChapterEndDialog" + 1) == 0) {
			bool ok = true;
			for (int i = 1; i <= 9; i++) {
				if (PlayerPrefs.GetInt ("MissionFinish" + i) == 0) {
					ok = false;
					break;
				}
			}
			if (ok) {
				// The flag is stored before the dialog plays, so later completions do not append
				// the chapter-end lines again.
				PlayerPrefs.SetInt ("ChapterEndDialog" + 1, 1);
				dialogList.Add (31);
				dialogList.Add (32);
			}
		}

		if (PlayerPrefs.GetInt ("ChapterEndDialog" + 2) == 0) {
			bool ok = true;
			for (int i = 10; i <= 20; i++) {
				if (PlayerPrefs.GetInt ("MissionFinish" + i) == 0) {
					ok = false;
					break;
				}
			}
			if (ok) {
				PlayerPrefs.SetInt ("ChapterEndDialog" + 2, 1);
				dialogList.Add (70);
				dialogList.Add (71);
			}
		}

		// A mission number outside 1 to 20 with no chapter ending leaves the list empty, and no
		// dialog opens.
		if (dialogList.Count > 0) {
			// ActivateMission is handed to the Dialog as its finish callback, with activateNO as
			// the mission number it carries.
			ShowDialog(dialogList.ToArray(), ActivateMission, activateNO);
		}
	}

	/// <summary>
	/// A value of 0 does nothing. Otherwise the mission's "MissionOpen" flag is stored and
	/// listeners refresh the Stars UI. DoMissionTint then runs with force, so the newly opened
	/// mission's map area scrolls into view and tints even though its finish flag is 0. The light
	/// ball spawns after 2 seconds, and an empty panel lasts 3 seconds.
	/// </summary>
	public void ActivateMission (int activateNO) {
		if (activateNO > 0) {
			PlayerPrefs.SetInt("MissionOpen" + activateNO, 1);
			RefreshUI (RefreshUIType.Stars);
			DoMissionTint (activateNO, true);
			SpawnLightBall (2);
			ShowEmptyPanel (3);
		}
	}
}
