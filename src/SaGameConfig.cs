/*
 * Keeps per-player play counters and decides when interstitial, start-of-app, gift-box and native
 * ads are shown. Every tunable threshold is read from SaAppConfig game-function settings, each
 * with a fixed default. One component instance publishes itself through Current, loads its
 * counters from PlayerPrefs in Awake and writes them back in SaveLocal. OnGameStart and OnGameEnd
 * feed the win, loss and play-time counters that IsInterstitialOn tests. OnGameoverAD then picks a
 * Chartboost or another interstitial, and the show methods reset those counters and make the
 * platform call after a configured delay inside a coroutine.
 */
using UnityEngine;
using LitJson;
using System.Collections;

public class SaGameConfig : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so Current is null before the component wakes and
    /// after it is destroyed; a second instance waking later would overwrite the first.
    /// </summary>
    private static SaGameConfig current = null;
    public static SaGameConfig Current
    {
        get
        {
            return current;
        }
    }

    /// <summary>
    /// UTC Unix time taken in OnGameStart; OnGameEnd subtracts it from the end time to get the
    /// length of the game just played.
    /// </summary>
    private double startTimestamp;
    /// <summary>
    /// Play time summed since the last counter reset by a show method. SaveLocal does not write it,
    /// so it starts again at zero on every launch.
    /// </summary>
    private double playtimeInterstitial;
    /// <summary>
    /// Local timestamp before which ShowStartInterstitial will not queue another start ad. It is
    /// not persisted and starts at zero, so the first check of a launch passes on time alone.
    /// </summary>
    private double startInterStamp;
    [HideInInspector]
    public int playtimes = 0;
    [HideInInspector]
    public int passtimes = 0;
    [HideInInspector]
    public int passlogins = 0;
    [HideInInspector]
    public int passshares = 0;
    [HideInInspector]
    public int passInterstitial = 0;
    [HideInInspector]
    public int failureInterstitial = 0;
    [HideInInspector]
    public double lastSharestamp = 0;

    void Awake()
    {
        current = this;
        // Loading in Awake puts the saved counters in place before any later Start or gameplay
        // call reads them through Current.
        ReadLocal();
    }

    void OnDestroy()
    {
        current = null;
    }

    void OnEnable()
    {
        // The handler is attached only while the component is enabled, and OnDisable removes it,
        // so the static event never calls a disabled or destroyed component.
        Platform.UnityMessenger.eventStartInterstitialDidShow += startInterstitialDidShow;
    }

    void OnDisable()
    {
        Platform.UnityMessenger.eventStartInterstitialDidShow -= startInterstitialDidShow;
    }

    void startInterstitialDidShow(string token)
    {
        // After a start interstitial is shown, the next allowed time moves to now plus the expiry;
        // with the default 360-minute setting that is now plus 21600.
        double nowstamp = Utils.ConvertToLocalTimestamp(System.DateTime.Now);
        float expiresTime = GetStartInterstitialExpires();
        startInterStamp = nowstamp + expiresTime;
    }

    private void ReadLocal()
    {
        // PlayerPrefs.GetString returns an empty string for a missing key, so on a first launch
        // parsing is skipped and the zero defaults stay.
        string jsonString = PlayerPrefs.GetString("SaGameConfig");
        if (jsonString != null && jsonString.Length > 0)
        {
            JsonData jsonStatic = JsonMapper.ToObject(jsonString);
            // Only an object root is read; any other JSON shape leaves every counter at its
            // current value.
            if (jsonStatic != null && jsonStatic.IsObject)
            {
                playtimes = JsonHelper.GetInt(jsonStatic, "playtimes");
                passtimes = JsonHelper.GetInt(jsonStatic, "passtimes");
                passlogins = JsonHelper.GetInt(jsonStatic, "passlogins");
                passshares = JsonHelper.GetInt(jsonStatic, "passshares");
                passInterstitial = JsonHelper.GetInt(jsonStatic, "passInterstitial");
                failureInterstitial = JsonHelper.GetInt(jsonStatic, "failureInterstitial");
                lastSharestamp = JsonHelper.GetDouble(jsonStatic, "lastSharestamp");
            }
        }
    }

#region BarterCenter
	
	/// <summary>
	/// Waits the given seconds of scaled game time before the native call. Like the other delayed
	/// helpers below, it runs under StartCoroutine on this component, so it stops if the GameObject
	/// is deactivated or destroyed first.
	/// </summary>
	IEnumerator _LoadChartBoost(string token, float duration)
	{
		yield return new WaitForSeconds(duration);
        DDJni.LoadChartBoost(token);
	}
	
	/// <summary>
	/// Loads ChartBoost
	/// </summary>
	/// <param name="token">analytics token</param>
	/// <param name="reset">reset Interstitial status or not</param>
	public void LoadChartBoost(string token, bool reset = true)
	{
		// Resetting zeroes all three values that IsInterstitialOn tests. After an ad, the gate
		// stays closed until a new win, enough losses or enough play time build up.
		if(reset)
		{
			passInterstitial = 0;
			failureInterstitial = 0;
			playtimeInterstitial = 0;
		}
		
		// The delay comes from dt_cb, 0.5 seconds by default.
		StartCoroutine(_LoadChartBoost(token, GetDelayChartboost()));
	}
	
	
	IEnumerator _ShowInterstritialOnly(string token, float duration)
	{
		yield return new WaitForSeconds(duration);
        DDJni.ShowInterstritialOnly(token);
	}
	
	IEnumerator _ShowInterstritial(string token, float duration)
	{
		yield return new WaitForSeconds(duration);
        DDJni.ShowInterstitial(token);
	}
		
	IEnumerator _ShowRewardedInterstritialOnly(string token, float duration)
	{
		yield return new WaitForSeconds(duration);
        DDJni.ShowRewardedInterstritialOnly(token);
	}
	
	public void ShowStartInterstitial()
    {
        // Nothing happens unless SaAppConfig enables start interstitials; both branches also
        // require the stored next-allowed time to have passed.
        if (SaAppConfig.GetIsStartInterstitial())
        {
            double nowstamp = Utils.ConvertToLocalTimestamp(System.DateTime.Now);
            // When isStartXF is off, which is the default, the ad also waits until DGSta reports
            // more than one app open, so the first open shows none.
            if (!GetShowStartInterstitialAtFirst())
            {
                if (nowstamp > startInterStamp && DGSta.GetAppOpenTimes() > 1)
                {
                    float duration = GetStartInterstitialDelay();
                    StartCoroutine(_ShowStartInterstitial(duration));
                }
            }
            else
            {
                if (nowstamp > startInterStamp)
                {
                    float duration = GetStartInterstitialDelay();
                    StartCoroutine(_ShowStartInterstitial(duration));
                }
            }
        }
    }

	IEnumerator _ShowStartInterstitial(float duration)
	{
		yield return new WaitForSeconds(duration);
        // The token is built for ad id ad_startfull (101) with level -1.
        DDJni.ShowStartInterstitial(DGSta.GetToken(SaStaRecord.ad_startfull, -1));
	}

	/// <summary>
	/// Shows Interstritial
	/// </summary>
	/// <param name="token">analytics token</param>
	/// <param name="reset">reset Interstitial status or not</param>
	public void ShowInterstritial(string token, bool reset = true)
	{
        // With reset, the counters are cleared and the dt_interad delay is used. Without it, as on
        // the gift-box path, the counters are kept and the dt_bxinterad gift delay is used.
        if (reset)
        {
            passInterstitial = 0;
            failureInterstitial = 0;
            playtimeInterstitial = 0;
		
            StartCoroutine(_ShowInterstritial(token, GetDelayInterstitial()));
	    }
        else
        {
		    StartCoroutine(_ShowInterstritial(token, GetGiftDelayInterstitial()));
	    }
	}
	
	/// <summary>
	/// Shows Interstritial Only
	/// </summary>
	/// <param name="token">analytics token</param>
	/// <param name="reset">reset Interstitial status or not</param>
	public void ShowInterstritialOnly(string token, bool reset = true)
	{
		// Same split as ShowInterstritial, but it ends in DDJni.ShowInterstritialOnly.
		if(reset)
		{
			passInterstitial = 0;
			failureInterstitial = 0;
			playtimeInterstitial = 0;

            StartCoroutine(_ShowInterstritialOnly(token, GetDelayInterstitial()));
		}
        else
        {
            StartCoroutine(_ShowInterstritialOnly(token, GetGiftDelayInterstitial()));
        }
	}
	
	
	
#endregion

    /// <summary>
    /// 保存数据
    /// </summary>
    public void SaveLocal()
    {
        // Writes the same seven keys that ReadLocal reads, under the same PlayerPrefs key;
        // playtimeInterstitial, startTimestamp and startInterStamp are not included.
        JsonData jsonStatic = new JsonData();
        jsonStatic["playtimes"] = playtimes;
        jsonStatic["passtimes"] = passtimes;
        jsonStatic["passlogins"] = passlogins;
        jsonStatic["passshares"] = passshares;
        jsonStatic["passInterstitial"] = passInterstitial;
        jsonStatic["failureInterstitial"] = failureInterstitial;
        jsonStatic["lastSharestamp"] = lastSharestamp;

        PlayerPrefs.SetString("SaGameConfig", jsonStatic.ToJson());
    }

    /// <summary>
    /// 入口
    /// </summary>
    public int GetLogins()
    {
        // Settings come back as float and the cast truncates, so a stored 3.9 becomes 3; every int
        // getter below works the same way.
        float settingValue = SaAppConfig.GetGameFunctionSettingFloat("start_fblogin", 3);
        return (int)settingValue;
    }

    /// <summary>
    /// 通关
    /// </summary>
    public int GetShares()
    {
        float settingValue = SaAppConfig.GetGameFunctionSettingFloat("start_fbshare", 3);
        return (int)settingValue;
    }
    
    public int GetSharesHours()
    {
        // Hours to wait between shares; IsShareOn multiplies this by 3600.
        float settingValue = SaAppConfig.GetGameFunctionSettingFloat("st_fbshatre", 12);
        return (int)settingValue;
    }
	
	//Chartboost广告延迟时间
	public float GetDelayChartboost()
	{
		// Returned unrounded as seconds for WaitForSeconds, unlike the int getters.
		float settingValue = SaAppConfig.GetGameFunctionSettingFloat("dt_cb", 0.5f);
		return settingValue;
	}
	
    //GetIsInterstitialOn
    public bool GetIsInterstitialOn()
    {
        bool settingValue = SaAppConfig.GetGameFunctionSettingBool("is_interad", false);
        return settingValue;
    }
	
	//Interstitial广告延迟时间
	public float GetDelayInterstitial()
	{
		// Delay for reset shows; gift-box shows use GetGiftDelayInterstitial instead.
		float settingValue = SaAppConfig.GetGameFunctionSettingFloat("dt_interad", 0.5f);
		return settingValue;
	}
	
	//interstitial最少游戏时长
	public int GetInterstitialPlaytime()
	{
		// Compared with playtimeInterstitial, which sums differences of ConvertToUnixTimestamp
		// values.
		float settingValue = SaAppConfig.GetGameFunctionSettingFloat("gtt_interad", 120);
		return (int)settingValue;
	}
	
	//interstitial展现的最小关卡
	public int GetInterstitialMinLevel()
	{
		float settingValue = SaAppConfig.GetGameFunctionSettingFloat("start_interad", 1);
		return (int)settingValue;
	}
	
	//interstitial失败次数
	public int GetInterstitialFailures()
	{
		// Threshold for failureInterstitial; with the default 3, the third loss since a reset
		// opens the gate.
		float settingValue = SaAppConfig.GetGameFunctionSettingFloat("gdt_interad", 3);
		return (int)settingValue;
	}
	
	//GetIsHeartGiftOn
    public bool GetIsHeartGiftOn()
    {
        bool settingValue = SaAppConfig.GetGameFunctionSettingBool("is_lbxinterad", true);
        return settingValue;
    }
	
	//GetIsCoinGiftOn
    public bool GetIsCoinGiftOn()
    {
        bool settingValue = SaAppConfig.GetGameFunctionSettingBool("is_cbxinterad", true);
        return settingValue;
    }
	
	//HeartGift广告冷却时间
	public int GetHeartGiftCD()
	{
		float settingValue = SaAppConfig.GetGameFunctionSettingFloat("wt_lbxinterad", 900);
		return (int)settingValue;
	}
	
	//CoinGift广告冷却时间
	public int GetCoinGiftCD()
	{
		float settingValue = SaAppConfig.GetGameFunctionSettingFloat("wt_cbxinterad", 900);
		return (int)settingValue;
	}
	
	//GiftInterstitial广告延迟时间
	public float GetGiftDelayInterstitial()
	{
		// Used by both show methods when they are called with reset false.
		float settingValue = SaAppConfig.GetGameFunctionSettingFloat("dt_bxinterad", 0.5f);
		return settingValue;
	}
	
	//GetIsHeartVideoOn
    public bool GetIsHeartVideoOn()
    {
        bool settingValue = SaAppConfig.GetGameFunctionSettingBool("is_lvideoad", true);
        return settingValue;
    }
	
	//GetIsCoinVideoOn
    public bool GetIsCoinVideoOn()
    {
        bool settingValue = SaAppConfig.GetGameFunctionSettingBool("is_cvideoad", true);
        return settingValue;
    }
	
	//HeartVideo广告冷却时间
	public int GetHeartVideoCD()
	{
		float settingValue = SaAppConfig.GetGameFunctionSettingFloat("wt_lvideoad", 900);
		return (int)settingValue;
	}
	
	//CoinVideo广告冷却时间
	public int GetCoinVideoCD()
	{
		float settingValue = SaAppConfig.GetGameFunctionSettingFloat("wt_cvideoad", 900);
		return (int)settingValue;
	}
	
#region SpreadAD Push
	
	//闯关n失败后显示
	public int GetGameEasy()
	{
		float settingValue = SaAppConfig.GetGameFunctionSettingFloat("gameeasy", 3);
		return (int)settingValue;
	}
	
	//地图底部Banner开关(开启后在地图场景显示小推)
	public bool GetIsMapBannerOn()
	{
		bool settingValue = SaAppConfig.GetGameFunctionSettingBool("is_mapbanner", true);
		return settingValue;
	}
	
	//游戏底部Banner开关(开启后在游戏场景显示Withub)
	public bool GetIsGameBannerOn()
	{
		bool settingValue = SaAppConfig.GetGameFunctionSettingBool("is_gamebanner", false);
		return settingValue;
	}
	
	//Countdow秒数
    public int GetCountDown()
    {
        float settingValue = SaAppConfig.GetGameFunctionSettingFloat("countdown", 10);
        return (int)settingValue;
    }
	
	//展示胜利大Dialog
    public bool GetIsWinNativeAdOn()
    {
        bool settingValue = SaAppConfig.GetGameFunctionSettingBool("is_winnativead", true);
        return settingValue;
    }
		
	//展示失败大Dialog
    public bool GetIsGameoverNativeAdOn()
    {
        bool settingValue = SaAppConfig.GetGameFunctionSettingBool("is_renativead", true);
        return settingValue;
    }
		
	/// <summary>
	/// The four win weights are read together in GetNativeTheme in the order FBlack, Black, White,
	/// FWhite, each 25 by default; the Failed variants serve the loss case in the same order.
	/// </summary>
	public int GetNativeThemeFBlackWin()
	{
		float settingValue = SaAppConfig.GetGameFunctionSettingFloat("pc_fblacknative", 25);
		return (int)settingValue;
	}

	public int GetNativeThemeFBlackFailed()
	{
		float settingValue = SaAppConfig.GetGameFunctionSettingFloat("pc_lfblacknative", 25);
		return (int)settingValue;
	}
	
	
	public int GetNativeThemeBlackWin()
	{
		float settingValue = SaAppConfig.GetGameFunctionSettingFloat("pc_blacknative", 25);
		return (int)settingValue;
	}

	public int GetNativeThemeBlackFailed()
	{
		float settingValue = SaAppConfig.GetGameFunctionSettingFloat("pc_lblacknative", 25);
		return (int)settingValue;
	}
	
	
	public int GetNativeThemeWhiteWin()
	{
		float settingValue = SaAppConfig.GetGameFunctionSettingFloat("pc_whitenative", 25);
		return (int)settingValue;
	}

	public int GetNativeThemeWhiteFailed()
	{
		float settingValue = SaAppConfig.GetGameFunctionSettingFloat("pc_lwhitenative", 25);
		return (int)settingValue;
	}
	
	public int GetNativeThemeFWhiteWin()
	{
		float settingValue = SaAppConfig.GetGameFunctionSettingFloat("pc_fwhitenative", 25);
		return (int)settingValue;
	}

	public int GetNativeThemeFWhiteFailed()
	{
		float settingValue = SaAppConfig.GetGameFunctionSettingFloat("pc_lfwhitenative", 25);
		return (int)settingValue;
	}
	
#endregion

#region GiftBox
	
	//GetIsGiftBoxAdOn
    public bool GetIsGiftBoxAdOn()
    {
        bool settingValue = SaAppConfig.GetGameFunctionSettingBool("is_lhad", false);
        return settingValue;
    }
	
	//礼盒开启等级
	public int GetGiftBoxStartLevel()
	{
		float settingValue = SaAppConfig.GetGameFunctionSettingFloat("start_lhad", 1);
		return (int)settingValue;
	}
	
	public int GetGiftBoxInterPR()
	{
		float settingValue = SaAppConfig.GetGameFunctionSettingFloat("pc_lhinter", 50);
		return (int)settingValue;
	}
	
	//礼盒视频播放概率
	public int GetGiftBoxVideoPR()
	{
		float settingValue = SaAppConfig.GetGameFunctionSettingFloat("pc_lhvideo", 50);
		return (int)settingValue;
	}

    //礼盒显示概率
    public int GetGiftBoxShowPR()
    {
        float settingValue = SaAppConfig.GetGameFunctionSettingFloat("lvshow", 50);
        return (int)settingValue;
    }
	
	//礼盒概率
	public int[] GetGiftBoxPR()
	{
		// Parses a comma-separated list of eleven values by default. Any entry that fails
		// int.TryParse becomes 1, so "5,x,3" yields {5,1,3}.
		string settingValue = SaAppConfig.GetGameFunctionSettingString("pc_lhjl", "11,11,10,8,5,11,11,10,8,5,3");
		string[] arrayValue = settingValue.Split(',');
		if(arrayValue.Length > 0)
		{
			int[]  prValues = new int[arrayValue.Length]; 
			for(int i=0; i<arrayValue.Length; i++)
			{
				int value = 0;
				if(int.TryParse(arrayValue[i], out value))
				{
					prValues[i] = value;
				}
				else
				{
					prValues[i] = 1;
				}
			}
			return prValues;
		}
		return null;
	}

#endregion

    //only show inter ad
    public bool GetIsInterOnlyOn()
    {
        bool settingValue = SaAppConfig.GetGameFunctionSettingBool("is_onlyinter", true);
        return settingValue;
    }

    //tapjoy id
    public string GetTapjoyActionId()
    {
        string settingValue = SaAppConfig.GetGameFunctionSettingString("tapjoy_id", string.Empty);
        return settingValue;
    }

    //tapjoy stage
    public int GetTapjoyActionLevel()
    {
        float settingValue = SaAppConfig.GetGameFunctionSettingFloat("tapjoy_stage", 5);
        return (int)settingValue;
    }

#region Start Interstitial

    //First Start Interstitial
    public bool GetShowStartInterstitialAtFirst()
    {
        bool settingValue = SaAppConfig.GetGameFunctionSettingBool("isStartXF", false);
        return settingValue;
    }

    //Start Interstitial Delay
    public float GetStartInterstitialDelay()
    {
        // Seconds to wait before DDJni.ShowStartInterstitial, 1 by default.
        float settingValue = SaAppConfig.GetGameFunctionSettingFloat("dt_startx", 1f);
        return settingValue;
    }

    //Start Interstitial Expires
    public float GetStartInterstitialExpires()
    {
        float settingValue = SaAppConfig.GetGameFunctionSettingFloat("tpstartfull_dt", 360);
        // The setting is in minutes; times 60 gives the span added to startInterStamp, so the
        // default 360 becomes 21600.
        return settingValue * 60;
    }

#endregion

#region Spread Banner

    //Spread Banner
    public bool GetIsSpreadBannerOn()
    {
        bool settingValue = SaAppConfig.GetGameFunctionSettingBool("isBannerX", false);
        return settingValue;
    }

    //Map Spread Banner PR
    public int GetMapSpreadBannerPR()
    {
        float settingValue = SaAppConfig.GetGameFunctionSettingFloat("perbannerXmap", 10);
        return (int)settingValue;
    }

    //Map Spread Stickee PR
    public int GetMapStickeePR()
    {
        float settingValue = SaAppConfig.GetGameFunctionSettingFloat("perStickeeXmap", 20);
        return (int)settingValue;
    }

#endregion 

#region Interstitial PR

    public int GetGiftBoxInterstitialPR()
    {
         // Read by ShowGiftBoxAd as the percent chance of trying the regular interstitial.
         float settingValue = SaAppConfig.GetGameFunctionSettingFloat("perInterXlh", 10);
        return (int)settingValue;
    }

    public int GetFlopInterstitialPR()
    {
        float settingValue = SaAppConfig.GetGameFunctionSettingFloat("perInterXbx", 10);
        return (int)settingValue;
    }

    public int GetFallsInterstitialPR()
    {
        // OnGameoverAD uses this percent for both won and lost games.
        float settingValue = SaAppConfig.GetGameFunctionSettingFloat("perInterXlose", 10);
        return (int)settingValue;
    }

#endregion

#region Conditions
    public void OnGameStart(int level)
    {
        startTimestamp = Utils.ConvertToUnixTimestamp(System.DateTime.UtcNow);
    }

    public void OnGameEnd(int level, int stars)
    {
        // Every ended game counts in playtimes; only stars greater than 0 count as a win, anything
        // else adds to the loss counter.
        playtimes++;
        double endTimestamp = Utils.ConvertToUnixTimestamp(System.DateTime.UtcNow);
        playtimeInterstitial += (endTimestamp - startTimestamp);

        if(stars > 0)
        {
            passtimes++;
            passInterstitial++;
        }
        else
        {
            failureInterstitial++;
        }

        // Saved after each game so the counters survive a restart; the accumulated play time is
        // not among them.
        SaveLocal();
    }

    public void OnGameoverAD(int level, bool passed)
    {
        // When Platform reports no ads, nothing is cached or shown.
        if (!Platform.IsNoADs())
        {
            float cbInterstitialRate = SaAppConfig.GetCBInterstitialRate();
            // A nonzero Chartboost rate keeps a Chartboost interstitial cached, and a rate other
            // than 1 keeps the interstitial-only ad cached, so the ad needed by the roll below is
            // usually ready.
            if (!Mathf.Approximately(cbInterstitialRate, 0) && !DDJni.HasCBInterstitial())
            {
                DDJni.CacheCBInterstritial();
            }

            if (!Mathf.Approximately(cbInterstitialRate, 1) && !DDJni.IsInterstritialOnlyReady())
            {
                DDJni.CacheInterstritialOnly();
            }

            if (IsInterstitialOn(level))
            {
                // Float Random.Range includes both ends, so the roll can equal the rate. The
                // equality term counts that as Chartboost unless the rate is 0, so a rate of 0
                // never picks Chartboost and a rate of 1 always does.
                float rate = UnityEngine.Random.Range(0f, 1f);
                bool isCBInterstitial = (rate < cbInterstitialRate) || (Mathf.Approximately(rate, cbInterstitialRate) && !Mathf.Approximately(cbInterstitialRate, 0));

                // A won game reports ad id 7 and a lost one reports 9.
                int adId = passed ? SaStaRecord.ad_inter_levelPass : SaStaRecord.ad_inter_levelFall;

                // Example with a rate of 0.3: a roll of 0.2 goes to Chartboost if one is cached. A
                // roll of 0.7, or a Chartboost pick with nothing cached, falls to the branch
                // below, where a 0–99 roll under perInterXlose (10 by default) tries the regular
                // interstitial and otherwise the interstitial-only ad. With a rate of 1 and
                // nothing cached, no ad is shown.
                if (isCBInterstitial && DDJni.HasCBInterstitial())
                {
                    LoadChartBoost(DGSta.GetToken(adId, level));
                }
                else if (!Mathf.Approximately(cbInterstitialRate, 1))
                {
                    bool hasInterstitial = UnityEngine.Random.Range(0, 100) < GetFallsInterstitialPR();
                    if (hasInterstitial && DDJni.HasInterstitial())
                    {
                        ShowInterstritial(DGSta.GetToken(adId, level));
                    }
                    else if (DDJni.IsInterstritialOnlyReady())
                    {
                        string token = DGSta.GetToken(adId, level);
                        ShowInterstritialOnly(token);
                    }
                }
            }
        }
    }

    public bool IsChargingBoostOn()
    {
        return SaAppConfig.GetIsChargingBoost();
    }

    public bool IsLoginOn()
    {
        // Always reports login as off, whatever the login settings say.
        return false;
    }

    public bool IsShareOn()
    {
        // Example with defaults: 12 hours gives 43200, so 13 hours after lastSharestamp, with
        // start_fbshare 3 and passshares at 3 or more, the method returns true. A start_fbshare of
        // 0 or less keeps it false.
        int intervalTimeStamp = GetSharesHours() * 3600;
        int delta = (int)(Utils.ConvertToLocalTimestamp(System.DateTime.Now) - lastSharestamp);
        if (delta >= intervalTimeStamp)
        {
            int shareTimes = GetShares();
            return (shareTimes > 0 && shareTimes <= passshares);
        }

        return false;
    }


    public bool IsInterstitialOn(int level)
    {
        // Below the minimum level, or with is_interad off (its default), the result is false;
        // otherwise any one of the three tests below is enough.
        if (level >= GetInterstitialMinLevel() && GetIsInterstitialOn())
        {
            if (passInterstitial >= 1)
            {
                return true;
            }

            // Example with defaults: two losses do not meet the threshold of 3, but accumulated
            // play time of 130 against 120 still opens the gate below.
            if (failureInterstitial >= GetInterstitialFailures())
            {
                return true;
            }

            if (playtimeInterstitial >= GetInterstitialPlaytime())
            {
                return true;
            }
        }
        return false;
    }

    public bool HasGiftBox(int level)
    {
        if (GetIsGiftBoxAdOn() && GetGiftBoxStartLevel() <= level)
        {
            int giftBoxPR = GetGiftBoxShowPR();
            // Random.Range(0, 100) returns 0–99, and the <= test lets the default 50 pass for
            // rolls 0 through 50. The box is offered only when an interstitial-only ad is ready.
            if (UnityEngine.Random.Range(0, 100) <= giftBoxPR)
            {
                return DDJni.IsInterstritialOnlyReady();
            }
        }

        return false;
    }

    public void ShowGiftBoxAd(int level)
    {
        string token = DGSta.GetToken(SaStaRecord.ad_inter_giftbox, level);
        // Gift-box ads pass reset false, so they use the gift delay and leave the win, loss and
        // play-time counters untouched.
        bool isInterstitial = UnityEngine.Random.Range(0, 100) < GetGiftBoxInterstitialPR();
        if (isInterstitial && DDJni.HasInterstitial())
        {
            ShowInterstritial(token, false);
        }
        else if (DDJni.IsInterstritialOnlyReady())
        {
            Current.ShowInterstritialOnly(token, false);
        }
    }

#endregion

    public string GetNativeTheme(bool bWin)
    {
        JsonData themeJson = new JsonData();

        // Four percentages, in the same order the branches below test them.
        int[] relativePR;
        if (bWin)
        {
            relativePR = new int[] { GetNativeThemeFBlackWin(), GetNativeThemeBlackWin(), GetNativeThemeWhiteWin(), GetNativeThemeFWhiteWin() };
        }
        else
        {
            relativePR = new int[] { GetNativeThemeFBlackFailed(), GetNativeThemeBlackFailed(), GetNativeThemeWhiteFailed(), GetNativeThemeFWhiteFailed() };
        }

        // Utils.RandomIndex chooses from relativePR. Indexes 0, 1 and 2 map to the first three
        // themes, and any other value falls to the last. Themes 0 and 3 set no color_button_bg.
        int index = Utils.RandomIndex(relativePR);
        if (index == 0)
        {
            themeJson["color_bg"] = 0x555555;
            themeJson["color_title"] = 0xffffff;
            themeJson["color_content"] = 0xffffff;
            themeJson["color_button_title"] = 0xffffff;
            themeJson["color_button_pos"] = 2;
        }
        else if (index == 1)
        {
            themeJson["color_bg"] = 0x555555;
            themeJson["color_title"] = 0xffffff;
            themeJson["color_content"] = 0xffffff;
            themeJson["color_button_bg"] = 0xA5E04C;
            themeJson["color_button_title"] = 0xffffff;
            themeJson["color_button_pos"] = 1;
        }
        else if(index == 2)
        {
            themeJson["color_bg"] = 0xffffff;
            themeJson["color_title"] = 0x000000;
            themeJson["color_content"] = 0x000000;
            themeJson["color_button_bg"] = 0xA5E04C;
            themeJson["color_button_title"] = 0x000000;
            themeJson["color_button_pos"] = 1;
        }
        else
        {
            themeJson["color_bg"] = 0xffffff;
            themeJson["color_title"] = 0x000000;
            themeJson["color_content"] = 0x000000;
            themeJson["color_button_title"] = 0xA5E04C;
            themeJson["color_button_pos"] = 2;

        }

        // Returned as a JSON string, which SaNativeDlg passes as the theme to
        // SaStaRecord.ShowNativeAd.
        return themeJson.ToJson();
    }

}
