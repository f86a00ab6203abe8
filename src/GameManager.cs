/*
 * A singleton component that owns the game's data managers, builds them in InitDatas, steps them
 * each frame, and saves when the app is paused, loses focus or quits. The inited flag links these:
 * Update and the three save hooks do nothing until InitDatas has finished, and SetLoadingStart
 * clears the flag again. InitDatas also listens for store results, turning the upgradeseeds,
 * doubleharvest and noads items of bought goods into flags on the player data. SetGameStart needs
 * a MenuBar in the scene.
 */
using System;
using System.Collections.Generic;
using RalbeVex.Public;
using UnityEngine;

/// <summary>
/// 游戏数据的总管: 配置, 存档, 玩家/订单/地图数据, 每帧更新
/// </summary>
public class GameManager : MonoSingleton<GameManager>
{
    public InfoMgr infoMgr;
    public SaveMgr saveMgr;
    public OrderDataMgr orderDataMgr;
    public PlayerDataMgr playerDataMgr;
    public MapDataMgr mapDataMgr;
    public MapViewController mapViewMgr;
    public MenuBar menuBar;

    /// <summary>
    /// "0" 新玩家, "1" 完成新手引导
    /// </summary>
    public string newPlayerState;

    /// <summary>
    /// 数据已读好, 可以更新和存档
    /// </summary>
    public bool inited;

    public static DateTime GetCurTime()
    {
        return DateTime.Now;
    }

    public static DateTime GetCurUTCTime()
    {
        return DateTime.UtcNow;
    }

    public static int GetCurUtcSec()
    {
        return AY_Utils.GetUtcDtSec();
    }

    public void SetLoadingStart()
    {
        inited = false;
    }

    public void InitDatas()
    {
        infoMgr = new InfoMgr();
        infoMgr.Load();

        saveMgr = new SaveMgr();
        saveMgr.Load();

        // PlayerDataMgr 建默认数据时会生成订单, 订单又读 playerDataMgr
        orderDataMgr = new OrderDataMgr();
        playerDataMgr = new PlayerDataMgr();
        playerDataMgr.InitPlayerData();

        // A missing save passes null, and MapDataMgr then builds its default map.
        mapDataMgr = new MapDataMgr(saveMgr.saveData == null ? null : saveMgr.saveData.mapData);

        AY_ItemMgr.onBuyOrStoreResult.AddListener(OnBuyOrStoreResult);
        // Set last, so an exception while loading leaves updates and saving switched off.
        inited = true;
    }

    public void SetGameStart()
    {
        menuBar = FindObjectOfType<MenuBar>();
        menuBar.Init();
    }

    void Update()
    {
        if (!inited)
        {
            return;
        }
        playerDataMgr.UpdateTime();
        orderDataMgr.UpdateTime();
        List<BaseGridData> gridDatas = playerDataMgr.playerData.gridDatas;
        for (int i = 0; i < gridDatas.Count; i++)
        {
            // Each grid data advances by this frame's deltaTime.
            gridDatas[i].UpdateData(Time.deltaTime);
        }
    }

    /// <summary>
    /// 内购成功: 按商品的道具打开对应的功能
    /// </summary>
    private void OnBuyOrStoreResult(string iapKey, bool isRestore)
    {
        // Null or unknown keys are ignored, as are item ids other than the three below; restores
        // and fresh purchases are treated alike.
        Goods goods = iapKey == null ? null : AY_ItemMgr.GetGoods(iapKey);
        if (goods == null)
        {
            return;
        }
        PlayerData playerData = playerDataMgr.playerData;
        foreach (SingleGoods item in goods.dest_items)
        {
            switch (item.item_id)
            {
                case "upgradeseeds":
                    playerData.doubleSeedsEnabled = true;
                    break;
                case "doubleharvest":
                    playerData.doubleHarvestEnabled = true;
                    break;
                case "noads":
                    playerData.removeAdsEnabled = true;
                    break;
            }
        }
    }

    void OnApplicationPause(bool pause)
    {
        // Saves only when pausing, not on resume.
        if (pause && inited)
        {
            saveMgr.Save();
        }
    }

    void OnApplicationFocus(bool focus)
    {
        if (!focus && inited)
        {
            saveMgr.Save();
        }
    }

    void OnApplicationQuit()
    {
        if (inited)
        {
            saveMgr.Save();
        }
    }
}
