// Stand-in for the platform SDK's analytics and ad-token service DGSta: every event is kept in
// DGSta.Events in the order received, and GetToken builds the ad token (JSON with the ad "id" and
// the level) from its arguments.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class DGSta
{
    private const string kAppOpenTimes = "DGStaAppOpenTimes";

    // The service's ad ids for the placements it is asked about by type: the banner is ad 1, the
    // native ads shown on winning, on falling and on exit are ads 18, 6 and 16.
    private const int bannerAdId = 1;
    private const int winNativeAdId = 18;
    private const int fallNativeAdId = 6;
    private const int exitNativeAdId = 16;

    /// <summary>
    /// Every event, in order, as "Name arg1 arg2 ...".
    /// </summary>
    public static readonly List<string> Events = new List<string>();

    private static void Record(string name, params object[] args)
    {
        string line = name;
        foreach (object arg in args)
        {
            line += " " + System.Convert.ToString(arg, CultureInfo.InvariantCulture);
        }
        Events.Add(line);
    }

    /// <summary>
    /// Starts the analytics and counts one more app open, kept across runs.
    /// </summary>
    public static void Start(string name)
    {
        Record("Start", name);
        PlayerPrefs.SetInt(kAppOpenTimes, PlayerPrefs.GetInt(kAppOpenTimes, 0) + 1);
        PlayerPrefs.Save();
    }

    public static int GetAppOpenTimes()
    {
        return PlayerPrefs.GetInt(kAppOpenTimes, 0);
    }

    public static string GetToken(int adId, int level)
    {
        return string.Format(CultureInfo.InvariantCulture, "{{\"id\":{0},\"level\":{1}}}", adId, level);
    }

    public static string GetToken(SaNativeAdType type)
    {
        int adId = winNativeAdId;
        if (type == SaNativeAdType.Fall)
        {
            adId = fallNativeAdId;
        }
        else if (type == SaNativeAdType.Exit)
        {
            adId = exitNativeAdId;
        }
        return string.Format(CultureInfo.InvariantCulture, "{{\"id\":{0},\"level\":-1,\"native\":\"{1}\"}}", adId, type);
    }

    public static string GetToken(SaStaBannerTracker tracker)
    {
        return string.Format(CultureInfo.InvariantCulture, "{{\"id\":{0},\"level\":-1,\"tracker\":\"{1}\"}}", bannerAdId, tracker);
    }

    public static bool ShouldTrackAD()
    {
        return true;
    }

    public static void OnShowUI(int uiId, int levelId)
    {
        Record("OnShowUI", uiId, levelId);
    }

    public static void OnClickUI(int uiId, int levelId)
    {
        Record("OnClickUI", uiId, levelId);
    }

    public static void OnAdShow(string token)
    {
        Record("OnAdShow", token);
    }

    /// <summary>
    /// Returns whether the show is to be counted; every show is.
    /// </summary>
    public static bool OnShowBanner(string token)
    {
        Record("OnShowBanner", token);
        return true;
    }

    public static void OnHideBanner()
    {
        Record("OnHideBanner");
    }

    public static void OnConsume(SaStaConsume type, int value, int level)
    {
        Record("OnConsume", type, value, level);
    }

    public static void OnLevelEnd(int level, bool pass)
    {
        Record("OnLevelEnd", level, pass);
    }

    public static void OnPay(float value)
    {
        Record("OnPay", value);
    }

    public static void OnFBSpread(string code)
    {
        Record("OnFBSpread", code);
    }
}
