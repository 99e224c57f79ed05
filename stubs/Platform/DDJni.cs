// Stand-in for the platform SDK's native bridge DDJni (ads, in-app purchases, alerts,
// notifications, rate, more games, stickee, Tapjoy, native ads) and its banner record
// DDBannerData. Every ad reports itself ready and a shown ad ends at once, sending the game's
// listeners what the SDK sends; purchases end unpaid unless a test completes them; every other
// call is kept in DDJni.Calls.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// What the last ShowAD call set. A value type, so a saved copy keeps the state it was taken in.
/// </summary>
public struct DDBannerData
{
    public bool visible;
    public bool top;
    public string token;
    public int tracker;
}

public enum FendetecGameShowStickeePosition
{
    MiddleLeft
}

public static class DDJni
{
    public const string PurchaseNotCompletedError = "Purchase not completed";

    /// <summary>
    /// Every call that asks the SDK to do something, in order, as "Name arg1 arg2 ...".
    /// </summary>
    public static readonly List<string> Calls = new List<string>();

    public static DDBannerData banner;

    private static readonly List<string> paidSkus = new List<string>();

    private static void Record(string name, params object[] args)
    {
        string line = name;
        foreach (object arg in args)
        {
            line += " " + System.Convert.ToString(arg, CultureInfo.InvariantCulture);
        }
        Calls.Add(line);
    }

    // Ads
    public static void ShowAD(bool show, bool top, string token, int tracker)
    {
        Record("ShowAD", show, top, token, tracker);
        banner.visible = show;
        banner.top = top;
        banner.token = token;
        banner.tracker = tracker;
    }

    public static float GetAdHeight()
    {
        return 100f;
    }

    public static bool IsVideoOnlyReady()
    {
        return true;
    }

    /// <summary>
    /// The video plays to its end at once: "1" (watched) goes to every video listener through the
    /// messenger object, as the native side sends it.
    /// </summary>
    public static void ShowVideoOnly(string token)
    {
        Record("ShowVideoOnly", token);
        Platform.UnityMessenger.gameObject.SendMessage("videoDismiss", "1");
    }

    public static void CacheStartInterstitial()
    {
        Record("CacheStartInterstitial");
    }

    /// <summary>
    /// The start interstitial shows and is closed at once.
    /// </summary>
    public static void ShowStartInterstitial(string token)
    {
        Record("ShowStartInterstitial", token);
        Platform.UnityMessenger.RaiseStartInterstitialDidShow(token);
        Platform.UnityMessenger.RaiseStartInterstitialDidClose(token);
    }

    public static bool HasInterstitial()
    {
        return true;
    }

    public static void ShowInterstitial(string token)
    {
        Record("ShowInterstitial", token);
    }

    public static bool IsInterstritialOnlyReady()
    {
        return true;
    }

    public static void CacheInterstritialOnly()
    {
        Record("CacheInterstritialOnly");
    }

    public static void ShowInterstritialOnly(string token)
    {
        Record("ShowInterstritialOnly", token);
    }

    public static void ShowRewardedInterstritialOnly(string token)
    {
        Record("ShowRewardedInterstritialOnly", token);
    }

    public static bool HasCBInterstitial()
    {
        return true;
    }

    public static void CacheCBInterstritial()
    {
        Record("CacheCBInterstritial");
    }

    public static void LoadChartBoost(string token)
    {
        Record("LoadChartBoost", token);
    }

    public static bool HasNativeAd()
    {
        return true;
    }

    public static void SetNativeAdRect(float x, float y, float w, float h)
    {
        Record("SetNativeAdRect", x, y, w, h);
    }

    public static void SetNativeAdRectExit(float x, float y, float w, float h)
    {
        Record("SetNativeAdRectExit", x, y, w, h);
    }

    public static void ShowNativeAd(string theme, string token)
    {
        Record("ShowNativeAd", theme, token);
    }

    public static void ShowNativeAdExit(string theme, string token)
    {
        Record("ShowNativeAdExit", theme, token);
    }

    public static void HideNativeAd(bool b)
    {
        Record("HideNativeAd", b);
    }

    public static void HideNativeAdExit(bool b)
    {
        Record("HideNativeAdExit", b);
    }

    public static void ShowStickee(FendetecGameShowStickeePosition pos, string token)
    {
        Record("ShowStickee", pos, token);
    }

    public static void HideStickee()
    {
        Record("HideStickee");
    }

    public static bool HasMore()
    {
        return true;
    }

    public static void ShowMore(string token)
    {
        Record("ShowMore", token);
    }

    // Tapjoy
    public static bool HasTapjoyRewards()
    {
        return true;
    }

    public static void CacheTapjoyRewards()
    {
        Record("CacheTapjoyRewards");
    }

    public static void ShowTapjoyRewards()
    {
        Record("ShowTapjoyRewards");
    }

    public static void TapjoyActionComplete(string actionId)
    {
        Record("TapjoyActionComplete", actionId);
    }

    // In-app purchases
    /// <summary>
    /// Whether the device can buy; only a test's own call turns it off.
    /// </summary>
    public static bool iapSupported = true;

    public static bool IsIAPSupported()
    {
        return iapSupported;
    }

    /// <summary>
    /// True once any purchase has completed (a paying player has no ads).
    /// </summary>
    public static bool IsIAPNoAD()
    {
        return HasPaidPurchase();
    }

    /// <summary>
    /// The store answers unpaid: the purchase ends in the failure event and message.
    /// </summary>
    public static void Startpurchase(string sku)
    {
        Record("Startpurchase", sku);
        EndPurchase(sku, PurchaseNotCompletedError);
    }

    /// <summary>
    /// Restores every completed purchase; with none, ends in the failure event and message.
    /// </summary>
    public static void Restore()
    {
        Record("Restore");
        if (paidSkus.Count == 0)
        {
            EndPurchase(string.Empty, "No purchases to restore");
            return;
        }
        foreach (string sku in paidSkus.ToArray())
        {
            EndPurchase(sku, null);
        }
    }

    /// <summary>
    /// Test hook: the store reports the purchase of sku as paid, and it stays paid.
    /// </summary>
    public static void TestCompletePurchase(string sku)
    {
        Record("TestCompletePurchase", sku);
        if (!paidSkus.Contains(sku))
        {
            paidSkus.Add(sku);
        }
        EndPurchase(sku, null);
    }

    private static void EndPurchase(string sku, string error)
    {
        Platform.UnityMessenger.RaiseIabPurchaseFinished(sku, error);
        GameObject lisener = Platform.UnityMessenger.iapLisener;
        if (lisener != null)
        {
            lisener.SendMessage(error == null ? "productPurchaseSucceeded" : "productPurchaseFailed", sku);
        }
    }

    internal static bool HasPaidPurchase()
    {
        return paidSkus.Count > 0;
    }

    internal static void ResetState()
    {
        Calls.Clear();
        paidSkus.Clear();
        iapSupported = true;
        banner = new DDBannerData();
    }

    // Alerts, notifications, rate
    public static void ShowSystemAlert(string title, string message, string button)
    {
        Record("ShowSystemAlert", title, message, button);
    }

    public static void SetNotification(string message, string title, int seconds, int id)
    {
        Record("SetNotification", message, title, seconds, id);
    }

    public static void CancelNotification(int id)
    {
        Record("CancelNotification", id);
    }

    public static void GotoRateApp()
    {
        Record("GotoRateApp");
    }

    public static void ShowChargingBoostAlert()
    {
        Record("ShowChargingBoostAlert");
    }

    public static string GetAppVersion()
    {
        return "1.0";
    }
}
