/*
 * Static entry point for ads. Init builds the ads service wrapper and the group limit checker.
 * GetVideoState then combines service readiness with the group limits, and getTime supplies the
 * clock that ADInsert compares against.
 */
using System;
using UnityEngine;
using RalbeVex.Public;
using SelbeRix.App;
using SelbeRix.Ads;
using SelbeRix.External;
 

public class ADHelper
{
    
	public static ADSDKHelp ADSDKHelp { get; private set;}
	public static ADGroupUtil ADGroupUtil{ get; private set;}

    //====== Tags ======================================================
    // 插屏入口： 完成订单弹出插屏
    public const string INTER_ORDER = "INTER_Order";

    // 插屏出口： 商店
    public const string INTER_SHOP = "INTER_Shop";


    // 第一组奖励视频
    public const string RV_2XSEED = "RV_2xSeed";
    // 第二组奖励视频
    public const string RV_2XHARVEST = "RV_2xHarvest";

    // 第三组奖励视频 新订单
    public const string RV_NEWORDER = "RV_NewOrder";

    // 商店（花）
    public const string RV_INITPLANT = "RV_InitPlant";

    // 商店（建筑）
    public const string RV_INITBUILDING = "RV_InitBuilding";

    // 养殖成长(菜单+按钮直接拉动动画) 
    public const string RV_GROW = "RV_Grow";

    // 养殖物产(菜单+按钮直接拉动动画)
    public const string RV_PRODUCTION = "RV_Production";

    //====== Public Methods ======================================================

    // 状态1：广告可播放
    // 状态2：非播放广告状态
    public static RewardVideoState GetVideoState(string adsTag)
	{
		// Service readiness is checked first. An ad that is not loaded reports NotReady even if
		// group limits would also block it; only a loaded ad that fails the group rules gets
		// VideoReadyShowTime.
		RewardVideoState t;
		if (!ADSDKHelp.IsCanPlayView(adsTag))
		{
			t =    RewardVideoState.NotReady;
		}
        else if (!ADGroupUtil.IsCanShowVideo(adsTag))
        {
            t = RewardVideoState.VideoReadyShowTime;
        }
		else
		{
			t =  RewardVideoState.AllReady;
		}
		log (t);
		return t;
	}


    /// <summary>
    /// When true, each state lookup and each interstitial decision is written to the log at error
    /// level.
    /// </summary>
    public static bool testLog = true;
    private static void log(RewardVideoState s){
		if (!testLog) {
			return;
		}
	 switch (s)
		{
               case RewardVideoState.AllReady:
				Debug.LogError("准备好了！");
				break;
               case RewardVideoState.VideoReadyShowTime:
				Debug.LogError("准备好了,广告组没通过！");
				break;
               case RewardVideoState.NotReady:
				Debug.LogError("广告没准备好！");
				break;
		}
		}

    // 如果PC上运行测试，可强制打开该值为置TRUE
    public static bool isPCTest = false;

    //====== Ad Logic ======================================================

    public static void Init()
    {
        // Both objects must exist before GetVideoState or any interstitial check runs, because
        // those read the static properties without null checks.
        ADSDKHelp = new ADSDKHelp ();
		ADSDKHelp.init();
		ADGroupUtil = new ADGroupUtil();
		ADGroupUtil.init ();
    }

    /// <summary>
    /// 是否屏蔽了全屏广告
    /// </summary>
    /// <returns><c>true</c> if this instance is remove interstitial ad; otherwise, <c>false</c>.</returns>
    public static bool IsRemoveInterstitialAd()
    {
        return MonoSingleton<GameManager>.Instance.playerDataMgr.playerData.removeAdsEnabled;
    }


	//取得游戏时间
	public static float getTime() {
		// Seconds since UTC midnight: 01:02:03 gives 3 + 120 + 3600 = 3723. The value restarts
		// from 0 each day, which is why callers pair it with a same-day date check.
		float times = 0.0f;
		DateTime date = GameManager.GetCurUTCTime ();
		times = date.Second + date.Minute * 60 + date.Hour * 60 * 60;
		return times;
	}
         
}
