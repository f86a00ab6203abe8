/*
 * Two Vector2 sizes for the building shop, deserialized by InfoMgr.Load.
 */
using UnityEngine;

//建筑购买列表布局(Data/buyBuildingInfo)
public class BuyBuildingGridInfo
{
    public Vector2 cellSize;
    public Vector2 imageSize;
}
