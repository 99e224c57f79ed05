using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Story dialog that shows the entries listed in dialogNOs in order, typing each one out. A tap
/// completes the typing, and the next tap advances.
/// </summary>
public class Dialog : MonoBehaviour 
{
	[HideInInspector]
	public int[] dialogNOs = new int[] {};
	static readonly string[] dialogsEN = new string[] 
	{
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
		// dialogNOs must not be empty, and each entry must be a valid index into dialogs.
		wholeStr = ReplaceName(dialogs[dialogNOs[index]]);
		SetContentText();
	}

	string ReplaceName(string dialogStr)
	{
		string playerName = PlayerPrefs.GetString("PlayerName");
		// The placeholder "aaa" is replaced with the stored player name.
		return dialogStr.Replace("aaa", playerName);
	}

	public void OnClick()
	{
		SaUIMgr.Current.PlayButtonSound();
		if (isTyping)
		{
			isTyping = false;
			// Skipping stops the typing and shows the whole text at full alpha.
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
				// After the last entry, its number chooses the follow-up screen. Any other number
				// just closes the dialog.
				int num = dialogNOs[index];
				if (num == 1)
				{
					SaUIMgr.Current.ShowCommonPanel("Warrior, firstly, please pass the test of the Green elf.", null, LoadGuide);
				}
				else if (num == 2)
				{
					SaUIMgr.Current.ShowEnterName();
				}
				else if (num == 3)
				{
					SaUIMgr.Current.ShowGuideLevel(1, 0f);
				}
				else if (num == 4)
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
		// The full text is laid out while invisible so the box can be sized before typing starts.
		contentText.color = new Color(contentText.color.r, contentText.color.g, contentText.color.b, 0);
		contentText.text = wholeStr;
		StartCoroutine(_AdjustPopBox());
		subLen = 0;
		isTyping = true;
		typingCoroutine = _Typing();
		StartCoroutine(typingCoroutine);
	}

	IEnumerator _AdjustPopBox()
	{
		yield return new WaitForSeconds(0);
		float contentHeight = contentText.GetComponent<RectTransform>().rect.height;
		popBoxRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Max(contentHeight + 100, 200));
	}

	IEnumerator _Typing()
	{
		if (isTyping)
		{
			if (isEN)
			{
				// English is revealed one word every 0.12 s, with a space after each word. Other
				// text is revealed one character every 0.05 s.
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
