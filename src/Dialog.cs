/*
 * Shows a sequence of story lines chosen by dialogNOs, typing each one out, resizing its bubble
 * and advancing on click. A click during typing completes the current line. A click after the last
 * line may open a follow-up screen picked by that line's number, then clears
 * Global.isShowingDialog, reports missionNO to callback and destroys the dialog. dialogNOs and
 * missionNO must be set before Start.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Dialog : MonoBehaviour 
{
	[HideInInspector]
	public int[] dialogNOs = new int[] {};
	/// <summary>
	/// Indexed directly by the values in dialogNOs; entry 0 is empty, and the placeholder aaa is
	/// replaced by the stored player name.
	/// </summary>
	static readonly string[] dialogsEN = new string[] 
	{
		"",
		"Welcome, traveler. The Dark Mother has drained the colour from our forest.",
		"Before we go on, tell me: what should I call you?",
		"aaa, tap the first level on the map and collect the gems.",
		"Well done, aaa! The stars you earn can heal the forest.",
		"The grass is green again!",
		"I can feel the meadow breathing.",
		"Next, the red trees need your help.",
		"The red trees are blooming!",
		"Their leaves remember the spring.",
		"Do you hear that? The deer is trapped behind the dark smoke.",
		"The deer is free!",
		"It runs to the lake to drink.",
		"The lake has dried up. Can you fill it again?",
		"The lake is full of clear water.",
		"Fish are swimming back.",
		"The pond beside it still sleeps.",
		"The lotus flowers are open!",
		"The pond shines like a mirror.",
		"Now the old bridge can be mended.",
		"The bridge stands again.",
		"Travelers can cross the river now.",
		"The wind is coming. Let the dandelions fly!",
		"The dandelions are flying!",
		"They carry seeds all over the forest.",
		"The yellow trees are still grey.",
		"The yellow trees are golden again.",
		"The forest glows in the sun.",
		"The flowers are waiting for your stars, aaa.",
		"The flowers are blossoming!",
		"Bees are coming back to the forest.",
		"The whole forest is alive again. Thank you, aaa!",
		"But the Dark Mother has fled to the desert.",
		"Beyond the clouds lies the desert.",
		"It was once a garden full of life.",
		"The Dark Mother turned it to sand.",
		"We must follow her there.",
		"aaa, let us wake the desert together.",
		"The desert is waking up!",
		"The sand feels warm and kind.",
		"The oasis needs its trees.",
		"The oasis trees are growing!",
		"Birds rest in their shade.",
		"The old pyramid has crumbled.",
		"The pyramid stands tall again.",
		"Its stones tell old stories.",
		"There is more to restore inside.",
		"The pyramid shines with gold!",
		"The desert has a treasure again.",
		"The lion is lost in the dark smoke.",
		"The lion is back!",
		"Its roar drives the shadows away.",
		"The desert pool has dried up.",
		"The pool is full again!",
		"Animals come to drink.",
		"The garden is next.",
		"The garden is growing!",
		"Flowers bloom in the sand.",
		"The floor of the desert is still broken.",
		"The desert floor is whole again.",
		"Roads lead everywhere now.",
		"The camels are far from home.",
		"The camels are home!",
		"They walk across the dunes.",
		"The cacti are thirsty.",
		"The cacti are green and strong!",
		"Even the desert can bloom.",
		"One last thing: the treasure box is locked.",
		"The treasure box is open!",
		"Light pours out over the desert.",
		"The desert is full of life again, aaa!",
		"The Dark Mother is gone. You saved our planet."
	};
	static readonly string[] dialogsCN = new string[] 
	{
	};
	bool isEN = true;
	string[] dialogs;
	string wholeStr = "";
	RectTransform popBoxRect;
	Text contentText;
	int subLen = 0;
	bool isTyping = false;
	int index = 0;
	[HideInInspector]
	public int missionNO;
	IEnumerator typingCoroutine;
	public SaUIMgr.OnDialogFinish callback;

	void Start()
	{
		popBoxRect = transform.Find("popBox").GetComponent<RectTransform>();
		contentText = transform.Find("popBox/content").GetComponent<Text>();
		dialogs = isEN ? dialogsEN : dialogsCN;
		// Reads the first entry, so dialogNOs must hold at least one valid index or this throws.
		wholeStr = ReplaceName(dialogs[dialogNOs[index]]);
		SetContentText();
	}

	string ReplaceName(string dialogStr)
	{
		string playerName = PlayerPrefs.GetString("PlayerName");
		// Replaces every occurrence; an unset name yields an empty string, so the placeholder
		// simply disappears.
		return dialogStr.Replace("aaa", playerName);
	}

	public void OnClick()
	{
		SaUIMgr.Current.PlayButtonSound();
		if (isTyping)
		{
			isTyping = false;
			// Stops the typing and shows the whole line at full opacity, so the next click
			// advances instead.
			StopCoroutine(typingCoroutine);
			contentText.text = wholeStr;
			contentText.color = new Color(contentText.color.r, contentText.color.g, contentText.color.b, 1);
		}
		else
		{
			if (index < dialogNOs.Length - 1)
			{
				index += 1;
				wholeStr = ReplaceName(dialogs[dialogNOs[index]]);
				SetContentText();
			}
			else
			{
				int lastDialogNO = dialogNOs[index];
				// Only the last line's number picks the follow-up: 1 opens a notice that loads the
				// guide, 2 name entry, 3 the first guide level, and 4 the first guide mission;
				// other numbers open nothing.
				if (lastDialogNO == 1)
				{
					SaUIMgr.Current.ShowCommonPanel("Warrior, firstly, please pass the test of the Green elf.", null, LoadGuide);
				}
				else if (lastDialogNO == 2)
				{
					SaUIMgr.Current.ShowEnterName();
				}
				else if (lastDialogNO == 3)
				{
					SaUIMgr.Current.ShowGuideLevel(1, 0f);
				}
				else if (lastDialogNO == 4)
				{
					SaUIMgr.Current.ShowGuideMission1();
				}
				Global.isShowingDialog = false;
				if (callback != null)
				{
					callback(missionNO);
				}
				Destroy(gameObject);
			}
		}
	}

	void LoadGuide(UIDialog dialog, string button)
	{
		Global.LoadSingleGuide();
	}

	void SetContentText()
	{
		// Sets the full text at alpha 0 so _AdjustPopBox measures the final height while nothing
		// shows; the first typing step makes it opaque.
		contentText.color = new Color(contentText.color.r, contentText.color.g, contentText.color.b, 0);
		contentText.text = wholeStr;
		StartCoroutine(_AdjustPopBox());
		subLen = 0;
		isTyping = true;
		// Keeps the enumerator so OnClick can stop this exact coroutine.
		typingCoroutine = _Typing();
		StartCoroutine(typingCoroutine);
	}

	IEnumerator _AdjustPopBox()
	{
		yield return new WaitForSeconds(0);
		float contentHeight = contentText.GetComponent<RectTransform>().rect.height;
		// Adds 100 units of padding with a floor of 200: content 60 tall gives 200, and content
		// 180 tall gives 280.
		popBoxRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Max(contentHeight + 100, 200));
	}

	IEnumerator _Typing()
	{
		if (isTyping)
		{
			if (isEN)
			{
				// Reveals one space-separated word every 0.12 s, rebuilding the text from the
				// first subLen words; the other branch reveals one character every 0.05 s.
				string[] splitStrings = wholeStr.Split(' ');
				while (subLen < splitStrings.Length)
				{
					yield return new WaitForSeconds(0.12f);
					subLen += 1;
					contentText.text = string.Empty;
					for (int i = 0; i < subLen; i++)
					{
						contentText.text += splitStrings[i] + " ";
					}
					contentText.color = new Color(contentText.color.r, contentText.color.g, contentText.color.b, 1);
				}
				if (subLen >= splitStrings.Length)
				{
					isTyping = false;
				}
			}
			else
			{
				while (subLen < wholeStr.Length)
				{
					yield return new WaitForSeconds(0.05f);
					subLen += 1;
					contentText.text = wholeStr.Substring(0, subLen);
					contentText.color = new Color(contentText.color.r, contentText.color.g, contentText.color.b, 1);
				}
				if (subLen >= wholeStr.Length)
				{
					isTyping = false;
				}
			}
		}
	}
}
