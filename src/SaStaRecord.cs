/*
 * Analytics front end for ads, payments and shares. SaStaRecord defines numeric ad and UI ids,
 * checks DGSta.ShouldTrackAD and reads the "id" field from JSON ad tokens. It forwards events to
 * DGSta and, through SaStaAdjust, to Adjust event names, and it records banner and native ad shows
 * before routing them to DDJni. SaStaAdjust maps ids 1 to 17 onto parallel show and click tables.
 */
using UnityEngine;
using LitJson;


public class SaStaAdjust
{
	//ad_names
	private const string tapjoy5 	   = "ADJUST_EVENT_TAPJOY5";
	private const string payment 	   = "ADJUST_EVENT_PAYMENT";
	private const string s1 	 	   = "ADJUST_EVENT_S1";
	private const string s2 		   = "ADJUST_EVENT_S2";
	
	private const string a1 		   = "ADJUST_EVENT_A1";
	private const string b1 		   = "ADJUST_EVENT_B1";
	
	private const string a2 		   = "ADJUST_EVENT_A2";
	private const string b2 		   = "ADJUST_EVENT_B2";
	
	private const string a3 		   = "ADJUST_EVENT_A3";
	private const string b3 		   = "ADJUST_EVENT_B3";
	
	private const string a4 		   = "ADJUST_EVENT_A4";
	private const string b4			   = "ADJUST_EVENT_B4";
	
	private const string a5 		   = "ADJUST_EVENT_A5";
	private const string b5			   = "ADJUST_EVENT_B5";
	
	private const string a6 		   = "ADJUST_EVENT_A6";
	private const string b6			   = "ADJUST_EVENT_B6";
	
	private const string a7 		   = "ADJUST_EVENT_A7";
	private const string b7			   = "ADJUST_EVENT_B7";
	
	private const string a8 		   = "ADJUST_EVENT_A8";
	private const string b8			   = "ADJUST_EVENT_B8";
	
	private const string a9 		   = "ADJUST_EVENT_A9";
	private const string b9			   = "ADJUST_EVENT_B9";
	
	private const string a10 		   = "ADJUST_EVENT_A10";
	private const string b10		   = "ADJUST_EVENT_B10";
	
	private const string a11 		   = "ADJUST_EVENT_A11";
	private const string b11		   = "ADJUST_EVENT_B11";

	private const string a12 		   = "ADJUST_EVENT_A12";
	private const string b12		   = "ADJUST_EVENT_B12";
		
	private const string a13 		   = "ADJUST_EVENT_A13";
	private const string b13		   = "ADJUST_EVENT_B13";
	
	private const string a14 		   = "ADJUST_EVENT_A14";
	private const string b14		   = "ADJUST_EVENT_B14";

	private const string a15 		   = "ADJUST_EVENT_A15";
	private const string b15		   = "ADJUST_EVENT_B15";

	private const string a16	       = "ADJUST_EVENT_A16";
	private const string b16		   = "ADJUST_EVENT_B16";

	private const string a17	       = "ADJUST_EVENT_A17";
	private const string b17		   = "ADJUST_EVENT_B17";
	
    /// <summary>
    /// Index ad_id - 1 holds the show event for that id, so id 7 (ad_inter_levelPass) maps to
    /// "ADJUST_EVENT_A7"; ad_click holds the matching B events.
    /// </summary>
    private static readonly string[] ad_show = new string[] { 
		a1, a2, a3, a4, a5, a6, a7, a8, a9, a10, 
		a11, a12, a13, a14, a15, a16, a17 
	};
	
    private static readonly string[] ad_click = new string[] { 
		b1, b2, b3, b4, b5, b6, b7, b8, b9, b10, 
		b11, b12, b13, b14, b15, b16, b17 
	};

    public static void OnTapjoyActionComplete()
    {
        SDKAdjust.AdjustTrackEvent(tapjoy5);
    }

    public static void OnPay(double amount)
    {
        // The amount is passed unchanged with the currency code "USD".
        SDKAdjust.AdjustTrackEventRevenue(payment, amount, "USD");
    }

    public static void OnLevelPass()
    {
        SDKAdjust.AdjustTrackEvent(s1);
    }

    public static void OnLevelFails()
    {
        SDKAdjust.AdjustTrackEvent(s2);
    }

    public static void OnADShow(int ad_id)
    {
        // Any id outside 1 to 17, such as 101 or 100, only logs an error and sends no event.
        if (ad_id > 0 && ad_id <= ad_show.Length)
        {
            SDKAdjust.AdjustTrackEvent(ad_show[ad_id - 1]);
        }
        else
        {
            Debug.LogError("OnOnADShow:ad_id=" + ad_id);
        }
    }

    public static void OnADClick(int ad_id)
    {
        if (ad_id > 0 && ad_id <= ad_click.Length)
        {
            SDKAdjust.AdjustTrackEvent(ad_click[ad_id - 1]);
        }
        else
        {
            Debug.LogError("OnOnADClick:ad_id=" + ad_id);
        }
    }
}
public class SaStaRecord
{
	//ad_id
	public const int ad_banner_map 		    = 1;//地图界面小图推
	/// <summary>
	/// Shares the value 1 with ad_banner_map, so both reach the same Adjust events; ad_native_free
	/// and ad_native_buy_life likewise share 19.
	/// </summary>
	public const int ad_banner_game		    = 1;//关卡界面wythub
	public const int ad_native_level_start 	= 2;//地图挑战界面原生广告（热启动期间）
	public const int ad_native_loading 	    = 3;//闯关读取界面下方显示wythub（热启动期间）
	public const int ad_inter_giftbox 	    = 4;//点击礼物盒出现广告插屏 （热启动）
	public const int ad_native_pause 	    = 5;//游戏暂停时显示原生广告，原生大图推或者原生小图推（热启动期间）
	public const int ad_native_fall 	    = 6;//游戏中失利出现原生大图推（热启动）
	public const int ad_inter_levelPass     = 7;//闯关胜利出现插屏广告（热启动）
	public const int ad_inter_flop 	        = 8;//翻牌直接出插屏广告（热启动）
	public const int ad_inter_levelFall     = 9;//闯关失败出现插屏广告（热启动）
	public const int ad_inter_flop_life     = 13;//翻牌翻金锤子 （热启动）
	public const int ad_inter_flop_coin     = 14;//翻牌翻金币 （热启动）
	public const int ad_native_exit 	    = 16;//地图返回键原生大图推出现 （热启动）
	public const int ad_native_continue 	= 17;//继续游戏中的失利原生大图推 （热启动）
	public const int ad_native_pass 	    = 18;//闯关胜利原生大图推 （热启动）

    public const int ad_native_free         = 19;//地图免费领取全部界面 
    public const int ad_native_buy_life = 19;//出生点立马购买大图 
    public const int ad_native_born         = 20;//出生点有红点时候的购买大图 

    public const int ad_startfull = 101;//Start Inerstitial Ad ID
	
	
//ui_id
	public const int ui_video_continue  = 10;//继续游戏中VIDEO广告
	public const int ui_video_life	    = 11;//翻牌直接跳出红心广告
	public const int ui_video_coin	    = 12;//翻牌直接跳出金钱广告
	public const int ui_tapjoy 		    = 15;//翻牌跳出的tapjoy广告
	public const int ui_more    	    = 100;//进入更多摇钱


    //分享推广统计
    public static void OnFBSpread(string promotionCode)
    {
        // Only the second space-separated word is reported: "code ABC" sends "ABC", and a code
        // with no space sends nothing.
        string[] arr = promotionCode.Split(' ');
        if (null != arr && arr.Length > 1)
        {
            DGSta.OnFBSpread(arr[1]);
        }
    }

    //付费统计
    public static void OnPay(float value)
    {
        // A payment is reported twice: to Adjust as USD revenue and to DGSta.
        SaStaAdjust.OnPay(value);
        DGSta.OnPay(value);
    }

    //广告展示统计
    public static void OnAdShow(string token)
    {
        // All ad and UI tracking in this class stops here when DGSta says not to track.
        if(!DGSta.ShouldTrackAD())
        {
            return;
        }

        // Tokens are JSON objects. Anything two characters or shorter, such as "{}", is skipped
        // before parsing, and the "id" field selects the Adjust event.
        if(null != token && token.Length > 2)
        {
            JsonData root = JsonMapper.ToObject(token);
            int id = JsonHelper.GetInt(root, "id");
            SaStaAdjust.OnADShow(id);
        }
    }

    //广告点击统计
    public static void OnAdClick(string token)
    {
        if (!DGSta.ShouldTrackAD())
        {
            return;
        }

        if(null != token && token.Length > 2)
        {
            JsonData root = JsonMapper.ToObject(token);
            int id = JsonHelper.GetInt(root, "id");
            SaStaAdjust.OnADClick(id);
        }
    }

    //界面上广告显示统计
    public static void OnUIShow(int uiId, int levelId = -1)
    {
        if (!DGSta.ShouldTrackAD())
        {
            return;
        }

        SaStaAdjust.OnADShow(uiId);
        DGSta.OnShowUI(uiId, levelId);
    }

    //界面上点击广告统计
    public static void OnUIClick(int uiId, int levelId = -1)
    {
        if (!DGSta.ShouldTrackAD())
        {
            return;
        }

        SaStaAdjust.OnADClick(uiId);
        DGSta.OnClickUI(uiId, levelId);
    }

    public static void ShowAD(bool show, bool top, string token, SaStaBannerTracker tracker = SaStaBannerTracker.Banner)
    {
        if(show)
        {
            // The impression is counted only when DGSta.OnShowBanner returns true; the DDJni call
            // below runs either way, with the tracker enum passed as its int value.
            if(DGSta.OnShowBanner(token))
            {
                OnAdShow(token);
            }
        }
        else
        {
            DGSta.OnHideBanner();
        }
        DDJni.ShowAD(show, top, token, (int)tracker);
    }

    public static void ShowNativeAd(string theme, string token, bool exit)
    {
		// Repeat shows from SaNativeDlg pass empty strings, which this length test leaves
		// untracked while the ad is still displayed. A tracked impression goes to Adjust through
		// OnAdShow, subject to ShouldTrackAD, and to DGSta.OnAdShow directly.
		if(null != token && token.Length > 2)
        {
			OnAdShow(token);
            DGSta.OnAdShow(token);
        }

        // The exit flag selects the exit native view, matching the SetNativeAdRectExit rect set by
        // SaNativeDlg.
        if (exit)
        {
            DDJni.ShowNativeAdExit(theme, token);
        }
        else
        {
            DDJni.ShowNativeAd(theme, token);
        }
    }
}
