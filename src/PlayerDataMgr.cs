/*
 * Owns the player's PlayerData. InitPlayerData takes it from the save or builds a default with two
 * level-1 plant grids, attaches grid info and recipes, and passes the product dictionary to
 * ProductUtils. AddXp moves XP through the level table from infoMgr, raising the level, firing
 * onLevelUp and pushing the level and progress to linked UI views. Other methods count down boost
 * timers and rank plants and products by how much the player has planted, weighting each grid by
 * 2^(level-1).
 */
using RalbeVex.Private;
using SYVORIX.UIFrame;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerDataMgr {
    public PlayerData playerData;

    private const string PlayerLogTag = "player";

    public static InfoMgr infoMgr {
        get {
            return MonoSingleton<GameManager>.Instance.infoMgr;
        }
    }

    private bool seedOpened;

    private bool harvestOpened;

    private const string PLAYER = "playerdata";

    public class LevelUpEvent : UnityEngine.Events.UnityEvent<int> { }
    [System.NonSerialized]
    public LevelUpEvent onLevelUp = new LevelUpEvent();
    public void InitPlayerData() {

        SaveData saveData = MonoSingleton<GameManager>.Instance.saveMgr.saveData;
        // A null saveData is treated as a fresh game: default data is built and the order manager
        // also creates its default order.
        if (saveData == null) {
            playerData = CreateDefaultData();
            MonoSingleton<GameManager>.Instance.orderDataMgr.InitDefaultOrder();

        } else
            playerData = saveData.playerData;


        LoadPlayerData();

        // A player still marked "0" keeps that state only while the grids are exactly the two
        // default level-1 plants; any other layout sets it to "1".
        if (MonoSingleton<GameManager>.Instance.newPlayerState == "0") {
			int id = infoMgr.GetDefaultPlantItemId();
			if (!(playerData.gridDatas.Count == 2 && playerData.gridDatas[0].IdNum == id && playerData.gridDatas [0].level == 1 && playerData.gridDatas [1].IdNum == id && playerData.gridDatas [1].level == 1)) {
				MonoSingleton<GameManager>.Instance.newPlayerState = "1";
			}
        }

        ProductUtils.SetDataSource(playerData.products);
    }
    private void LoadPlayerData() {
        for (int i = 0; i < playerData.gridDatas.Count; i++) {
            BaseGridData gridData = playerData.gridDatas [i];
            // Grid info is looked up again by IdNum on each load, and recipes are reloaded only
            // for grids whose curRecipeId is non-zero.
            gridData.gridInfo = infoMgr.GetGridInfo(gridData.IdNum);

            //LoadRecipe
            if (gridData.curRecipeId != 0) {
                gridData.LoadRecipe();
            }
        }
    }

    private void CalcGridDataTime() {
    }

    private PlayerData CreateDefaultData() {

        GameDebug.Log(PlayerLogTag, "CreateDefaultData");
        PlayerData playerData = new PlayerData();
        playerData.level = 1;
        playerData.curXpLeft = 0;
        OrderDataMgr orderDataMgr = MonoSingleton<GameManager>.Instance.orderDataMgr;

        playerData.orders = orderDataMgr.CreateDefaultOrderData();
        playerData.products = new Dictionary<int, ProductData>();
        playerData.gridDatas = new List<BaseGridData>();
        playerData.itemMaxLevels = new Dictionary<int, int>();
        // The two seed grids sit at (-1,-1) and (-1,0) and start Full with one unit each. They are
        // the same pair that InitPlayerData checks for, and they are added only while
        // newPlayerState is "0".
        if (playerData.gridDatas.Count == 0 && MonoSingleton<GameManager>.Instance.newPlayerState == "0") {
            int id = infoMgr.GetDefaultPlantItemId();
            PlantGridData gridData = new PlantGridData(id, 1, new IntVector2(-1, -1), DateTime.Now, false, false);
            gridData.status = GridStatus.Full;
            gridData.curAmount = 1;
			PlantGridData gridData2 = new PlantGridData (id, 1, new IntVector2 (-1, 0), DateTime.Now, false, false);
			gridData2.status = GridStatus.Full;
			gridData2.curAmount = 1;

			playerData.gridDatas.Add(gridData);
			playerData.gridDatas.Add(gridData2);
        }
        return playerData;
    }

    /// <summary>
    /// Returns 1 at max level, where GetXpForNextLevel reports -1; otherwise returns the share of
    /// this level's requirement already earned.
    /// </summary>
    public float GetCurXpProgress() {
        int xpNeeded = GetXpForNextLevel();
        if (xpNeeded == -1)
            return 1f;
        return (float)playerData.curXpLeft / (float)GetXpForNextLevel();
    }

    public void AddXp(int xpGet) {
        GameDebug.Log("Test", "===========" + xpGet);

        // Negative gains and a player at max level are ignored. Example: 80 of 100 XP plus 50
        // gives 130; one level up leaves 30, and the loop repeats with the next level's threshold.
        // Reaching the top of the table zeroes the leftover.
        if (xpGet < 0)
            return;
        GameDebug.Log(PlayerLogTag, string.Format("Get {0} xp, {1} -> {2}", xpGet, playerData.curXpLeft, playerData.curXpLeft + xpGet));
        int xpNeeded = GetXpForNextLevel();
        if (xpNeeded == -1)
            return;

        playerData.curXpLeft += xpGet;

        int fromLevel = playerData.level - 1;
        while (playerData.curXpLeft >= xpNeeded) {

            playerData.curXpLeft -= xpNeeded;
            LevelUp();
            xpNeeded = GetXpForNextLevel();
            if (xpNeeded == -1) {
                playerData.curXpLeft = 0;
                break;
            }
        }

        int toLevel = playerData.level;
        float toProgress = xpNeeded == -1 ? 1f : (float)playerData.curXpLeft / (float)xpNeeded;

        UpdateUIXp(toLevel, toProgress);
    }

    void UpdateUIXp(int toLevel, float toProgress) {
        // Does nothing until SetLinkWithUI has been called; null entries are logged instead of
        // updated.
        if (uis == null) return;

        foreach (var ui in uis) {
            if (ui != null) {
                ui.UpdateUIPlayerXP(toLevel, toProgress);
            } else {
                GameDebug.Log(PlayerLogTag, ui + " is Null! has been destroyed?");
            }
        }
    }

    private void LevelUp() {
        GameDebug.Log("Test", "LevelUp");
        playerData.level++;

        AudioHelper.PlaySound ("playerlevelup", string.Empty);
        int maxLevel = infoMgr.playerLevelInfo.Count;
        // Clamps the level to the number of rows in playerLevelInfo, so it never goes past the
        // table.
        playerData.level = Mathf.Clamp(playerData.level, 1, maxLevel);

        string debugLog = string.Format("Level Up! xpLeft:{0}", playerData.curXpLeft);
        if (GameDebug.GetDebugMode()) {
            PlayerLevelInfo levelInfo = GetPlayerLevelData(playerData.level);
            if (levelInfo != null) {
                debugLog += " " + levelInfo.ToString();
            }
        }


        GameDebug.Log(PlayerLogTag, debugLog);


        // After the level changes, the plant UI is unlocked, the level-up dialog opens, the level
        // is tracked, and listeners receive the new level.
        MonoSingleton<GameManager>.Instance.mapViewMgr.UnlockPlantUI();

        AY_ViewManager.main.PopupDialog("LevelUpDialog", AY_EffectType.None, null);

		GTATrackHelper.LogLevelUp (playerData.level, AY_Helper.GetPlaySeconds ());
        onLevelUp.Invoke(playerData.level);
    }

    public PlayerLevelInfo GetPlayerLevelData(int level) {
        int maxLevel = infoMgr.playerLevelInfo.Count;
        // Level n reads row n-1. Levels below 1 or past the table log an error and return null.
        int index = level - 1;
        if (index < 0 || index >= maxLevel) {
            GameDebug.LogError(PlayerLogTag, "XP is maxLevel! Index Error, curIndex: " + index);
            return null;
        }

        return infoMgr.playerLevelInfo[index];
    }

    public int GetPlayerProductCount(int productId) {
        if (playerData.products.ContainsKey(productId))
            return playerData.products[productId].amount;

        return 0;
    }

    public int GetPlayerLevel() {
        return playerData.level;
    }

    public int GetXpForNextLevel() {
        PlayerLevelInfo levelData = GetPlayerLevelData(playerData.level);
        if (levelData == null)
            return -1;
        // Returns -1 when there is no row for the level or the row's playerLevel disagrees with
        // the current level; callers treat -1 as max level.
        if (levelData.playerLevel != playerData.level) {
            GameDebug.LogError(PlayerLogTag, "levelData not Right!");
            return -1;
        }

        return levelData.xpForNextLevel;
    }

    List<IUIPlayerXP> uis;
    public void SetLinkWithUI(List<IUIPlayerXP> uiViews) {
        // Stores the caller's list reference, so SetUnLinkWithUI removes entries from that same
        // list.
        uis = uiViews;
    }

    public void SetUnLinkWithUI(List<IUIPlayerXP> uiVIews) {
        foreach (var item in uiVIews) {
            if (uis.Contains(item))
                uis.Remove(item);
        }
    }

    internal void UpdateTime() {
        // Counts both boost timers down by the frame's deltaTime, stopping at zero; timers already
        // at zero are left alone.
        if (playerData.doubleHarvestTimer > 0) {
            playerData.doubleHarvestTimer -= Time.deltaTime;
            if (playerData.doubleHarvestTimer < 0)
                playerData.doubleHarvestTimer = 0;
        }
        if (playerData.doubleSeedsTimer > 0) {
            playerData.doubleSeedsTimer -= Time.deltaTime;
            if (playerData.doubleSeedsTimer < 0)
                playerData.doubleSeedsTimer = 0;
        }
    }

    internal List<BaseGridInfo> SortWithCurPlantsInGrid(List<BaseGridInfo> gridInfos) {
        // Sums 2^(level-1) per grid id, so two grids of one id at levels 1 and 3 weigh 1+4=5. It
        // then drops infos the player has no grid for and sorts the rest heaviest first. An empty
        // result falls back to the default plant item.
        List<BaseGridInfo> gridInfoList = new List<BaseGridInfo>(gridInfos);
        Dictionary<int, int> gridDatas = new Dictionary<int, int>();
        foreach (BaseGridData gridData in playerData.gridDatas) {
            int level = gridData.level > 0 ? gridData.level : 1;
            int value = (int)Mathf.Pow(2, level - 1);
            if (gridDatas.ContainsKey(gridData.IdNum)) {
                gridDatas[gridData.IdNum] += value;
            } else {
                gridDatas.Add(gridData.IdNum, value);
            }
        }

        // With no grids at all, the default plant product id is given weight 1.
        if (gridDatas.Count == 0)
            gridDatas.Add(infoMgr.GetDefaultPlantProductId(), 1);

        Dictionary<BaseGridInfo, int> gridInfoDic = new Dictionary<BaseGridInfo, int>();
        foreach (int gridId in gridDatas.Keys) {
            BaseGridInfo info = infoMgr.GetGridInfo(gridId);
            gridInfoDic.Add(info, gridDatas[gridId]);
        }

        foreach (BaseGridInfo item in gridInfos) {
            if (!gridDatas.ContainsKey(item.Id))
                gridInfoList.Remove(infoMgr.GetGridInfo(item.Id));
        }

        gridInfoList.Sort(delegate (BaseGridInfo a, BaseGridInfo b) {
            return gridInfoDic[b].CompareTo(gridInfoDic[a]);
        });


        if (gridInfoList == null || gridInfoList.Count == 0) {
            List<BaseGridInfo> gridList = new List<BaseGridInfo>();
            gridList.Add(infoMgr.GetDefaultPlantItemInfo());
            gridInfoList = gridList;
        }

        return gridInfoList;
    }

    internal List<ProductInfo> SortWithCurPlantsInGrid(List<ProductInfo> productPlantList) {
        // Maps each planted grid to the output product of its first recipe and sorts the list in
        // place by that weight. Products with no planted grid get 0 from TryGetValue and sink to
        // the end.
        Dictionary<int, int> gridDatas = GetCurGridDatas();
        Dictionary<ProductInfo, int> productDic = new Dictionary<ProductInfo, int>();
        foreach (int gridId in gridDatas.Keys) {
            BaseGridInfo gridInfo = infoMgr.GetGridInfo(gridId);
            if (gridInfo == null || gridInfo.recipeId == null)
                continue;
            int recipeId = gridInfo.recipeId[0];
            RecipeInfo recipeInfo = infoMgr.GetRecipeInfo(recipeId);
            ProductInfo info = infoMgr.GetProductInfo(recipeInfo.outputId);
            productDic.Add(info, gridDatas[gridId]);
        }

        productPlantList.Sort(delegate (ProductInfo a, ProductInfo b) {
            int countA, countB;
            productDic.TryGetValue(a, out countA);
            productDic.TryGetValue(b, out countB);
            return countB.CompareTo(countA);
        });
        return productPlantList;
    }

    /// <summary>
    /// 获取菜的最大等级
    /// </summary>
    /// <param name="itemId"></param>
    /// <returns></returns>
    public int GetMaxLevel(int itemId) {
        // Items never recorded report level 1.
        if (playerData.itemMaxLevels.ContainsKey(itemId)) {
            return playerData.itemMaxLevels[itemId];
        }
        return 1;
    }

    public void SetMaxLevel(int itemId, int curMaxLevel) {
        // A stored maximum is only raised; a lower curMaxLevel is ignored, and an unknown item
        // stores the value as given.
        if (playerData.itemMaxLevels.ContainsKey(itemId)) {
            int level = playerData.itemMaxLevels[itemId];
            if (level < curMaxLevel) {
                playerData.itemMaxLevels[itemId] = curMaxLevel;
            }
        } else {
            playerData.itemMaxLevels.Add(itemId, curMaxLevel);
        }
    }

    public Dictionary<int, int> GetCurGridDatas() {
        // Uses the same 2^(level-1) weighting as SortWithCurPlantsInGrid, counting levels of 0 or
        // below as level 1.
        Dictionary<int, int> gridDatas = new Dictionary<int, int>();
        foreach (BaseGridData gridData in playerData.gridDatas) {
            int level = gridData.level > 0 ? gridData.level : 1;
            int value = (int)Mathf.Pow(2, level - 1);
            if (gridDatas.ContainsKey(gridData.IdNum)) {
                gridDatas[gridData.IdNum] += value;
            } else {
                gridDatas.Add(gridData.IdNum, value);
            }
        }
        return gridDatas;
    }

    public int GetCurGridLevel(int itemId) {
        // Gives the weighted total for one item id only, or 0 when the player has no such grid.
        int num = 0;
        int count = playerData.gridDatas.Count;
        for (int i = 0; i < count; i++) {
            if (playerData.gridDatas[i].IdNum == itemId) {
                int level = playerData.gridDatas[i].level > 0 ? playerData.gridDatas[i].level : 1;
                int value = (int)Mathf.Pow(2, level - 1);
                num += value;
            }
        }
        return num;
    }
}
