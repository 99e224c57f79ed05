// Stand-in for the platform SDK's Adjust attribution wrapper SDKAdjust: every tracked event is
// kept in SDKAdjust.Events in the order received.
using System.Collections.Generic;
using System.Globalization;

public static class SDKAdjust
{
    /// <summary>
    /// Every tracked event, in order: "AdjustTrackEvent token" or
    /// "AdjustTrackEventRevenue token amount currency".
    /// </summary>
    public static readonly List<string> Events = new List<string>();

    public static void AdjustTrackEvent(string eventToken)
    {
        Events.Add("AdjustTrackEvent " + eventToken);
    }

    public static void AdjustTrackEventRevenue(string eventToken, double amount, string currency)
    {
        Events.Add("AdjustTrackEventRevenue " + eventToken + " " + amount.ToString(CultureInfo.InvariantCulture) + " " + currency);
    }
}
