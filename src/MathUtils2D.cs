/*
 * Converts anchor positions into offsets, in the parent's size units, from a base anchor. Anchors
 * run from (0, 0) at the parent's lower left to (1, 1) at its upper right. Each three-argument
 * overload turns a named Position2D or an explicit anchor into an anchor difference, and the
 * two-argument overload scales that difference by size.
 */
using UnityEngine;

public class MathUtils2D
{
    /// <summary>
    /// 获取相对于父级中心点偏移的坐标值
    /// </summary>
    /// <param name="size">父级的size</param>
    /// <param name="baseAnchor">以父级左下角到右上角为(0, 0) to (1, 1)的锚点值</param>
    /// <param name="target">目标相对于父级的位置</param>
    public static Vector2 AnchorConvert(Vector2 size, Vector2 baseAnchor, Position2D target)
    {
        Vector2 convert;
        switch (target)
        {
            // Each case writes the target's anchor, 0, 0.5 or 1 on each axis, minus baseAnchor.
            case Position2D.DownLeft:
                convert = new Vector2(-baseAnchor.x, -baseAnchor.y);
                break;
            case Position2D.DownMiddle:
                convert = new Vector2(0.5f - baseAnchor.x, -baseAnchor.y);
                break;
            case Position2D.DownRight:
                convert = new Vector2(1f - baseAnchor.x, -baseAnchor.y);
                break;
            case Position2D.MiddleLeft:
                convert = new Vector2(-baseAnchor.x, 0.5f - baseAnchor.y);
                break;
            case Position2D.Middle:
                convert = new Vector2(0.5f - baseAnchor.x, 0.5f - baseAnchor.y);
                break;
            case Position2D.MiddleRight:
                convert = new Vector2(1f - baseAnchor.x, 0.5f - baseAnchor.y);
                break;
            case Position2D.UpLeft:
                convert = new Vector2(-baseAnchor.x, 1f - baseAnchor.y);
                break;
            case Position2D.UpMiddle:
                convert = new Vector2(0.5f - baseAnchor.x, 1f - baseAnchor.y);
                break;
            case Position2D.UpRight:
                convert = new Vector2(1f - baseAnchor.x, 1f - baseAnchor.y);
                break;
            // Any other Position2D value yields a zero offset, which is the base point itself.
            default:
                convert = new Vector2();
                break;
        }
        // Example: size (200, 100), baseAnchor (0.5, 0.5) and UpRight give the difference (0.5,
        // 0.5) and the result (100, 50).
        return AnchorConvert(size, convert);
    }

    /// <summary>
    /// 获取指定锚对应的坐标值
    /// </summary>
    /// <param name="size">父级的size</param>
    /// <param name="baseAnchor">以父级左下角到右上角为(0, 0) to (1, 1)的锚点值</param>
    /// <param name="targetAnchor">目标相对于父级的锚</param>
    public static Vector2 AnchorConvert(Vector2 size, Vector2 baseAnchor, Vector2 targetAnchor)
    {
        Vector2 convert = new Vector2(targetAnchor.x - baseAnchor.x, targetAnchor.y - baseAnchor.y);
        return AnchorConvert(size, convert);
    }

    /// <summary>
    /// 获取指定偏移的坐标值
    /// </summary>
    /// <param name="convert">偏移的锚点值</param>
    public static Vector2 AnchorConvert(Vector2 size, Vector2 convert)
    {
        // Component-wise product with no clamping, so anchors outside 0 to 1 give points outside
        // the parent.
        return new Vector2(size.x * convert.x, size.y * convert.y);
    }
}
