/*
 * Serializable map state: the tile list saved alongside player data in SaveData.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class MapData
{
    /// <summary>
    /// 地图上每一个格子的数据
    /// </summary>
    public List<TileData> tiles;
}
