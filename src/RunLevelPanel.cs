/*
 * Builds a ten-button level picker in a three-column grid inside panel/content. Levels above the
 * stored LatestLevel plus one are locked. Unlocked buttons show the saved completion percent.
 * Pressing a level sets Global.levelNO and may first show a dialog. Through ShowTarget, the answer
 * decides whether the saved position is loaded.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class RunLevelPanel : SaDialog {
	
	private const float leftX = -200f;
	private const float topY = -60f;
	private const float offsetX = 200f;
	private const float offsetY = 150f;
	
	public GameObject buttonPrefab;
	
	// Use this for initialization
	protected void Start () {
		base.Start ();
		
		Transform content = transform.Find ("panel/content");
		// An unset LatestLevel (0) unlocks only level 1; a value of 3 unlocks levels 1 to 4.
		int playerRecord = PlayerPrefs.GetInt ("LatestLevel") + 1;
		for (int i = 0; i < 10; i++) {
			GameObject button = Object.Instantiate (buttonPrefab) as GameObject;
			// SetParent with false keeps the local position set here, now relative to content.
			button.transform.localPosition = GetButtonPos (i);
			button.transform.SetParent (content, false);

			// Copied on each pass so every listener captures its own level number, not the shared
			// loop variable.
			int no = i + 1;
			bool isLock = no > playerRecord;
			button.transform.Find ("lock").gameObject.SetActive (isLock);
			button.transform.Find ("num").gameObject.SetActive (isLock == false);
			button.transform.Find ("num").GetComponent<ArtText>().text = no.ToString ();
			
			int percent = PlayerPrefs.GetInt ("LevelPercent" + no);
			button.transform.Find ("percent").gameObject.SetActive (isLock == false);
			button.transform.Find ("percent").GetComponent<ArtText>().text = percent.ToString () + "%";
			button.transform.Find ("percentBg").gameObject.SetActive (isLock == false);
			// A percent of 45 fills the bar to 0.45.
			button.transform.Find ("percentBg/percentFg").GetComponent<Image> ().fillAmount = percent / 100f;
			
			// Disabling the Button component stops locked buttons from taking clicks.
			button.GetComponent<Button>().enabled = isLock == false;
			button.GetComponent<Button>().onClick.AddListener(()=>OnButton(no));
		}
	}
	
	/// <summary>
	/// Button index 4 is in column 1, row 1, giving x = -200 + 200 = 0 and y = -60 - 150 = -210.
	/// </summary>
	Vector3 GetButtonPos(int no) {
		float x = leftX + offsetX * (no % 3);
		float y = topY - offsetY * (no / 3);
		return new Vector3 (x, y, 0f);
	}
	
	void OnButton(int buttonNO) {
		SaUIMgr.Current.PlayButtonSound();
		Global.levelNO = buttonNO;
		int percent = PlayerPrefs.GetInt ("LevelPercent" + Global.levelNO);
		float recordY = PlayerPrefs.GetFloat ("LevelRecordY" + Global.levelNO);
		// The dialog appears only for an unfinished level that has a saved position above 0.
		if (percent < 100 && recordY > 0.0f) {
			SaUIMgr.Current.ShowBorn (new OnDialogDismiss (ShowTarget));
		} else {
			ShowTarget (null, string.Empty);
		}
	}
	
	void ShowTarget(UIDialog dialog, string button) {
		// Loading the saved position needs at least 50 coins. With fewer, the buy-coin dialog
		// opens instead of the target dialog.
		if (button == "ok") {
			int coin = PlayerPrefs.GetInt ("PlayerCoin");
			if(coin >= 50)
			{
				Global.loadRecordY = true;
				SaUIMgr.Current.ShowTarget (true, false, false);
			}
			else
			{
				Global.loadRecordY = false;
				SaUIMgr.Current.ShowBuyCoin (null, "ok", null);
			}
		} else {
			// Any other answer, including the direct call with an empty button, opens the target
			// dialog without the saved position.
			Global.loadRecordY = false;
			SaUIMgr.Current.ShowTarget (true, false, false);
		}
	}
}
