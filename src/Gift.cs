/*
 * A shell-game round: Reset hides a score badge in a random box, DropInBox slides it down while
 * fading it out, and StartAnimation then starts Update's spinning of the boxes for a random time.
 * StopAnimation makes the boxes clickable, OnBox records whether the hiding box was chosen, and
 * ComeOutBox lifts the badge back out, plays a sound and leads to ShowResult. OnPlay starts
 * another round after a miss, while OnClose sends "1" or "0" for a hit or miss and destroys the
 * object.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

public class Gift : MonoBehaviour {
	private const float speedMin = 300;
	private const float speedMax = 500;
	private const float durationMin = 2f;
	private const float durationMax = 3f;

	public GiftType type;
	public Sprite[] boxSprs = new Sprite[3];
	public Sprite[] iconSprs = new Sprite[2];
	public Transform[] boxes = new Transform[3];
	public Transform score;
	public GameObject playGO;
	public GameObject closeGO;
	public int nums = 50;
	public AudioClip rightSound;
	public AudioClip wrongSound;

	/// <summary>
	/// A value of -1 means no round has run yet, so Reset has no earlier mask to hide.
	/// </summary>
	private int index = -1;
	private bool picked;
	private bool rotating;
	private float rotation;
	private float rotationSecs;
	/// <summary>
	/// Seconds spun so far in this round, compared with rotationSecs and cleared by StopAnimation.
	/// </summary>
	private float delta;
	private Vector3 initPos;

	void Start () {
		initPos = score.localPosition;
		Transform icon = score.Find("icon");
		Transform text = score.Find("text");
		icon.GetComponent<Image>().sprite = iconSprs[(int)type];
		text.GetComponent<Text>().text = string.Format("+{0}", nums);
		Reset();
	}
	private void Reset()
	{
		playGO.SetActive(false);
		closeGO.SetActive(false);
		if (index != -1) {
			boxes [index].Find ("mask").gameObject.SetActive (false);
		}
		// The integer Range excludes its upper bound, so with three boxes index is 0, 1 or 2.
		index = UnityEngine.Random.Range (0, boxes.Length);
		rotation = UnityEngine.Random.Range (speedMin, speedMax);
		rotationSecs = UnityEngine.Random.Range (durationMin, durationMax);
		// Half of all rounds spin the other way, for example -420 instead of 420 degrees per
		// second.
		if (UnityEngine.Random.Range (0f, 1f) > 0.5f) {
			rotation = -rotation;
		}
		for (int i = 0; i < boxes.Length; i++) {
			Transform box = boxes [i];
			box.GetComponent<Button> ().interactable = false;
			if (i == index) {
				box.GetComponent<Image> ().sprite = boxSprs[2];
				box.Find ("mask").gameObject.SetActive (true);
			} else {
				box.GetComponent<Image> ().sprite = boxSprs[1];
			}
		}
		Utils.SetAlpha (score, 1f);
		score.localPosition = new Vector3 (initPos.x, initPos.y + 70, initPos.z);
		// With worldPositionStays false, the badge keeps its local offset, which now sits 70 units
		// above the chosen box.
		score.SetParent (boxes[index], false);
		score.SetAsFirstSibling ();
		StartCoroutine (DropInBox());
	}

	IEnumerator DropInBox()
	{
		yield return new WaitForSeconds (1.2f);
		float duration = 1.2f;
		Move2d move = score.gameObject.AddComponent<Move2d>();
		// This cancels the 70-unit lift from Reset, so the badge ends up at initPos inside the
		// box.
		move.to = score.localPosition + new Vector3(0f, -70f, 0f);
		move.duration = duration;
		Utils.CrossFadeAlpha(score, 0f, duration);
		StartCoroutine (StartAnimation(duration));
	}
	IEnumerator ComeOutBox()
	{
		yield return new WaitForSeconds (0.3f);
		float duration = 1.2f;
		Move2d move = score.gameObject.AddComponent<Move2d>();
		move.to = score.localPosition + new Vector3(0f, 70f, 0f);
		move.duration = duration;
		Utils.CrossFadeAlpha(score, 1f, duration);
		StartCoroutine (ShowResult(duration));
		UIMgr.Instance.PlaySound (picked ? rightSound : wrongSound, null, 1f);
	}
	IEnumerator ShowResult(float duration)
	{
		yield return new WaitForSeconds (duration);
		playGO.SetActive (true);
		closeGO.SetActive (true);
		Text text = playGO.transform.Find ("Text").GetComponent <Text>();
		text.text = picked ? "DONE" : "RETRY";
	}

	IEnumerator StartAnimation(float duration)
	{
		yield return new WaitForSeconds (duration);
		rotating = true;
		for (int i = 0; i < boxes.Length; i++) {
			Transform box = boxes[i];
			if (i == index) {
				box.Find ("mask").gameObject.SetActive (false);
			}
			// While spinning, every box shows sprite 0, so the hiding box looks the same as the
			// others.
			box.GetComponent<Image> ().sprite = boxSprs[0];
		}
	}
	private void StopAnimation()
	{
		delta = 0;
		rotating = false;
		for (int i = 0; i < boxes.Length; i++) {
			Transform box = boxes [i];
			box.GetComponent<Button> ().interactable = true;
		}
	}
	void Update ()
	{
		if (rotating) {
			delta += Time.deltaTime;
			// Buttons only become clickable once the spin ends, so no box can be picked during the
			// animation.
			if (delta > rotationSecs) {
				StopAnimation ();
				return;
			}
			Transform tran = boxes [0].parent;
			Vector3 vec = Vector3.back * rotation * Time.deltaTime;
			// The parent turns by vec and each box by -vec, so the boxes circle while staying
			// upright; at 400 degrees per second and 0.02 s per frame, that is 8 degrees each
			// frame.
			tran.Rotate (vec);
			for (int i = 0; i < boxes.Length; i++) {
				boxes [i].Rotate (-vec);
			}
		}
	}

	public void OnBox(Transform openBox)
	{
		for (int i = 0; i < boxes.Length; i++) {
			Transform box = boxes [i];
			box.GetComponent<Button> ().interactable = false;
			// If openBox matches none of the boxes, picked keeps its previous value.
			if (openBox == box) {
				picked = i == index;
			}
			if (i == index) {
				box.Find ("mask").gameObject.SetActive (true);
				box.GetComponent<Image> ().sprite = boxSprs [2];
			} else {
				box.GetComponent<Image> ().sprite = boxSprs [1];
			}
		}
		StartCoroutine (ComeOutBox());
		// The ad delay runs alongside the reveal and does not depend on whether the pick was
		// right.
		StartCoroutine (ShowInterstritial (AppConfig.Instance.GetInterstritialDelay()));
	}

	IEnumerator ShowInterstritial(float duration)
	{
		yield return new WaitForSeconds (duration);
		DDJni.ShowInterstritialOnly("");
	}

	public void OnClose()
	{
		UIMgr.Instance.PlayButtonSound ();
		if (picked) {
			Platform.UnityMessenger.gameObject.SendMessage ("videoDismiss", "1");
		} else {
			Platform.UnityMessenger.gameObject.SendMessage ("videoDismiss", "0");
		}
		Destroy (gameObject);
	}
	public void OnPlay()
	{
		// After a hit the play button reads DONE and simply closes.
		if (picked) {
			OnClose ();
		} else {
			UIMgr.Instance.PlayButtonSound ();
			Reset ();
		}
	}
}
