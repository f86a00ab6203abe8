/*
 * Init puts the given sprite on this object's Image component.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 收获时飞向仓库的产品图标.
/// </summary>
public class ProductAnimItem : MonoBehaviour
{
    public void Init(Sprite spr)
    {
        GetComponent<Image>().sprite = spr;
    }
}
