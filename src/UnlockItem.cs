/*
 * Fills one item slot: sets its sprite and shows or hides the highlight behind it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 升级/解锁对话框里的物品图标, 可带高亮光圈.
/// </summary>
public class UnlockItem : MonoBehaviour
{
    public Image icon;
    public GameObject lightBg;

    public void Init(Sprite spr, bool showLight)
    {
        icon.sprite = spr;
        lightBg.SetActive(showLight);
    }
}
