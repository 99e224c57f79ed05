using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The parts that run behind every screen: hearts over time, timers, ad pacing, banners and native
/// ads, and analytics.
/// </summary>
public class BackgroundTests : GameTest
{
    /// <summary>
    /// A new process holds no SaGameData, no native ad count and no dialog listeners yet.
    /// </summary>
    static void NewProcess()
    {
        const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Static;
        typeof(SaGameData).GetField("shareInstance", flags).SetValue(null, null);
        typeof(SaNativeDlg).GetField("refs", flags).SetValue(null, 0);
        typeof(SaDialog).GetField("eventMessage", flags).SetValue(null, null);
    }

    /// <summary>The app is closed and opened again: only what was saved survives.</summary>
    static void Restart()
    {
        PlayerPrefs.Save();
        EngineHost.Reset();
        EngineHost.ReloadPlayerPrefs();
        Platform.TestReset();
        NewProcess();
        GameHost.Start();
    }

    static double Now()
    {
        return Utils.ConvertToUnixTimestamp(DateTime.Now);
    }

    static double SavedStamp()
    {
        return double.Parse(PlayerPrefs.GetString(SaConst.kSaGameData), CultureInfo.InvariantCulture);
    }

    /// <summary>Hearts and the next refill time as a closed app left them.</summary>
    static void Closed(int hearts, double stamp)
    {
        PlayerPrefs.SetInt("Hearts", hearts);
        PlayerPrefs.SetString(SaConst.kSaGameData, stamp.ToString(CultureInfo.InvariantCulture));
        Restart();
    }

    static void Settings(string json)
    {
        string path = Path.Combine(Path.GetTempPath(), "sa-" + Guid.NewGuid().ToString("N") + ".json");
        File.WriteAllText(path, json.Replace('\'', '"'));
        Environment.SetEnvironmentVariable(SaAppConfig.PathVariable, path);
        SaAppConfig.Reload();
    }

    static void OpenMap()
    {
        GameHost.Click("Canvas", "OnSingle", null);
        Wait(1f);
    }

    [Fact]
    public void HeartsRefillOneEveryFiveMinutesFromTheSavedStampAcrossRestarts()
    {
        GameHost.Start();
        Assert.Equal(10, PlayerPrefs.GetInt("Hearts"));

        // Closed with 5 hearts; the next refill fell due 650 s ago: 1 + 2 more hearts.
        Closed(5, Now() - 650);
        Assert.Equal(8, PlayerPrefs.GetInt("Hearts"));
        Assert.InRange(SavedStamp() - Now(), 245, 255);

        // Opening again at once grants nothing.
        Restart();
        Assert.Equal(8, PlayerPrefs.GetInt("Hearts"));

        // A long absence fills the hearts up to 10 and no further.
        Closed(2, Now() - 100000);
        Assert.Equal(10, PlayerPrefs.GetInt("Hearts"));
        NoErrors();
    }

    [Fact]
    public void AHeartFallingDueWhileTheGameRunsIsAddedAndTheNextStampKept()
    {
        GameHost.Start();
        double due = Now() + 1;
        Closed(5, due);
        Assert.Equal(5, PlayerPrefs.GetInt("Hearts"));

        Thread.Sleep(1200);
        Wait(1.2f);

        Assert.Equal(6, PlayerPrefs.GetInt("Hearts"));
        Assert.Equal(due + 300, SavedStamp(), 3);
        NoErrors();
    }

    [Fact]
    public void AtZeroHeartsTheMapShowsTheCountdownAndPauseOrQuitSchedulesTheFullReminder()
    {
        GameHost.Start();
        Closed(0, Now() + 125);
        Assert.Contains("CancelNotification 1000", DDJni.Calls);

        OpenMap();
        Heart heart = GameObject.Find("heartButton").GetComponent<Heart>();
        Assert.Equal(string.Empty, heart.numText.text);
        Assert.Matches("^02:0[45]$", heart.timeText.text);

        // Full in 125 s + 9 more refills.
        DDJni.Calls.Clear();
        EngineHost.Pause(true);
        string[] set = DDJni.Calls[0].Split(' ');
        Assert.StartsWith("SetNotification " + SaConst.notificationDes, DDJni.Calls[0]);
        Assert.InRange(int.Parse(set[set.Length - 2]), 2820, 2825);
        Assert.Equal("1000", set[set.Length - 1]);

        DDJni.Calls.Clear();
        EngineHost.Pause(false);
        Assert.Equal(new[] { "CancelNotification 1000" }, DDJni.Calls);

        DDJni.Calls.Clear();
        EngineHost.Quit();
        Assert.Equal("CancelNotification 1000", DDJni.Calls[0]);
        Assert.StartsWith("SetNotification " + SaConst.notificationDes, DDJni.Calls[1]);
        NoErrors();
    }

    [Fact]
    public void TimersFireAfterTheirIntervalOnceOrRepeated()
    {
        GameHost.Start();
        int once = 0;
        int repeated = 0;
        SaTimerMgr.Current.AddTimer(new SaTimer(1f, t => once++, false));
        SaTimer every = new SaTimer(1f, t => repeated++);
        SaTimerMgr.Current.AddTimer(every);

        Wait(0.9f);
        Assert.Equal(0, once);
        Wait(2.5f);
        Assert.Equal(1, once);
        Assert.Equal(3, repeated);

        every.Invalid();
        Wait(2f);
        Assert.Equal(3, repeated);
        NoErrors();
    }

    [Fact]
    public void DialogsHideTheBannerAndRestoreItAndLongDialogsShowANativeAdHiddenUnderAnotherDialog()
    {
        Settings("{'is_lhad': true, 'lvshow': 100, 'perInterXlh': 0}");
        GameHost.Start();
        OpenMap();
        Assert.True(DDJni.banner.visible);
        string bannerToken = DDJni.banner.token;

        // A prefab's ADSwitch hides the banner while it is shown.
        GameObject note = new GameObject("note");
        note.AddComponent<ADSwitch>();
        Assert.False(DDJni.banner.visible);
        note.SetActive(false);
        Assert.True(DDJni.banner.visible);

        // A level button opens the long target dialog, with a native ad in place of the banner.
        DDJni.Calls.Clear();
        GameHost.Press("map1/fg_button1");
        Wait(0.5f);
        Assert.False(DDJni.banner.visible);
        Assert.StartsWith("SetNativeAdRect", DDJni.Calls[1]);
        Assert.EndsWith("{\"id\":2,\"level\":1}", DDJni.Calls[2]);
        Assert.StartsWith("ShowNativeAd {\"color_bg\"", DDJni.Calls[2]);

        // The gift box opens over it: the native ad hides, the gift-box ad follows, and the
        // native ad comes back when the box closes.
        DDJni.Calls.Clear();
        GameHost.Click("prefabTargetL(Clone)", "OnGift", null);
        Wait(3f);
        Assert.Equal(new[] { "HideNativeAd False", "ShowInterstritialOnly {\"id\":4,\"level\":1}" }, DDJni.Calls);
        DDJni.Calls.Clear();
        GameHost.Click("prefabTargetBox(Clone)", "OnDone", null);
        Wait(0.1f);
        Assert.StartsWith("SetNativeAdRect", DDJni.Calls[0]);
        Assert.Equal("ShowNativeAd  ", DDJni.Calls[1]);

        // Closing the dialog hides the native ad and brings the same banner back.
        DDJni.Calls.Clear();
        GameHost.Click("prefabTargetL(Clone)", "OnClose", null);
        Wait(0.1f);
        Assert.True(DDJni.banner.visible);
        Assert.Equal(bannerToken, DDJni.banner.token);
        Assert.Contains("HideNativeAd True", DDJni.Calls);
        NoErrors();
    }

    static void PlayLevelOne()
    {
        OpenMap();
        GameHost.Press("map1/fg_button1");
        Wait(0.5f);
        GameHost.Click("prefabTargetL(Clone)", "OnPlay", null);
        Wait(3f);
        Assert.Equal("singleGame", Application.loadedLevelName);
    }

    [Fact]
    public void LevelEndsCountPlaysAndPassesAndShowAnInterstitialOnceAPassOrEnoughFailuresAddUp()
    {
        Settings("{'is_interad': true, 'perInterXlose': 100}");
        GameHost.Start();
        PlayLevelOne();

        // A win: the interstitial for a passed level shows after its delay.
        SingleManager.Instance.DoGameOver(3);
        Wait(2f);
        Assert.Contains("ShowInterstitial {\"id\":7,\"level\":1}", DDJni.Calls);
        Assert.Contains("\"playtimes\":1,\"passtimes\":1,", PlayerPrefs.GetString("SaGameConfig"));

        // A loss on the next level: one failure and a few seconds of play (gdt_interad 3,
        // gtt_interad 120 s by default) keep the interstitial off: the long lose and retry dialogs
        // open and no second interstitial shows.
        GameHost.Click("prefabWinL(Clone)", "OnNext", null);
        Wait(0.5f);
        GameHost.Click("prefabTargetL(Clone)", "OnPlay", null);
        Wait(3f);
        SingleManager.Instance.DoGameOver(0);
        Wait(2f);
        GameHost.Click("prefabRebornL(Clone)", "OnClose", null);
        Wait(0.5f);
        GameHost.Click("prefabLoseL(Clone)", "OnClose", null);
        Wait(1f);
        Assert.NotNull(GameHost.FindAny("prefabRetryL(Clone)"));
        Assert.Single(DDJni.Calls, c => c.StartsWith("ShowInterstitial") || c.StartsWith("ShowInterstritialOnly"));
        Assert.Contains("\"playtimes\":2,\"passtimes\":1,", PlayerPrefs.GetString("SaGameConfig"));
        Assert.Contains("\"failureInterstitial\":1", PlayerPrefs.GetString("SaGameConfig"));

        // The counters are read back on the next launch.
        Restart();
        Assert.Equal(2, SaGameConfig.Current.playtimes);
        Assert.Equal(1, SaGameConfig.Current.passtimes);
        NoErrors();
    }

    [Fact]
    public void AnArenaRoundCountsItsAdPauseFromItsStart()
    {
        Global.isSingle = false;
        Global.isGuide = false;
        Load("arena");

        // After one jump the ball falls off the board; one short round is neither freqCB (3)
        // rounds nor secondsCB (120 s) long, so the result screen shows no ad.
        EngineHost.SetKey(KeyCode.W, true);
        EngineHost.Frame(GameHost.FrameTime);
        EngineHost.SetKey(KeyCode.W, false);
        Wait(8f);
        Assert.Equal("end", Application.loadedLevelName);
        Wait(1f);
        Assert.DoesNotContain(DDJni.Calls, c => c.StartsWith("LoadChartBoost") || c.StartsWith("ShowInterstritialOnly"));
        NoErrors();
    }

    [Fact]
    public void TheStartInterstitialWaitsForASecondOpenShowsAfterItsDelayAndThenPauses()
    {
        Settings("{'isStartInterstitial': true}");
        GameHost.Start();
        Wait(2f);
        Assert.DoesNotContain(DDJni.Calls, c => c.StartsWith("ShowStartInterstitial"));

        Restart();
        Assert.DoesNotContain(DDJni.Calls, c => c.StartsWith("ShowStartInterstitial"));
        Wait(1f);
        Assert.Contains("ShowStartInterstitial {\"id\":101,\"level\":-1}", DDJni.Calls);

        // Back on the main menu within tpstartfull_dt (360 min): no second one.
        DDJni.Calls.Clear();
        OpenMap();
        GameHost.Click("Canvas", "OnMain", null);
        Wait(3f);
        Assert.Equal("singleMain", Application.loadedLevelName);
        Assert.DoesNotContain(DDJni.Calls, c => c.StartsWith("ShowStartInterstitial"));
        NoErrors();
    }

    [Fact]
    public void LevelEndsUiAndAdShowsClicksAndPaymentsReachTheAnalyticsWithTheirIds()
    {
        GameHost.Start();
        PlayLevelOne();
        DGSta.Events.Clear();
        SDKAdjust.Events.Clear();

        // A loss opens the long revive dialog: its video button (ui 10) and native ad (ad 17).
        SingleManager.Instance.DoGameOver(0);
        Wait(2f);
        GameHost.Click("prefabRebornL(Clone)", "OnWatch", null);
        Wait(0.1f);
        Assert.Equal(new[] { "OnConsume Hp 1 1", "OnLevelEnd 1 False", "OnShowUI 10 1", "OnAdShow {\"id\":17,\"level\":1}", "OnClickUI 10 1", "OnConsume Video 1 1" }, DGSta.Events);
        Assert.Equal(new[] { "AdjustTrackEvent ADJUST_EVENT_S2", "AdjustTrackEvent ADJUST_EVENT_A10", "AdjustTrackEvent ADJUST_EVENT_A17", "AdjustTrackEvent ADJUST_EVENT_B10" }, SDKAdjust.Events);

        // A paid coin pack, and an ad click reported by its token.
        DGSta.Events.Clear();
        SDKAdjust.Events.Clear();
        DDJni.TestCompletePurchase("ballmania.coin1");
        SaStaRecord.OnAdClick(DGSta.GetToken(SaStaRecord.ad_native_pause, 1));
        Assert.Contains("OnPay 0.99", DGSta.Events);
        Assert.StartsWith("AdjustTrackEventRevenue ADJUST_EVENT_PAYMENT 0.99", SDKAdjust.Events[0]);
        Assert.EndsWith(" USD", SDKAdjust.Events[0]);
        Assert.Equal("AdjustTrackEvent ADJUST_EVENT_B5", SDKAdjust.Events[1]);
        NoErrors();
    }
}
