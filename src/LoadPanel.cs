using UnityEngine;

/// <summary>
/// 胜利界面类
/// </summary>

public class LoadPanel : SaNativeDlg
{

    protected override void Start()
    {
        base.Start();

        // Native ad area on the load panel, using the loading ad's token with no level number.
        if (Global.IsNativeAD())
        {
            Transform nativeadtf = transform.Find("nativead");
            if (nativeadtf != null)
            {
                string token = DGSta.GetToken(SaStaRecord.ad_native_loading, -1);
                ShowNativeAd(nativeadtf, token, SaNativeAdType.Win);
            }
        }
    }
}
