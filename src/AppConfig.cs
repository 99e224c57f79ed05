/*
 * Holds the app's JSON config and play counters as a component that the Instance getter adds, on
 * first use, to Platform.UnityMessenger's GameObject. Awake resets the counters and parses the
 * config saved in PlayerPrefs, or the bundled "appconfig" text asset if none is saved. Start then
 * fetches a remote version file, and if its version differs from the stored one it downloads the
 * full config. That download replaces the in-memory data and is persisted. The getters read keys
 * under "ads", accept int or double, and return a fixed default otherwise. OnGameStart and
 * OnGameOver feed the counters that ShouldShowCB and ShouldShowAdvancePlay compare against config
 * thresholds.
 */
using UnityEngine;
using LitJson;
using System.Collections;
using System;
public class AppConfig : MonoBehaviour
{
	public const string kNewbee = "newbeeTimes";
	public const string kConfigFile = "appconfig6";
	public const string kConfigVersion = "configver";
	public const string baseUrl = "https://config.example/u2d/projconfig/colorio";

    string configver;

	private static AppConfig instance = null;
	public static AppConfig Instance {
		get {
			if (instance == null) {
				// Created lazily, so Awake, and with it LoadLocalConfig, runs during this first
				// access.
				instance = Platform.UnityMessenger.gameObject.AddComponent<AppConfig>();
			}
			return instance;
		}
	}

	public int playTimes { get; set; }
	public int rankPlayTimes { get; set; }
	public int cbPlayTimes { get; set; }
	public int cbPlayTimeStamp { get; set; }

	public bool firstPlay { get; set; }

	public void OnGameStart()
	{
		if (firstPlay) {
			firstPlay = false;
		}

		// The timestamp is set only while it is still 0, so it records the first game start.
		if (cbPlayTimeStamp == 0) {
			cbPlayTimeStamp = (int)Utils.ConvertToUnixTimestamp(DateTime.Now);
		}
	}

	/// <summary>
	/// playTimes, cbPlayTimes and rankPlayTimes are in-memory only, while the newbee count is
	/// stored in PlayerPrefs and survives restarts.
	/// </summary>
	public void OnGameOver()
	{
		playTimes += 1;
		cbPlayTimes += 1;
		rankPlayTimes += 1;
		// The persistent count rises only while still under the threshold, so it stops growing
		// once it equals GetNoADTimes.
		if (IsNewBeeModel()) {
			int newbeeTimes = GetNewBeePlayTimes();
			newbeeTimes += 1;
			PlayerPrefs.SetInt(kNewbee, newbeeTimes);
			PlayerPrefs.Save();
		}
	}
    public int GetNewBeePlayTimes() {
		return PlayerPrefs.GetInt(kNewbee, 0);
	}
	/// <summary>
	/// With the default threshold of 2, the player counts as new for stored counts 0 and 1 and
	/// stops counting as new once the count reaches 2.
	/// </summary>
	public bool IsNewBeeModel() {
		int newBeeTimes = GetNewBeePlayTimes();
		return newBeeTimes < GetNoADTimes();
	}
   
	public int GetNoADTimes()
	{
		int noadtimes = 2;
		JsonData val = jsonConfigData["ads"]["noadtimes"];
		// JSON numbers may parse as int or double, so both are accepted, and a double is
		// truncated, for example 2.9 gives 2.
		if(val.IsInt){
			noadtimes = (int)val;
		}else if(val.IsDouble){
			noadtimes = (int)(double)val;
		}
		return noadtimes;
	}

	//ads
	public bool ShouldShowStartFull()
	{
		JsonData v = jsonConfigData["ads"]["showStartFull"];
		if(v.IsBoolean){
			return (bool)v;
		}
		return false;
	}

	/// <summary>
	/// Both conditions must hold: the flag must be true and playTimes must reach "advanceplays",
	/// which defaults to 3.
	/// </summary>
	public bool ShouldShowAdvancePlay()
	{
		JsonData v = jsonConfigData["ads"]["showadvanceplay"];
		if(v.IsBoolean){
			if ((bool)v){
				int advancePlays = 3;
				JsonData plays = jsonConfigData["ads"]["advanceplays"];
				if (plays.IsInt){
					advancePlays = (int)plays;
				}else if(plays.IsDouble){
					advancePlays = (int)(double)plays;
				}
				return (playTimes >= advancePlays);
			}
		}
		return false;
	}
	/// <summary>
	/// Unlike the other flags, this one defaults to true when the key is not a boolean.
	/// </summary>
	public bool ShouldShowBattery()
	{
		JsonData v = jsonConfigData["ads"]["showBattery"];
		if(v.IsBoolean){
			return (bool)v;
		}
		return true;
	}
	/// <summary>
	/// Checks double before int, and an int value widens to float.
	/// </summary>
	public float GetCBRateMiniGame()
	{
		JsonData v = jsonConfigData["ads"]["showCBRateMiniGame"];
		if(v.IsDouble){
			return (float)(double)v;
		}else if(v.IsInt){
			return (int)v;
		}
		return 1.0f;
	}
	public float GetCBDelay()
	{
		JsonData v = jsonConfigData["ads"]["dtShowCB"];
		if(v.IsDouble){
			return (float)(double)v;
		}else if(v.IsInt){
			return (int)v;
		}
		return 0.5f;
	}
	public float GetInterstritialDelay()
	{
		JsonData v = jsonConfigData["ads"]["dtInterstritial"];
		if(v.IsDouble){
			return (float)(double)v;
		}else if(v.IsInt){
			return (int)v;
		}
		return 0.5f;
	}
	
	public float GetCloseRankDelay()
    {
		JsonData v = jsonConfigData["ads"]["dtCloseRank"];
		if(v.IsDouble){
			return (float)(double)v;
		}else if(v.IsInt){
			return (int)v;
		}
		return 0f;
	}
	public float GetCloseOverDelay()
	{
		JsonData v = jsonConfigData["ads"]["dtCloseOver"];
		if(v.IsDouble){
			return (float)(double)v;
		}else if(v.IsInt){
			return (int)v;
		}
		return 0.5f;
    }
	public float GetCloseShopDelay()
    {
		JsonData v = jsonConfigData["ads"]["dtCloseShop"];
		if(v.IsDouble){
			return (float)(double)v;
		}else if(v.IsInt){
			return (int)v;
		}
		return 0f;
    }
    public int GetFreqCB()
    {
		JsonData v = jsonConfigData["ads"]["freqCB"];
		if(v.IsInt){
			return (int)v;
		}else if(v.IsDouble){
			return (int)(double)v;
		}
		return 3;
    }
	public int GetFreqRank()
	{
		JsonData v = jsonConfigData["ads"]["freqRank"];
		if(v.IsInt){
			return (int)v;
		}else if(v.IsDouble){
			return (int)(double)v;
		}
		return 10;
	}
	public int GetSecondsCB()
	{
		JsonData v = jsonConfigData["ads"]["secondsCB"];
		if(v.IsInt){
			return (int)v;
		}else if(v.IsDouble){
			return (int)(double)v;
		}
		return 120;
	}
	
	public int GetHBannerShowTime()
    {
		JsonData v = jsonConfigData["ads"]["HBannerShowTime"];
		if(v.IsInt){
			return (int)v;
		}else if(v.IsDouble){
			return (int)(double)v;
		}
		return 2;
    }

    /// <summary>
    /// Either trigger suffices. With the defaults, 3 finished games or 120 seconds since
    /// cbPlayTimeStamp return true. For example, 1 game after 130 seconds gives true.
    /// </summary>
    public bool ShouldShowCB()
    {
        if (cbPlayTimes >= GetFreqCB()) {
            return true;
        }
        // If OnGameStart has not yet set the stamp, it is 0 and the interval equals the whole Unix
        // time, so this check passes.
        long timestamp = (long)Utils.ConvertToUnixTimestamp(DateTime.Now);
        int intervalTime = (int)(timestamp - cbPlayTimeStamp);
        if (intervalTime >= GetSecondsCB()) {
            return true;
        }
        return false;
    }


	/// <summary>
	/// The config must be parsed here, before any getter runs, because every getter indexes
	/// jsonConfigData.
	/// </summary>
	void Awake()
	{
		firstPlay = true;
		rankPlayTimes = 0;
		cbPlayTimes = 0;
		cbPlayTimeStamp = 0;
		LoadLocalConfig();
	}

	void Start() {
		StartCoroutine(CheckConfig());
	}
	//加载本地配置文件
	private void LoadLocalConfig()
	{
		jsonConfigString = PlayerPrefs.GetString(kConfigFile);
		// PlayerPrefs returns an empty string for a missing key. In that case nothing has been
		// downloaded yet, and the bundled asset is used.
		if (jsonConfigString.Length == 0) {
			TextAsset t = (TextAsset)Resources.Load("appconfig", typeof(TextAsset));
			jsonConfigString = t.text;
		}
		jsonConfigData = JsonMapper.ToObject(jsonConfigString);
		SyncPlatformConfig();
	}

	/// <summary>
	/// The raw config text and its parsed form are replaced together after a successful download.
	/// </summary>
	string jsonConfigString = null;
	JsonData jsonConfigData = null;
	
	//获取版本配置文件的URL
	private string GetVersionURL()
	{
		string appVer = DDJni.GetAppVersion();
		// Builds baseUrl/android/<app version>.ver.json, so each app version has its own config
		// files.
		return string.Format("{0}/{1}/{2}.ver.json", baseUrl, "android", appVer);
	}

	//获取版本配置信息文件的URL
	private string GetConfigURL()
	{
		string appVer = DDJni.GetAppVersion();
		return string.Format("{0}/{1}/{2}.json", baseUrl, "android", appVer);
	}

	/// <summary>
	/// A failed request leaves the local config in place.
	/// </summary>
	private IEnumerator CheckConfig()
	{
		string url = GetVersionURL();
		WWW www = new WWW(url);
		yield return www;
		if ((www.error == null) && (www.isDone == true))
		{
			JsonData data = JsonMapper.ToObject(www.text);
			// Kept in a field so UpdateConfig can store this version only after the full config
			// has actually been saved.
			configver = (string)data["ver"];
			string version = PlayerPrefs.GetString(kConfigVersion);
			// A first run has no stored version, so any remote version triggers a download.
			if (version != configver) {
				StartCoroutine(UpdateConfig());
			}
		}
	}

	private IEnumerator UpdateConfig()
	{
		string url = GetConfigURL();
		WWW www = new WWW(url);
		yield return www;
		if ((www.error == null) && (www.isDone == true))
		{
			JsonData data = JsonMapper.ToObject(www.text);
			// A payload is accepted only if it has an "ads" entry, which all the getters read
			// from.
			if (data["ads"] != null) {
				jsonConfigData = data;
				jsonConfigString = www.text;
				PlayerPrefs.SetString(kConfigFile, www.text);
				// The version is saved alongside the config so the next CheckConfig skips the
				// download.
				PlayerPrefs.SetString(kConfigVersion, configver);
                PlayerPrefs.Save();
				SyncPlatformConfig();
			}
		}
	}
	private void SyncPlatformConfig()
	{
	}
}
