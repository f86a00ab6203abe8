//网格物体信息(Data/item)
public class BaseGridInfo
{
    public int Id;
    public GridType type;

    public string name;//名称

    public int costType;//2:钻石,其他:金币

    public int cost;

    /// <summary>
    /// 出售价格,按等级(0..maxLevel)
    /// </summary>
    public int[] sellPrice;

    /// <summary>
    /// 横向,纵向占多少格
    /// </summary>
    public IntVector2 gridSize;

    /// <summary>
    /// 配方,每个配方占maxLevel个,按等级-1
    /// </summary>
    public int[] recipeId;

    /// <summary>
    /// 最大产量,按等级(0..maxLevel)
    /// </summary>
    public int[] storageCapcity;

    /// <summary>
    /// Seconds of building time, counted by BuildingGridData.timer; 0 means the item is finished on
    /// placement.
    /// </summary>
    public int buildTime;

    /// <summary>
    /// Also the stride between recipe slots in recipeId.
    /// </summary>
    public int maxLevel;

    public int unlockLevel;

    /// <summary>
    /// 图片:0为建造中/幼苗,1..maxLevel为各等级,作物最后一个为双倍种子的幼苗
    /// </summary>
    public int[] resIds;

    /// <summary>
    /// 动物喂食后的生产时长,按等级-1
    /// </summary>
    public int[] activeDuration;

    public int tipId;

    /// <summary>
    /// True only when buildTime is exactly 0.
    /// </summary>
    public bool IsBuildImmedially()
    {
        return buildTime == 0;
    }
}
