/*
 * Loads the game's JSON tables from Resources in one Load call, which must run before any getter,
 * and then looks rows up by id. A table whose file is missing or empty stays null. GetGridInfo,
 * GetRecipeInfo, GetProductInfo and GetTipInfo return the default value for an unknown id, while
 * GetDictionaryStr and GetOrderIconIdByOrderId throw. The default-plant helpers chain lookups: the
 * configured plant id gives its grid info, whose first recipe gives the product id and then the
 * product info.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 配置表:从Resources/Data读取
/// </summary>
public class InfoMgr
{
    public InitInfo initInfo;
    public MapGridInfo mapInfo;
    public BuyPlantGridInfo buyPlantInfo;
    public BuyBuildingGridInfo buyBuildingInfo;
    public Dictionary<int, BaseGridInfo> gridItemInfo;
    public Dictionary<int, ProductInfo> productInfos;
    public List<PlayerLevelInfo> playerLevelInfo;
    public List<OrderIcon> orderIcons;
    public List<ADLibraryInfo> adLibrary;

    private Dictionary<int, RecipeInfo> recipeInfos;
    private Dictionary<int, string> dictionaries;
    private Dictionary<int, TipsConfigInfo> tipLibrary;

    public void Load()
    {
        // The general settings come from the orders file, not one named after InitInfo.
        initInfo = CommonUtils.CreateObjFromFile<InitInfo>("Data/orders");
        gridItemInfo = CommonUtils.CreateObjFromFile<Dictionary<int, BaseGridInfo>>("Data/item");
        productInfos = CommonUtils.CreateObjFromFile<Dictionary<int, ProductInfo>>("Data/product");
        recipeInfos = CommonUtils.CreateObjFromFile<Dictionary<int, RecipeInfo>>("Data/recipe");
        dictionaries = CommonUtils.CreateObjFromFile<Dictionary<int, string>>("Data/Dictionaries");
        mapInfo = CommonUtils.CreateObjFromFile<MapGridInfo>("Data/mapInfo");
        buyPlantInfo = CommonUtils.CreateObjFromFile<BuyPlantGridInfo>("Data/buyPlantInfo");
        buyBuildingInfo = CommonUtils.CreateObjFromFile<BuyBuildingGridInfo>("Data/buyBuildingInfo");
        playerLevelInfo = CommonUtils.CreateObjFromFile<List<PlayerLevelInfo>>("Data/playerLevelInfo");
        orderIcons = CommonUtils.CreateObjFromFile<List<OrderIcon>>("Data/orderIcons");
        adLibrary = CommonUtils.CreateObjFromFile<List<ADLibraryInfo>>("Data/adLibrary");
        tipLibrary = CommonUtils.CreateObjFromFile<Dictionary<int, TipsConfigInfo>>("Data/tipLibrary");
    }

    public BaseGridInfo GetGridInfo(int id)
    {
        BaseGridInfo info;
        gridItemInfo.TryGetValue(id, out info);
        return info;
    }

    /// <summary>
    /// 每个id只有一个实例,可以比较引用
    /// </summary>
    public RecipeInfo GetRecipeInfo(int recipeId)
    {
        RecipeInfo info;
        recipeInfos.TryGetValue(recipeId, out info);
        return info;
    }

    public ProductInfo GetProductInfo(int productId)
    {
        ProductInfo info;
        productInfos.TryGetValue(productId, out info);
        return info;
    }

    public TipsConfigInfo GetTipInfo(int tipId)
    {
        TipsConfigInfo info;
        tipLibrary.TryGetValue(tipId, out info);
        return info;
    }

    public string GetDictionaryStr(int id)
    {
        return dictionaries[id];
    }

    /// <summary>
    /// 剩余时间换算成加速需要的钻石
    /// </summary>
    public int ConvertTimeToGem(float seconds)
    {
        // Rounds up and charges at least one gem; with secondsPerGem 60, 61 s → ceil(1.02) = 2
        // gems, and 0 s → 1.
        return Mathf.Max(1, Mathf.CeilToInt(seconds / initInfo.secondsPerGem));
    }

    public int GetDefaultPlantItemId()
    {
        return initInfo.defaultPlantId;
    }

    public BaseGridInfo GetDefaultPlantItemInfo()
    {
        return GetGridInfo(initInfo.defaultPlantId);
    }

    public int GetDefaultPlantProductId()
    {
        return GetProductIdByPlantGridInfo(GetDefaultPlantItemInfo());
    }

    public ProductInfo GetDefaultPlantInfo()
    {
        return GetProductInfo(GetDefaultPlantProductId());
    }

    public List<BaseGridInfo> GetPlantInfoList()
    {
        List<BaseGridInfo> infos = new List<BaseGridInfo>(gridItemInfo.Values);
        // Copies the values first so the filter returns a new list in the dictionary's enumeration
        // order.
        return infos.FindAll(p => p.type == GridType.Plant);
    }

    public int GetProductIdByPlantGridInfo(BaseGridInfo info)
    {
        // The first recipe slot decides the product; a recipe id missing from the table makes this
        // throw.
        return GetRecipeInfo(info.recipeId[0]).outputId;
    }

    public int GetProductResIdByRecipeInfo(RecipeInfo recipe)
    {
        return GetProductInfo(recipe.outputId).ResourcesID;
    }

    public int GetOrderIconIdByOrderId(int customerId)
    {
        // Takes the first icon whose Id equals the customer id; no match makes this throw.
        return orderIcons.Find(p => p.Id == customerId).ResourcesID;
    }
}
