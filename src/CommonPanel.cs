/*
 * Message box whose creator sets contentStr, contentSp and showClose before Start. Start fills the
 * text, shows the sprite at native size or hides the image when none is given, and toggles the
 * close button; the buttons dismiss with "cancel" or "ok".
 */
using UnityEngine;
using UnityEngine.UI;

public class CommonPanel : SaDialog 
{
	public Image contentImage;
	public Text contentText;
	public GameObject closeButton;

	[HideInInspector]
	public Sprite contentSp;
	[HideInInspector]
	public string contentStr = "";
	[HideInInspector]
	public bool showClose = true;

	protected void Start()
	{
		base.Start();

		contentText.text = contentStr;
		if (contentSp != null)
		{
			contentImage.sprite = contentSp;
			contentImage.SetNativeSize();
		}
		else
		{
			contentImage.gameObject.SetActive(false);
		}
		closeButton.SetActive(showClose);
	}

	public void OnClose()
	{
		SaUIMgr.Current.PlayButtonSound();
		Dismiss("cancel");
	}

	public void OnOK()
	{
		SaUIMgr.Current.PlayButtonSound();
		Dismiss("ok");
	}
}
