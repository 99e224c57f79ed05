/*
 * Sells one prop, add-time or shield, for 600 coins; propType must be set before Start, which
 * picks the sprites and price from it. A purchase raises the matching PlayerPrefs count by one.
 * The panel then closes through OnClose, running the callback, whether or not the coins sufficed.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyPropPanel : SaDialog 
{
	const int addTimePrice = 600;
	const int shieldPrice = 600;

	public Image iconImage;
	public Image textImage;
	public Sprite addTimeIcon;
	public Sprite addTimeText;
	public Sprite shieldIcon;
	public Sprite shieldText;

	public ArtText priceText;

	[HideInInspector]
	public PropType propType;
	public SaUIMgr.OnClosePopBox callback;

	int propPrice;

	void Start()
	{
		base.Start();
		iconImage.sprite = propType == PropType.AddTime ? addTimeIcon : shieldIcon;
		textImage.sprite = propType == PropType.AddTime ? addTimeText : shieldText;
		propPrice = propType == PropType.AddTime ? addTimePrice : shieldPrice;
		priceText.text = propPrice.ToString();
	}

	public void OnClose()
	{
		SaUIMgr.Current.PlayButtonSound();
		if (callback != null)
		{
			callback();
		}
		Destroy(gameObject);
	}

	public void OnBuyProp()
	{
		int coin = PlayerPrefs.GetInt("PlayerCoin");
		if (coin >= propPrice)
		{
			Global.SetCoin(coin - propPrice, 0);
			// Any type other than AddTime is counted under "ShieldNum".
			string key = propType == PropType.AddTime ? "AddTimeNum" : "ShieldNum";
			int oldPropNum = PlayerPrefs.GetInt(key);
			PlayerPrefs.SetInt(key, oldPropNum + 1);
		}
		else
		{
			SaUIMgr.Current.ShowNotEnoughCoin();
		}
		OnClose();
	}
}
