// Stand-in for the platform SDK's delegate and enum types: the messenger's event signatures, the
// native-ad and banner placements that DGSta.GetToken takes, and the consume kinds of DGSta.OnConsume.

public delegate void OnUnityMessenger(string message);

public delegate void onIabPurchaseFinished(string sku, string error);

public enum SaNativeAdType
{
    Win,
    Fall,
    Exit
}

public enum SaStaBannerTracker
{
    Banner,
    HBanner,
    SpreadBanner
}

public enum SaStaConsume
{
    Hp,
    Coins,
    Video
}
