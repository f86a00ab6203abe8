/*
 * Grid layout values for the crop shop, deserialized from JSON by InfoMgr.Load.
 */
using UnityEngine;

//作物购买栏布局(Data/buyPlantInfo)
public class BuyPlantGridInfo
{
    public Vector2 cellSize;
    public Vector2 spacing;
    public RectOffset padding;

    /// <summary>
    /// 末尾偏移个数
    /// </summary>
    public int lastOffsetCount;
}
