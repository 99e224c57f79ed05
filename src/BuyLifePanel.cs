/*
 * Offers five lives for 350 coins and may show a native ad in the popBox. The panel closes after
 * OK or close, whether or not the purchase succeeded.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyLifePanel : SaNativeDlg 
{
	const int buyHeartsPrice = 350;
	const int buyHeartsNum = 5;

	public ArtText coinNum;
	public ArtText heartNum;

	protected void Start()
	{
		base.Start();
		coinNum.text = buyHeartsPrice.ToString();
		heartNum.text = buyHeartsNum.ToString();

		if (SaNativeDlg.HasNativeAd(true))
		{
			Transform nativeadT = transform.Find("popBox/nativead");
			if (nativeadT != null)
			{
				string token = DGSta.GetToken(SaStaRecord.ad_native_buy_life, -1);
				ShowNativeAd(nativeadT, token, SaNativeAdType.Win);
			}
		}
	}

	public void OnClose()
	{
		SaUIMgr.Current.PlayButtonSound();
		Destroy(gameObject);
	}

	public void OnOK()
	{
		SaUIMgr.Current.PlayButtonSound();
		int coin = PlayerPrefs.GetInt("PlayerCoin");
		int hearts = PlayerPrefs.GetInt("Hearts");
		// Example: 400 coins and 2 hearts become 50 coins and 7 hearts, while 300 coins shows the
		// not-enough-coin prompt instead.
		if (coin >= buyHeartsPrice)
		{
			Global.SetCoin(coin - buyHeartsPrice, 0);
			Global.SetHearts(hearts + buyHeartsNum, false);
			SaUIMgr.Current.ShowCommonPanel("The lives purchased succeed!");
		}
		else
		{
			SaUIMgr.Current.ShowNotEnoughCoin();
		}
		Destroy(gameObject);
	}
}
