/*
 * Shows a speech bubble with a random line picked by result, sizes the bubble to its text, then
 * fades it out and destroys it. Start chooses the phrase table and line, starts a one-frame resize
 * and a delayed fade, and schedules destruction at fadeTime * 2 + stayTime. result must therefore
 * be assigned before Start runs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class BubbleDialog : MonoBehaviour
{
	/// <summary>
	/// Seconds the bubble stays fully shown between fading in and fading out.
	/// </summary>
	const float stayTime = 1.2f;
	[HideInInspector]
	public GameResult result;
	string[] greenDialogs;
	string[] winDialogs;
	string[] loseDialogs;
	readonly string[] greenDialogsEN = 
	{
		"Dark mother, I am against you !",
		"Traveler. Please help me.",
		"Where are my partners?",
		"Would you like to see the whole picture of the fantasy forest?",
		"No one can defeat the elf ball."
	};
	readonly string[] winDialogsEN = 
	{
		"Good job !",
		"You are great !",
		"You are my idol !",
		"Your operation is really sharp!",
		"Can you give me a signature?"
	};
	readonly string[] loseDialogsEN = 
	{
		"Don't give up! I believe in your strength!",
		"Try again, you still have great potential.",
		"One more time, nothing can stop you!",
		"Try again. You can succeed.",
		"Do not be discouraged. I believe you can do it!"
	};
	readonly string[] greenDialogsCN = 
	{
		"黑暗之母，我与你誓不两立！",
		"旅行者，帮帮我！",
		"我的小伙伴们，你们在哪里。",
		"梦幻森林的全貌你想见识吗？",
		"没有谁可以击败精灵球！"
	};
	readonly string[] winDialogsCN = 
	{
		"干的漂亮!",
		"真厉害!",
		"你是我的偶像!",
		"你的操作真犀利！",
		"我可以找你签名吗？"
	};
	readonly string[] loseDialogsCN = 
	{
		"不要气馁，我相信你的实力！",
		"再试试吧，你还有很大的潜力！",
		"再来一次，没有什么能阻挡你！",
		"再试试，你肯定能赢！",
		"不要气馁，加油！你可以的！"
	};
	RectTransform popBoxRect;
	Text contentText;
	float fadeTime;

	void Start () 
	{
		// With int arguments Random.Range excludes the maximum, so Random.Range(0, 1) returns 0
		// and each of these comparisons picks the English table.
		greenDialogs = Random.Range(0, 1) < 2 ? greenDialogsEN : greenDialogsCN;
		winDialogs = Random.Range(0, 1) < 2 ? winDialogsEN : winDialogsCN;
		loseDialogs = Random.Range(0, 1) < 2 ? loseDialogsEN : loseDialogsCN;
		popBoxRect = transform.Find("popBox").GetComponent<RectTransform>();
		contentText = transform.Find("popBox/content").GetComponent<Text>();
		fadeTime = transform.Find("popBox").GetComponent<FadeAction>().fadeTime;

		if (result == GameResult.Win)
		{
			contentText.text = winDialogs[Random.Range(0, winDialogs.Length)];
		}
		else if (result == GameResult.Lose)
		{
			contentText.text = loseDialogs[Random.Range(0, loseDialogs.Length)];
		}
		else
		{
			contentText.text = greenDialogs[Random.Range(0, greenDialogs.Length)];
		}
		StartCoroutine(_AdjustPopBox());
		StartCoroutine(_FadeOut());
		// Example: a fadeTime of 0.3 gives 0.3 + 1.2 + 0.3 = 1.8 s of life, and _FadeOut changes
		// the fade at 1.5 s.
		Object.Destroy(gameObject, fadeTime * 2 + stayTime);
	}

	IEnumerator _AdjustPopBox()
	{
		// Waits one frame so the Text has been laid out and its rect height reflects the new line.
		yield return new WaitForSeconds(0);
		float contentHeight = contentText.GetComponent<RectTransform>().rect.height;
		// Adds 50 units of padding with a floor of 150: content 80 tall gives 150, and content 200
		// tall gives 250.
		popBoxRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Max(contentHeight + 50, 150));
	}

	IEnumerator _FadeOut()
	{
		yield return new WaitForSeconds(fadeTime + stayTime);
		var bubbleFade = this.GetComponentInChildren<FadeAction>();
		bubbleFade.times = 1;
		bubbleFade.restore = false;
	}
}
