/*
 * Converts exported table files under Resources/Data/bak into id-keyed JSON dictionaries and
 * writes them as text files into the project, once from Start. Each Convert method loads a list
 * with CommonUtils.CreateObjFromFile, keys its rows by id into a dictionary field, serializes it
 * with Newtonsoft and writes it with AY_File. Grid rows first pass through CreateGridInfo to
 * become BaseGridInfo. The same file declares the raw grid row type and the save-game types
 * PlayerData, ProductData and SaveData.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using RalbeVex.Public;

public class ConvertJson : MonoBehaviour
{
    /// <summary>
    /// Appended to Application.dataPath, so when run in the editor the output lands in the
    /// project's Assets/AAGame/Resources/Data folder.
    /// </summary>
    public const string outPutPath = "/AAGame/Resources/Data/";

    //Dictionaries表信息
    public class DictionInfo
    {
        public int Id;
        public string Describe;
    }

    private List<Goods> goodsList;
    private const string SOURCE_ITEM = "source_item";
    private const string DEST_ITEM = "dest_item";
    private const string SOURCE_COUNT = "source_count";
    private const string DEST_COUONT = "dest_count";
    private const string DAY_PERIOD = "day_period";

    private const string itemFilePath = "Data/bak/goods";
    /// <summary>
    /// Static and created up front, so an empty read in ConvertGoods leaves the previous value in
    /// place.
    /// </summary>
    private static RalbeVex.Public.AllGoods allGoods = new RalbeVex.Public.AllGoods();
    private Dictionary<string, RalbeVex.Public.Goods> goodsDic = new Dictionary<string, RalbeVex.Public.Goods>();

    private List<ResourcesManager.ResInfo> recList;

    public Dictionary<int, string> dictionarys = new Dictionary<int, string>();
    public List<DictionInfo> dicList = new List<DictionInfo>();
    private Dictionary<int, ResourcesManager.ResInfo> recDic = new Dictionary<int, ResourcesManager.ResInfo>();

    public List<ProductInfo> productList;
    public Dictionary<int, ProductInfo> productInfos = new Dictionary<int, ProductInfo>();

    public List<RecipeInfo> recipeList;
    public Dictionary<int, RecipeInfo> recipes = new Dictionary<int, RecipeInfo>();

    public List<GridInfoBeforeConvert> infoList;
    public Dictionary<int, BaseGridInfo> gridInfos = new Dictionary<int, BaseGridInfo>();

    private void Start()
    {
        // Tables are written in this order; Dictionary.Add throws on a duplicate id, which stops
        // Start and skips every later table.
        ConvertProductTable();
        ConvertItemTable();
        ConvertRecipeTable();
        ConvertResourcesTable();
        ConvertDictionaryTable();
        GameDebug.Log("Test","Completed");
    }

    /// <summary>
    /// iap信息转化成json
    /// </summary>
    private void ConvertGoods()
    {
        string text = AY_File.ReadFromResources(ConvertJson.itemFilePath);
        if (!string.IsNullOrEmpty(text))
        {
            ConvertJson.allGoods = JsonUtility.FromJson<RalbeVex.Public.AllGoods>(text);
        }
        else
        {
            GameDebug.Log("Test","read goods.txt is error...");
        }
        UnityEngine.Debug.LogError("allGoods:::"+allGoods.goods.Count);
        goodsDic = new Dictionary<string, Goods>();
        for (int i = 0; i < allGoods.goods.Count; i++)
        {
            RalbeVex.Public.Goods goods = new RalbeVex.Public.Goods();
            goods.iap_key = allGoods.goods[i].iap_key;
            goods.is_iap = allGoods.goods[i].is_iap;
            goods.dest_items = allGoods.goods[i].dest_items;
            // Rows with a repeated iap_key are dropped so the first one wins; only the key, the
            // iap flag and the destination items are copied.
            if (!goodsDic.ContainsKey(goods.iap_key))
            {
                goodsDic.Add(goods.iap_key, goods);
            }
        }
        GameDebug.Log("Test", goodsDic.Count);
        string json = JsonConvert.SerializeObject(goodsDic);

        AY_File.WriteToFullPathFile(Application.dataPath + outPutPath + "goods.txt", json);
    }

    private void ConvertInitInfoDirectly()
    {
        // Writes a default InitInfo as orders.txt; neither this method nor ConvertGoods is called
        // from Start.
        InitInfo tmpInfo = new InitInfo();
        AY_File.WriteToFullPathFile(Application.dataPath + outPutPath + "orders.txt", JsonConvert.SerializeObject(tmpInfo));
    }

    private void ConvertDictionaryTable()
    {
        this.dicList = CommonUtils.CreateObjFromFile<List<DictionInfo>>("Data/bak/Dictionaries");
        for (int i = 0; i < dicList.Count; i++)
        {
            // A duplicate Id throws here.
            this.dictionarys.Add(this.dicList[i].Id, this.dicList[i].Describe);
        }
        string json = JsonConvert.SerializeObject(this.dictionarys);
        AY_File.WriteToFullPathFile(Application.dataPath + outPutPath + "Dictionaries.txt", json);
    }

    private void ConvertResourcesTable()
    {
        this.recList = CommonUtils.CreateObjFromFile<List<ResourcesManager.ResInfo>>("Data/bak/Resources");
        for (int i = 0; i < recList.Count; i++)
        {
            this.recDic.Add(this.recList[i].Id, this.recList[i]);
        }
        string json = JsonConvert.SerializeObject(this.recDic);
        AY_File.WriteToFullPathFile(Application.dataPath + outPutPath + "Resources.txt", json);
    }

    //产品表
    private void ConvertProductTable()
    {
        this.productList = CommonUtils.CreateObjFromFile<List<ProductInfo>>("Data/bak/product");
        for (int i = 0; i < this.productList.Count; i++)
        {
            this.productInfos.Add(this.productList[i].productId, this.productList[i]);
        }
        string json = JsonConvert.SerializeObject(this.productInfos);
        AY_File.WriteToFullPathFile(Application.dataPath + outPutPath + "product.txt", json);
    }

    //配方表
    private void ConvertRecipeTable()
    {
        this.recipeList = CommonUtils.CreateObjFromFile<List<RecipeInfo>>("Data/bak/recipe");
        GameDebug.Log("Test", recipeList.Count);
        for (int i = 0; i < this.recipeList.Count; i++)
        {
            this.recipes.Add(this.recipeList[i].recipeId, this.recipeList[i]);
        }
        string json = JsonConvert.SerializeObject(this.recipes);
        AY_File.WriteToFullPathFile(Application.dataPath + outPutPath + "recipe.txt", json);
        GameDebug.Log("Test",  "ConvertRecipeTable Success");
    }

    //布局表
    private void ConvertItemTable()
    {
        this.infoList = CommonUtils.CreateObjFromFile<List<GridInfoBeforeConvert>>("Data/bak/item");
        for (int i = 0; i < this.infoList.Count; i++)
        {
            // Each row is converted to BaseGridInfo before keying, so the text array columns
            // become int arrays.
            this.gridInfos.Add(this.infoList[i].Id, this.CreateGridInfo(this.infoList[i]));
        }
        string json = JsonConvert.SerializeObject(this.gridInfos);

        AY_File.WriteToFullPathFile(Application.dataPath + outPutPath + "item.txt", json);
    }

    private BaseGridInfo CreateGridInfo(GridInfoBeforeConvert before)
    {
        // xPos and yPos become gridSize and ResourcesID becomes resIds; the other text columns are
        // parsed as int arrays.
        return new BaseGridInfo
        {
            Id = before.Id,
            type = before.type,
            name = before.name,
            costType = before.costType,
            cost = before.cost,
            sellPrice = ConvertToIntArray(before.sellPrice),
            gridSize = new IntVector2(before.xPos, before.yPos),
            recipeId = ConvertToIntArray(before.recipeId),
            storageCapcity = ConvertToIntArray(before.storageCapcity),
            buildTime = before.buildTime,
            maxLevel = before.maxLevel,
            unlockLevel = before.unlockLevel,
            resIds = ConvertToIntArray(before.ResourcesID),
            activeDuration = ConvertToIntArray(before.activeDuration),
            tipId = before.tipId
        };
    }

    private int[] ConvertToIntArray(string str)
    {
        GameDebug.Log("Test",str);
        // Text such as [1,2,3] parses to an int array; null or empty text gives null, and
        // malformed text makes Newtonsoft throw.
        if (string.IsNullOrEmpty(str))
            return null;
        return JsonConvert.DeserializeObject<int[]>(str);
    }

}

//网格物体初始信息(转化前用)
public class GridInfoBeforeConvert
{
    public int Id;
    public GridType type;

    public string name;//名称

    public int costType;//0:钻石,1:金币

    public int cost;

    /// <summary>
    /// Array columns are held as JSON text here and parsed by ConvertToIntArray.
    /// </summary>
    public string sellPrice;

    /// <summary>
    /// 横向有多少格
    /// </summary>
    public int xPos;

    /// <summary>
    /// 纵向有多少格
    /// </summary>
    public int yPos;

    /// <summary>
    /// After conversion, grids read these ids in strides of maxLevel in GetCurUnlockRecipes.
    /// </summary>
    public string recipeId;

    public string storageCapcity;

    /// <summary>
    /// Seconds; timer is compared against it while building.
    /// </summary>
    public int buildTime;

    public int maxLevel;

    public int unlockLevel;

    public string ResourcesID;

    /// <summary>
    /// Per-level seconds, read by the animal grid as activeDuration[level - 1].
    /// </summary>
    public string activeDuration;

    public int tipId;
}

//玩家数据
[System.Serializable]
public class PlayerData
{
    //当前的经验值
    public int curXpLeft;
    //当前等级
    public int level = 1;
    //拥有的产品及数量
    public Dictionary<int, ProductData> products;
    /// <summary>
    /// 已放置的物体数据
    /// </summary>
    public List<BaseGridData> gridDatas;

    public Dictionary<int, int> itemMaxLevels;

    /// <summary>
    /// 订单状态数据
    /// </summary>
    public OrdersData orders;

    //双倍产能剩余时间
    public float doubleHarvestTimer;
    //双倍播种剩余时间
    public float doubleSeedsTimer;
    //双倍产量是否有效
    public bool doubleHarvestEnabled;
    //双倍种子是否有效
    public bool doubleSeedsEnabled;
    [System.NonSerialized]
    public int lastLeftUTCSec;//用来显示玩家离开了多长时间，还有订单未完成的时候
    public bool removeAdsEnabled;//该玩加是否购买去广告该物品

    //新手礼包结束时间
    public string starterpackEndTime;

    public int normalOrderCountH;
    public int normalOrderCountE;
    public int curEasyCount;
    public bool CanUpgradeToLevel2()
    {
        // True when the double-seed bonus is enabled or its timer is above zero.
        return this.doubleSeedsEnabled || this.doubleSeedsTimer > 0f;
    }

    public bool CanDoubleHarvest()
    {
        // Grid harvests check this to double the product count added.
        return this.doubleHarvestEnabled || this.doubleHarvestTimer > 0f;
    }
}

//产品数据
[System.Serializable]
public class ProductData
{
    public int id;
    public int amount;

}

//存档包装类
public class SaveData
{
    //玩家数据
    public PlayerData playerData;
    //地图数据
    public MapData mapData;
    //保存时间
    public System.DateTime savedTime;
}
