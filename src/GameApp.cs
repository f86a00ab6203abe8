/*
 * Boots the game as the app's root component. Awake stores the singleton and initializes the SDKs,
 * data and services in a fixed order. Start initializes the view manager and, three frames later,
 * opens the play screen. The class also handles redeem actions that restore a level through a
 * cheat command, and saves a quit time and today's play seconds whenever the app loses focus.
 */
using UnityEngine;
using SelbeRix.Utils.SimpleJSON;
using System;
using SYVORIX;
using SYVORIX.UIFrame;
using RalbeVex.Public;
using SelbeRix.IAP;
using RalbeVex.Private;
using SelbeRix.Analytics;
using SelbeRix.Analytics.GTA;
using SelbeRix.Utils;
using SelbeRix.Common;
public class GameApp : AY_BaseGameApp
{
    public static GameApp Instance;

    public DateTime AppStartTime;
    public static DateTime TodayStartTime;
    public static GameMode Mode;
    public static GameManager gameData;
    public int TargetFPS = 60;
    public static GTAService gtaService;
    public static HiFarmGameTrackData trackData; 
    public static bool NewVersionFirstRun
    {
        get
        {
            return AY_RalbeVex.IsJustUpdated();
        }
    }

    private bool appAwakened = false;


    protected override void OnVersionUpdate()
    {
    }

    void Awake()
    {
        base.Awake();
        
        GameManager.Instance.SetLoadingStart();
        // Set after GameManager starts loading but before the later setup steps, which may reach
        // GameApp.Instance.
        Instance = this;
        // necessarily init fb;
        Facebook.Unity.FB.Init();

        Input.multiTouchEnabled = false;

        // Applied only here, so later changes to TargetFPS do not alter the running frame rate.
        Application.targetFrameRate = TargetFPS;

        AppStartTime = DateTime.Now;
        TodayStartTime = AppStartTime;

        AY_Data.AddResourceCategory("gameparams", "Data/gameparams");

        IAPService.Init(true, new IAPDelegate());

        AY_RalbeVex.Init();

        AY_ItemMgr.Init();

        AudioHelper.Init();

        testAwake();

        ADHelper.Init();

        appAwakened = true;
    }

    void testAwake()
    {
        GameDebug.SetDebugMode(false);
        GameDebug.SetCheatMode(false);

        GameDebug.SetLogEnable("all", false);
        GameDebug.SetLogEnable("grid", false);
        GameDebug.SetLogEnable("grid", false);
        GameDebug.SetLogEnable("info", false);
        GameDebug.SetLogEnable("order", false);
        GameDebug.SetLogEnable("gridui", false);
        GameDebug.SetLogEnable("time", false);
        GameDebug.SetLogEnable("error", false);
        GameDebug.SetLogEnable("error", false);
        GameDebug.SetLogEnable("player", false);

        // Game data loads after RalbeVex, item and audio setup and before ADHelper.Init in Awake.
        GameManager.Instance.InitDatas();
        ResourcesManager.Instance.Init();

        InitGtaService();
    }

    private void InitGtaService()
    {
        gtaService = new GTAService();
        trackData = HiFarmGameTrackData.Instace;
        GameAnalytics.Init(gtaService, trackData);
        SelbeRix.Utils.Debugger.SetLogEnable("gta", BuildSettings.IsDebug);
    }
    // Use this for initialization
    void Start()
    {
        InitGameForMobile();
    }

    void InitGameForMobile()
    {
        AY_ViewManager.main.Init();
        // Waits three frames after view manager init before changing screens.
        GameUtils.WaitForFramesDo(3, delegate
        {
            DoChangeScreen();
        });
    }




    public void DoChangeScreen()
    {
        AY_ViewManager viewManager = AY_ViewManager.main;
        viewManager.GotoScreen("PlayScreen", viewManager.GetEffectParam("HomeScreen"));
    }


    protected override bool DealRedeemAction(JSONNode actionJson)
    {
        bool bRet = false;
        if (actionJson != null && actionJson["action"] != null)
        {
            string actionStr = actionJson["action"].Value;
            if (actionStr == "restore_level" && actionJson["value"] != null)
            {
                // Surrounding quotes are stripped, so a value of "12" runs the cheat code
                // gotolevel12.
                string levelStr = actionJson["value"].Value.Trim(new char[] { '"' });
                GameCheat.ExecuteCheatCode("gotolevel" + levelStr, false);
                bRet = true;
            }
        }
        // Unrecognized actions fall back to the base handler.
        if (!bRet)
        {
            return base.DealRedeemAction(actionJson);
        }
        else
        {
            return bRet;
        }
    }

    void OnApplicationFocus(bool isFocus)
    {
        if (!isFocus)
        {
            //用来算离线奖励的时间更改在利用AY的设置数据
            DateTime now = DateTime.Now;
            // Stored as local time text in the culture's default format, together with today's
            // play seconds truncated to an int.
            AY_Data.SetString("videotime", "quitgame", now.ToString());
            AY_Data.SetInt("videotime", "lastgametime", (int)AY_Helper.TodayPlaySeconds);
        }
    }
}
