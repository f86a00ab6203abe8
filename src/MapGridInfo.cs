/*
 * Holds the map grid layout: cell size, spacing, padding and tile prices per ring.
 */
using UnityEngine;

//地图布局(Data/mapInfo)
public class MapGridInfo
{
    public Vector2 cellSize;
    public Vector2 spacing;
    public RectOffset padding;

    /// <summary>
    /// 地块价格,按离中心的圈数
    /// </summary>
    public int[] tierPrices;
}
