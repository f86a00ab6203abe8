/*
 * Picks random points; only the circle overload computes one, while the array overload returns
 * Vector3.zero.
 */
using UnityEngine;

public class RandomPoint
{
    public static bool debug = false;

    public static Vector3 GetRandomPointOfArea(Vector3[] areaPoints)
    {
        return Vector3.zero;
    }

    /// <summary>
    /// 给定中心点的圆
    /// </summary>
    /// <param name="center">中心点</param>
    /// <param name="range">半径</param>
    public static Vector3 GetRandomPointOfArea(Vector3 center, float range)
    {
        float addRange = Random.Range(0, range);
        float degreeRange = Random.Range(0, 2 * Mathf.PI);
        // The point lies in the XY plane with a z offset of 0. The radius is drawn uniformly, so
        // points gather toward the center.
        return center + new Vector3(Mathf.Cos(degreeRange), Mathf.Sin(degreeRange), 0) * addRange;
    }

}
