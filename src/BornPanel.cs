using UnityEngine;

/// <summary>
/// Asks whether to start the level from the saved birth point. The large layout holds a native ad.
/// OK dismisses with "ok", the close button with "cancel".
/// </summary>
public class BornPanel : SaNativeDlg
{
    protected override void Start()
    {
        base.Start();

        if (SaNativeDlg.HasNativeAd(true))
        {
            Transform nativeadT = transform.Find("popBox/nativead");
            if (nativeadT != null)
            {
                string token = DGSta.GetToken(SaStaRecord.ad_native_born, Global.levelNO);
                ShowNativeAd(nativeadT, token, SaNativeAdType.Win);
            }
        }
    }

    public void OnOK()
    {
        SaUIMgr.Current.PlayButtonSound();
        Dismiss("ok");
    }

    public void OnClose()
    {
        SaUIMgr.Current.PlayButtonSound();
        Dismiss("cancel");
    }
}
