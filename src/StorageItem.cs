/*
 * Sets one storage slot's icon sprite and shows its amount as text.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 仓库里的一种产品: 图标和数量.
/// </summary>
public class StorageItem : MonoBehaviour
{
    public Image icon;
    public TextMeshProUGUI amountText;

    public void Init(Sprite spr, int amount)
    {
        icon.sprite = spr;
        amountText.text = amount.ToString();
    }
}
