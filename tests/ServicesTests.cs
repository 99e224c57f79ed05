/*
 * Tests for two Spine bone timelines and for the game's server-backed parts: remote app config
 * with version caching, score upload with key renewal, day-score rollover, rankings, and merging
 * server scores into local game data. The Spine tests build a skeleton by hand and check bone
 * values after each Apply. Each server test drives ConfigServer or ScoreServer and advances time
 * with Wait so the requests finish. It then checks PlayerPrefs, NetMgr state or the request log in
 * WebServers.Requests, and ends with NoErrors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using Servers;
using Spine;
using UnityEngine;
using Xunit;

public class SpineTests : GameTest
{
    [Fact]
    public void RotateTimelineTurnsTheBoneTheShortWayBetweenKeyframesAndBlendsByAlpha()
    {
        // Bone index 1 has setup rotation 10. The expected values show that keyframe angles are
        // added to that setup rotation.
        Skeleton skeleton = new Skeleton();
        BoneData setup = new BoneData("arm");
        setup.rotation = 10;
        skeleton.bones.Add(new Bone(new BoneData("root")));
        skeleton.bones.Add(new Bone(setup));
        Bone bone = skeleton.bones[1];
        RotateTimeline timeline = new RotateTimeline(4);
        timeline.BoneIndex = 1;
        timeline.SetFrame(0, 0.5f, 0);
        timeline.SetFrame(1, 1.5f, 90);
        timeline.SetFrame(2, 2.5f, 170);
        timeline.SetFrame(3, 3.5f, -170);
        // SetStepped(1) makes the segment from frame 1 (1.5 s) to frame 2 (2.5 s) hold its
        // starting angle instead of interpolating.
        timeline.SetStepped(1);

        // Time 0.25 is before the first keyframe at 0.5, so the bone keeps its setup rotation.
        timeline.Apply(skeleton, 0, 0.25f, null, 1);
        Assert.Equal(10, bone.rotation);

        // Time 1 is halfway between 0 at 0.5 and 90 at 1.5, giving 45; adding the setup 10 gives
        // 55.
        timeline.Apply(skeleton, 0, 1f, null, 1);
        Assert.Equal(55, bone.rotation, 3);

        // The stepped segment holds the angle of the keyframe that starts it.
        timeline.Apply(skeleton, 0, 2f, null, 1);
        Assert.Equal(100, bone.rotation, 3);

        // 170 to -170 passes through 180: three quarters of the way is 185 (setup 10 added: 195 = -165).
        bone.SetToSetupPose();
        timeline.Apply(skeleton, 0, 3.25f, null, 1);
        Assert.Equal(-165, bone.rotation, 3);

        // After the last keyframe, alpha 0.5 goes half way from 10 to -160.
        bone.SetToSetupPose();
        timeline.Apply(skeleton, 0, 9f, null, 0.5f);
        Assert.Equal(-75, bone.rotation, 3);
        // The root bone at index 0 stays at 0 because BoneIndex targets only bone 1.
        Assert.Equal(0, skeleton.bones[0].rotation);
    }

    [Fact]
    public void ScaleTimelineMultipliesTheSetupScaleBetweenKeyframesAndBlendsByAlpha()
    {
        Skeleton skeleton = new Skeleton();
        BoneData setup = new BoneData("body");
        // Only scaleX gets a setup value of 2; scaleY reads 1 before any key applies. Keyframe
        // values multiply the setup scale.
        setup.scaleX = 2;
        skeleton.bones.Add(new Bone(setup));
        Bone bone = skeleton.bones[0];
        ScaleTimeline timeline = new ScaleTimeline(2);
        timeline.SetFrame(0, 1, 1, 1);
        timeline.SetFrame(1, 3, 2, 0.5f);

        timeline.Apply(skeleton, 0, 0.5f, null, 1);
        Assert.Equal(2, bone.scaleX);
        Assert.Equal(1, bone.scaleY);

        // Time 2 is halfway between the keys at 1 and 3. The x factor is 1.5, times setup 2,
        // giving 3; the y factor is 0.75, times 1, giving 0.75.
        timeline.Apply(skeleton, 0, 2, null, 1);
        Assert.Equal(3, bone.scaleX, 3);
        Assert.Equal(0.75f, bone.scaleY, 3);

        bone.SetToSetupPose();
        // Past the last key the targets are 2×2 = 4 and 0.5. Alpha 0.25 moves a quarter of the way
        // from setup: 2 + 0.25×2 = 2.5 and 1 − 0.25×0.5 = 0.875.
        timeline.Apply(skeleton, 0, 5, null, 0.25f);
        Assert.Equal(2.5f, bone.scaleX, 3);
        Assert.Equal(0.875f, bone.scaleY, 3);
    }
}

public class ServerTests : GameTest
{
    /// <summary>
    /// ConfigJson is the served config. Its noadtimes of 4 differs from the bundled 2, so the
    /// getter shows which copy answers.
    /// </summary>
    const string ConfigJson = "{\"ads\":{\"noadtimes\":4,\"showStartFull\":true,\"showadvanceplay\":true,\"advanceplays\":2,"
        + "\"showBattery\":false,\"showCBRateMiniGame\":0,\"dtShowCB\":1.5,\"dtInterstritial\":2,\"dtCloseRank\":1,"
        + "\"dtCloseOver\":3,\"dtCloseShop\":1,\"freqCB\":2,\"freqRank\":5,\"secondsCB\":100000,\"HBannerShowTime\":4}}";
    const string ConfigJsonPath = "/u2d/projconfig/colorio/android/1.0.json";

    public ServerTests()
    {
        // xUnit builds a new instance per test, so every test starts with this key. The score
        // server refuses it, which forces a key renewal.
        NetMgr.key = "YOUR_DEFAULT_KEY";
    }

    [Fact]
    public void AppConfigTakesANewerServerVersionCachesItAndKeepsItWhileTheVersionStays()
    {
        // No server reachable: the bundled config stays.
        Assert.Equal(2, AppConfig.Instance.GetNoADTimes());
        // With nothing published, waiting leaves the bundled value and stores no version.
        Wait(0.5f);
        Assert.Equal(2, AppConfig.Instance.GetNoADTimes());
        Assert.Equal(string.Empty, PlayerPrefs.GetString("configver"));

        EngineHost.Reset();
        // After publishing version 7, the getter still answers 2 until the download completes
        // during the wait.
        ConfigServer.Publish("1.0", "7", ConfigJson);
        Assert.Equal(2, AppConfig.Instance.GetNoADTimes());
        Wait(0.5f);
        Assert.Equal(4, AppConfig.Instance.GetNoADTimes());
        // The downloaded JSON is cached under appconfig6 and its version under configver.
        Assert.Equal(ConfigJson, PlayerPrefs.GetString("appconfig6"));
        Assert.Equal("7", PlayerPrefs.GetString("configver"));
        NoErrors();

        // Next launch: the same version is not downloaded again, the cached copy answers.
        EngineHost.Reset();
        EngineHost.ReloadPlayerPrefs();
        // This publishes changed content under the same version 7. A new download would raise the
        // value to 9.
        ConfigServer.Publish("1.0", "7", ConfigJson.Replace("\"noadtimes\":4", "\"noadtimes\":9"));
        Assert.Equal(4, AppConfig.Instance.GetNoADTimes());
        Wait(0.5f);
        Assert.Equal(4, AppConfig.Instance.GetNoADTimes());
        // Only one request for the config path appears in the log.
        Assert.Single(WebServers.Requests, r => r.Contains(ConfigJsonPath));
        NoErrors();
    }

    [Fact]
    public void AppConfigGettersAnswerFromTheServerConfigAndCountFinishedGames()
    {
        ConfigServer.Publish("1.0", "2", ConfigJson);
        AppConfig config = AppConfig.Instance;
        Wait(0.5f);

        Assert.True(config.ShouldShowStartFull());
        Assert.False(config.ShouldShowBattery());
        Assert.Equal(0f, config.GetCBRateMiniGame());
        Assert.Equal(1.5f, config.GetCBDelay());
        Assert.Equal(3f, config.GetCloseOverDelay());
        Assert.Equal(5, config.GetFreqRank());
        Assert.Equal(4, config.GetHBannerShowTime());

        // ConfigJson sets advanceplays and freqCB to 2. After one game over, neither advance play
        // nor CB is due; after the second, both are.
        config.OnGameStart();
        Assert.False(config.ShouldShowAdvancePlay());
        Assert.False(config.ShouldShowCB());
        config.OnGameOver();
        Assert.False(config.ShouldShowAdvancePlay());
        Assert.False(config.ShouldShowCB());
        Assert.True(config.IsNewBeeModel());
        config.OnGameOver();
        Assert.True(config.ShouldShowAdvancePlay());
        Assert.True(config.ShouldShowCB());
        // Three more game overs bring the stored count to 4, after which IsNewBeeModel turns
        // false.
        for (int i = 0; i < 3; i++)
        {
            config.OnGameOver();
        }
        Assert.Equal(4, PlayerPrefs.GetInt("newbeeTimes"));
        Assert.False(config.IsNewBeeModel());
        NoErrors();
    }

    [Fact]
    public void TheEndOfARoundSendsTheScoreAndARefusedKeyIsRenewedForTheNextRound()
    {
        ScoreServer.Start();
        Global.diffNO = 2;
        Global.playerHighestLife = 150;
        // Loading the end scene finishes a round on difficulty 2 with 150 as the score.
        Load("end");

        string uid = GameDataSingleton.Data.uid;
        // The first save gets 403, so a new key is fetched. The log holds both requests in that
        // order, and NetMgr.key becomes the server's key for this uid.
        Assert.Equal(new[] { "POST scores.example/user/save_gdata 403", "POST scores.example/user/key 200" }, WebServers.Requests);
        Assert.Equal(ScoreServer.KeyOf(uid), NetMgr.key);
        // The local GameData in PlayerPrefs holds the round's 150 as both the best score and the
        // day score.
        GameData saved = JsonMapper.ToObject<GameData>(PlayerPrefs.GetString("GameData"));
        Assert.Equal(150, saved.score_data["diff2"]["score"]);
        Assert.Equal(150, saved.score_data["diff2"]["day_score"]);

        // The second round saves with the renewed key and gets 200. GetScoreInfo then reports 200
        // with rank 1.
        Global.playerHighestLife = 200;
        Load("end");
        Assert.Equal("POST scores.example/user/save_gdata 200", WebServers.Requests.Last());
        NetMgr.Instance.GetScoreInfo();
        Wait(0.2f);
        JsonData info = JsonMapper.ToObject(Global.scoreInfoStr)["diff2"];
        Assert.Equal(200, (int)info["score"]);
        Assert.Equal(1, (int)info["rank"]);
        Assert.Equal(200, (int)info["day_score"]);
        NoErrors();
    }

    [Fact]
    public void TheFirstRoundsOfANewDayCountAsThatDaysScore()
    {
        ScoreServer.Start();
        GameData data = GameDataSingleton.Data;
        // Last played three days ago: that day ended two midnights ago.
        data.day_time = (int)Utils.ConvertToUnixTimestamp(DateTime.Today.AddDays(-2));
        // This day_score of 500 belongs to the old day.
        data.score_data["diff0"]["day_score"] = 500;
        Global.diffNO = 0;
        Global.playerHighestLife = 120;
        // Two rounds follow, 120 then 90. The first replaces the stale 500 because the day
        // changed; the second is lower and leaves 120.
        Load("end");
        Global.playerHighestLife = 90;
        Load("end");

        GameData saved = JsonMapper.ToObject<GameData>(PlayerPrefs.GetString("GameData"));
        Assert.Equal(120, saved.score_data["diff0"]["day_score"]);
        // day_time moves to the next midnight, the end of today.
        Assert.Equal((int)Utils.ConvertToUnixTimestamp(DateTime.Today.AddDays(1)), saved.day_time);
        NoErrors();
    }

    [Fact]
    public void RanksAreTheServersRankingOfTheSeededPlayers()
    {
        ScoreServer.Start();
        int now = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // Ann scored 100 seconds ago and Bob 200000 seconds (over two days) ago, both on
        // difficulty 3.
        ScoreServer.SetScore("ann", "Ann", 3, 300, now - 100, 300, now - 100);
        ScoreServer.SetScore("bob", "Bob", 3, 100, now - 200000, 100, now - 200000);
        GameObject caller = new GameObject("rankPanel");
        List<string> answers = new List<string>();
        // GetKey's reply is the first entry in answers; the player's 200 on difficulty 3 is then
        // sent with that key.
        NetMgr.Instance.GetKey(caller, answers.Add);
        Wait(0.2f);
        Global.diffNO = 3;
        Global.playerHighestLife = 200;
        NetMgr.Instance.SendGameData();
        Wait(0.2f);

        // The two rank calls add the second and third answers. The assertions below expect
        // answers[1] to equal the cached all-time result.
        NetMgr.Instance.GetRank("AllTime", "3", caller, answers.Add);
        NetMgr.Instance.GetRankStep("Today", "3", caller, answers.Add);
        Wait(0.2f);

        JsonData all = JsonMapper.ToObject(PlayerPrefs.GetString("RankResultAllTime3"));
        // The player's 200 ranks second, between Ann's 300 and Bob's 100.
        Assert.Equal(2, (int)all["rank"]);
        Assert.Equal(new[] { "Ann", "player", "Bob" }, Names(all));
        Assert.Equal(new[] { 300, 200, 100 }, Enumerable.Range(0, 3).Select(i => (int)all["list"][i]["score"]));
        // Bob's day score is from an earlier day, so today's ranking leaves him out.
        JsonData today = JsonMapper.ToObject(PlayerPrefs.GetString("StepResultToday3"));
        Assert.Equal(2, (int)today["rank"]);
        Assert.Equal(new[] { "Ann", "player" }, Names(today));
        Assert.Equal(3, answers.Count);
        Assert.Equal(PlayerPrefs.GetString("RankResultAllTime3"), answers[1]);
        NoErrors();
    }

    [Fact]
    public void GetGameDataTakesOnlyTheHigherScoresTheServerHolds()
    {
        ScoreServer.Start();
        // A null caller and callback are passed; this call is used only to obtain a key.
        NetMgr.Instance.GetKey(null, null);
        Wait(0.2f);
        Global.diffNO = 1;
        Global.playerHighestLife = 80;
        NetMgr.Instance.SendGameData();
        Wait(0.2f);
        string uid = GameDataSingleton.Data.uid;
        // After the local 80 on difficulty 1 is saved, the server gets 500 on difficulty 4 (time
        // 1000) and a lower 50 on difficulty 1.
        ScoreServer.SetScore(uid, "player", 4, 500, 1000, 0, 0);
        ScoreServer.SetScore(uid, "player", 1, 50, 1000, 50, 1000);

        // The merge takes difficulty 4 from the server and keeps the local 80 on difficulty 1,
        // because it is higher.
        NetMgr.Instance.GetGameData();
        Wait(0.2f);

        Assert.Equal("POST scores.example/user/gdata 200", WebServers.Requests.Last());
        Assert.Equal(500, GameDataSingleton.Data.score_data["diff4"]["score"]);
        Assert.Equal(1000, GameDataSingleton.Data.score_data["diff4"]["score_time"]);
        Assert.Equal(80, GameDataSingleton.Data.score_data["diff1"]["score"]);
        Assert.Equal(80, GameDataSingleton.Data.score_data["diff1"]["day_score"]);
        NoErrors();
    }

    /// <summary>
    /// Returns each entry's name from rank["list"], in the server's order.
    /// </summary>
    static string[] Names(JsonData rank)
    {
        JsonData list = rank["list"];
        return Enumerable.Range(0, list.Count).Select(i => (string)list[i]["name"]).ToArray();
    }
}
