/*
 * Splits a rectangle of a given size into xCount by yCount equal cells. It returns cell centers
 * and corners as offsets from the point at centerAnchor, with anchors running from (0, 0) at the
 * lower left to (1, 1) at the upper right. Cell centers are found first in anchor space and then
 * scaled to size units by MathUtils2D.AnchorConvert.
 */
using UnityEngine;

[System.Serializable]
public class Grid2D : MonoBehaviour
{
    [SerializeField]
    private Vector2 _centerAnchor;

    [SerializeField]
    private Vector2 _size;

    [SerializeField]
    private int _xCount = 1;

    [SerializeField]
    private int _yCount = 1;

    private Grid2D()
    { }


    public Vector2 centerAnchor
    {
        get
        {
            return _centerAnchor;
        }
        set
        {
            _centerAnchor = value;
        }
    }

    public Vector2 size
    {
        get
        {
            return _size;
        }
        set
        {
            _size = value;
        }
    }

    public int xCount
    {
        get
        {
            return _xCount;
        }
        set
        {
            _xCount = value;
        }
    }

    /// <summary>
    /// Width of one column in anchor space; an xCount of 0 makes it infinite, so the counts must
    /// stay positive.
    /// </summary>
    float xIntervalAnchor
    {
        get
        {
            return 1f / _xCount;
        }
    }

    public int yCount
    {
        get
        {
            return _yCount;
        }
        set
        {
            _yCount = value;
        }
    }

    float yIntervalAnchor
    {
        get
        {
            return 1f / _yCount;
        }
    }

    public Vector2 cellSize
    {
        get
        {
            // Size of one cell in the same units as size; for example, (400, 200) split into 4 by
            // 2 cells gives (100, 100).
            return new Vector2(_size.x / _xCount, _size.y / _yCount);
        }
    }

    public Vector2 downleft
    {
        get
        {
            return GetCornerPosition(Position2D.DownLeft);
        }
    }

    public Vector2 downright
    {
        get
        {
            return GetCornerPosition(Position2D.DownRight);
        }
    }

    public Vector2 upleft
    {
        get
        {
            return GetCornerPosition(Position2D.UpLeft);
        }
    }

    public Vector2 upright
    {
        get
        {
            return GetCornerPosition(Position2D.UpRight);
        }
    }

    /// <summary>
    /// Changes only the counts; size and centerAnchor keep their values.
    /// </summary>
    public void SetGrid2D(int x, int y)
    {
        this._xCount = x;
        this._yCount = y;
    }

    public void SetGrid2D(Vector2 centerAnchor, Vector2 size, int x, int y)
    {
        this._centerAnchor = centerAnchor;
        this._size = size;
        this._xCount = x;
        this._yCount = y;
    }

    /// <summary>
    /// 获取指定切片坐标
    /// </summary>
    public Vector2 GetCellPositon(int xID, int yID)
    {
        var anchor = GetCellAnchor(xID, yID);
        return MathUtils2D.AnchorConvert(this.size, this.centerAnchor, anchor);
    }

    /// <summary>
    /// 获取网格角点坐标
    /// </summary>
    public Vector2 GetCornerPosition(Position2D target)
    {
        return MathUtils2D.AnchorConvert(this.size, this.centerAnchor, target);
    }

    /// <summary>
    /// 获取指定切片的中心锚
    /// </summary>
    private Vector2 GetCellAnchor(int xID, int yID)
    {
        // Example: with xCount 4 and yCount 2, cell (1, 0) has anchor (0.375, 0.25). With size
        // (400, 200) and centerAnchor (0.5, 0.5), GetCellPositon then returns (-50, -50).
        return new Vector2(this.xIntervalAnchor * (xID + 0.5f), this.yIntervalAnchor * (yID + 0.5f));
    }
}
