/*
 * Keeps the farm's tiles in a 10×6 int array indexed from the bottom-left, alongside the saved
 * MapData, whose tiles use coordinates centred on the map. The constructor writes each saved
 * tile's state into the array, then turns locked neighbours of saved tiles to Unlocked. Placing,
 * removing and swapping objects later overwrite cells with an object id or Bought, and the two
 * availability checks read the array to test whether an object fits.
 */
using System.Collections.Generic;
using System.Text;

public class MapDataMgr
{
    private const string MapLogTag = "map";

    /// <summary>
    /// Every conversion and bounds check reads this, and the constructor sizes the array from it.
    /// </summary>
    public IntVector2 mapSize = new IntVector2(10, 6);

    /// <summary>
    /// 每格: TileState 的值, 或占据该格的物体 Id (大于 Bought)
    /// </summary>
    public int[,] map;

    public MapData mapData;

    public MapDataMgr(MapData savedData)
    {
        mapData = savedData ?? CreateDefaultData();
        // Cells no saved tile names keep the int default 0.
        map = new int[mapSize.X, mapSize.Y];
        foreach (TileData tile in mapData.tiles)
        {
            IntVector2 mapIdx = ConvertCoorIdxToMapPos(mapSize, tile.coorPos);
            map[mapIdx.X, mapIdx.Y] = (int)tile.state;
        }
        // Runs after all saved states are written, so each neighbour already holds its own saved
        // state and only cells still Lock change.
        foreach (TileData tile in mapData.tiles)
        {
            SetUnlock(ConvertCoorIdxToMapPos(mapSize, tile.coorPos));
        }
    }

    private MapData CreateDefaultData()
    {
        MapData data = new MapData();
        data.tiles = new List<TileData>();
        // The default save holds two bought tiles at coordinates (-1,-1) and (-1,0), which are
        // cells (4,1) and (4,2).
        data.tiles.Add(new TileData(new IntVector2(-1, -1), TileState.Bought));
        data.tiles.Add(new TileData(new IntVector2(-1, 0), TileState.Bought));
        return data;
    }

    public static IntVector2 ConvertMapIdxToCoorPos(IntVector2 mapSize, IntVector2 mapIdx)
    {
        // Inverse of the conversion below: cell (0,0) is coordinate (-5,-2) and cell (9,5) is
        // (4,3) on the 10×6 map.
        return new IntVector2(mapIdx.X - mapSize.X / 2, mapIdx.Y - mapSize.Y / 2 + 1);
    }

    public static IntVector2 ConvertCoorIdxToMapPos(IntVector2 mapSize, IntVector2 coorPos)
    {
        // E.g. coordinate (0,0) → cell (5,2). There is no bounds check, so an outside coordinate
        // gives a cell the array accesses reject with an exception.
        return new IntVector2(coorPos.X + mapSize.X / 2, coorPos.Y + mapSize.Y / 2 - 1);
    }

    public void AddCoorPos(IntVector2 coorPos, int id, IntVector2 size)
    {
        // Writes id into every cell of the size block whose bottom-left is the converted position,
        // overwriting whatever the block held.
        SetValue(ConvertCoorIdxToMapPos(mapSize, coorPos), size, id);
    }

    public void RemovePos(IntVector2 coorPos, IntVector2 size)
    {
        SetValue(ConvertCoorIdxToMapPos(mapSize, coorPos), size, (int)TileState.Bought);
    }

    private void SetValue(IntVector2 mapIdx, IntVector2 size, int value)
    {
        for (int i = 0; i < size.X; i++)
        {
            for (int j = 0; j < size.Y; j++)
            {
                map[mapIdx.X + i, mapIdx.Y + j] = value;
            }
        }
    }

    public void SwapPos(IntVector2 coorPos1, IntVector2 coorPos2, IntVector2 size)
    {
        IntVector2 idx1 = ConvertCoorIdxToMapPos(mapSize, coorPos1);
        IntVector2 idx2 = ConvertCoorIdxToMapPos(mapSize, coorPos2);
        for (int i = 0; i < size.X; i++)
        {
            for (int j = 0; j < size.Y; j++)
            {
                int temp = map[idx1.X + i, idx1.Y + j];
                map[idx1.X + i, idx1.Y + j] = map[idx2.X + i, idx2.Y + j];
                map[idx2.X + i, idx2.Y + j] = temp;
            }
        }
    }

    /// <summary>
    /// 以 mapIdx 为左下角放 size 大小的物体, 每格都已购买且空着
    /// </summary>
    public bool IsAvailable(IntVector2 mapIdx, IntVector2 size)
    {
        for (int i = 0; i < size.X; i++)
        {
            for (int j = 0; j < size.Y; j++)
            {
                IntVector2 idx = new IntVector2(mapIdx.X + i, mapIdx.Y + j);
                // Bounds are checked before the array read, so a block hanging off the edge
                // returns false instead of throwing.
                if (!IsInBounds(mapSize, idx) || map[idx.X, idx.Y] != (int)TileState.Bought)
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// 覆盖 mapIdx 的可用位置(左下角), 没有则为 null
    /// </summary>
    public IntVector2 IsSuperAvailable(IntVector2 mapIdx, IntVector2 size)
    {
        for (int i = 0; i < size.X; i++)
        {
            for (int j = 0; j < size.Y; j++)
            {
                // Tries every bottom-left corner whose block still covers mapIdx, starting at
                // mapIdx itself; e.g. size (2,2) at (3,3) tries (3,3), (3,2), (2,3), (2,2) and
                // returns the first that fits.
                IntVector2 start = new IntVector2(mapIdx.X - i, mapIdx.Y - j);
                if (IsAvailable(start, size))
                {
                    return start;
                }
            }
        }
        return null;
    }

    public bool IsInBounds(IntVector2 size, IntVector2 mapIdx)
    {
        return mapIdx.X >= 0 && mapIdx.X < size.X && mapIdx.Y >= 0 && mapIdx.Y < size.Y;
    }

    /// <summary>
    /// 解锁 mapIdx 周围未解锁的格子
    /// </summary>
    public void SetUnlock(IntVector2 mapIdx)
    {
        foreach (IntVector2 idx in GetNearbyMapIdxs(mapIdx))
        {
            // Only Lock cells change, so bought, occupied and already unlocked neighbours keep
            // their values.
            if (map[idx.X, idx.Y] == (int)TileState.Lock)
            {
                map[idx.X, idx.Y] = (int)TileState.Unlocked;
            }
        }
    }

    public List<IntVector2> GetNearbyMapIdxs(IntVector2 mapIdx)
    {
        List<IntVector2> result = new List<IntVector2>();
        // Four side neighbours, no diagonals; off-map ones are dropped, so a corner cell has two.
        IntVector2[] dirs = { new IntVector2(1, 0), new IntVector2(-1, 0), new IntVector2(0, 1), new IntVector2(0, -1) };
        foreach (IntVector2 dir in dirs)
        {
            IntVector2 idx = mapIdx + dir;
            if (IsInBounds(mapSize, idx))
            {
                result.Add(idx);
            }
        }
        return result;
    }

    public int GetBuyTilesCount()
    {
        return mapData.tiles.Count;
    }

    public void PrintConsoleMap()
    {
        StringBuilder sb = new StringBuilder();
        // Rows print from Y = 5 down to 0, so higher rows appear higher, with cells tab-separated.
        for (int j = mapSize.Y - 1; j >= 0; j--)
        {
            for (int i = 0; i < mapSize.X; i++)
            {
                sb.Append(map[i, j]).Append('\t');
            }
            sb.AppendLine();
        }
        GameDebug.Log(MapLogTag, sb.ToString());
    }
}
