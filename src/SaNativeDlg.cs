/*
 * A dialog that places a native ad over a chosen UI rectangle and hides it while other dialogs
 * cover it. Non-exit dialogs share one native ad view, counted in the static refs. The first one
 * shows it with a theme and token, later ones show it again without tracking, and
 * HideNativeAd(true) runs only when the last one is destroyed. Each instance counts the other
 * dialogs opened above it through SaDialog messages, hiding the ad when the first opens and
 * restoring its rect when the last closes.
 */
using UnityEngine;

public class SaNativeDlg : SaDialog
{
    private Rect rect = new Rect();
    private int count = 0;
    private bool shouldHideNativeAd = false;
    private SaNativeAdType nativeType;

    /// <summary>
    /// Number of live non-exit dialogs that have called ShowNativeAd; exit dialogs are never
    /// counted.
    /// </summary>
    private static int refs = 0;

    public static bool HasNativeAd(bool reused = true)
    {
        bool isIAPNoAD = DDJni.IsIAPNoAD();
        if (!isIAPNoAD)
        {
            // With reuse, an open non-exit dialog already has the view up, so another dialog can
            // share it without asking the platform.
            if (reused && refs > 0)
            {
                return true;
            }
            return DDJni.HasNativeAd();
        }
        else
        {
            return false;
        }
    }

    protected override void Start()
    {
        base.Start();
        SaDialog.eventMessage += new OnSaDialogMessage(OnDialogMessage);
    }

    protected void OnDestroy()
    {
        SaDialog.eventMessage -= new OnSaDialogMessage(OnDialogMessage);

        if(shouldHideNativeAd)
        {
            bool exit = (SaNativeAdType.Exit == nativeType);
            if (exit)
            {
                DDJni.HideNativeAdExit(true);
            }
            else
            {
                // The last non-exit dialog calls HideNativeAd(true). If others remain and nothing
                // covers this one, it calls HideNativeAd(false) instead.
                refs--;
                if (refs <= 0)
                {
                    DDJni.HideNativeAd(true);
                    if (refs < 0)
                    {
                        Debug.LogError("refs < 0 ==> " + refs);
                    }
                }
                else if (count == 0)
                {
                    DDJni.HideNativeAd(false);
                }
            }
        }
        
        base.OnDestroy();
    }

    private void OnDialogMessage(SaDialog dialog, string message)
    {
        if (this == dialog)
        {
            return;
        }

        if(shouldHideNativeAd)
        {
            bool exit = (SaNativeAdType.Exit == nativeType);
            if ("Start" == message)
            {
                // count tracks other dialogs opened above this one; only the first of them hides
                // the ad, so stacked dialogs do not repeat the call.
                count++;
                if (count == 1)
                {
                    if (exit)
                    {
                        DDJni.HideNativeAdExit(false);
                    }
                    else
                    {
                        DDJni.HideNativeAd(false);
                    }
                }
            }
            else if ("OnDestroy" == message)
            {
                if (count > 0)
                {
                    count--;
                    // When the last cover closes, the saved rect is pushed back and the ad is
                    // shown again with an empty theme and token, which SaStaRecord.ShowNativeAd
                    // leaves untracked.
                    if (count == 0)
                    {
                        if (exit)
                        {
                            DDJni.SetNativeAdRectExit(rect.x, rect.y, rect.width, rect.height);
                        }
                        else
                        {
                            DDJni.SetNativeAdRect(rect.x, rect.y, rect.width, rect.height);
                        }
                        SaStaRecord.ShowNativeAd(string.Empty, string.Empty, exit);
                    }
                }
            }
        }
    }

    public void ShowNativeAd(Transform trans, string token, SaNativeAdType adtype)
    {
        if(null != trans)
        {
            ForceHideAD();

            nativeType = adtype;
            shouldHideNativeAd = true;
            bool bExit = (SaNativeAdType.Exit == adtype);
            RectTransform rectTrans = trans as RectTransform;
            rect = SaUI.ToScreenRect(rectTrans);
            if (bExit)
            {
                DDJni.SetNativeAdRectExit(rect.x, rect.y, rect.width, rect.height);
            }
            else
            {
                DDJni.SetNativeAdRect(rect.x, rect.y, rect.width, rect.height);
            }

            bool bWin = (SaNativeAdType.Win == adtype);

            // Exit ads and the first non-exit dialog get a theme from SaGameConfig.Current and the
            // real token. Later non-exit dialogs show the shared view again with empty strings, so
            // the impression is not counted twice.
            if (bExit || refs == 0)
            {
                SaStaRecord.ShowNativeAd(SaGameConfig.Current.GetNativeTheme(bWin), token, bExit);
            }
            else
            {
                SaStaRecord.ShowNativeAd(string.Empty, string.Empty, false);
            }

            if (!bExit)
            {
                refs++;
            }
        }
    }
}
