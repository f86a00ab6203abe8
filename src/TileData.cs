/*
 * A serializable record of one map tile: its grid coordinates and its lock, unlock or bought
 * state.
 */
using System;

public enum TileState
{
    Lock,
    Unlocked,
    Bought
}

[Serializable]
public class TileData
{
    public IntVector2 coorPos;
    public TileState state;

    public TileData(IntVector2 coorPos, TileState state)
    {
        this.coorPos = coorPos;
        this.state = state;
    }
}
