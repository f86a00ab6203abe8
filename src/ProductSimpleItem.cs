/*
 * Shows only a product's icon, looked up by productId.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProductSimpleItem : MonoBehaviour
{
    public Image gerenalImg;
    int productId;
    /// <summary>
    /// Stores the id and sets the sprite from the product's resource id.
    /// </summary>
    public void InitData(int productId, int needCount)
    {
        this.productId = productId;
        ProductInfo info = MonoSingleton<GameManager>.Instance.infoMgr.GetProductInfo(productId);
        Sprite spr = ResourcesManager.Instance.GetResourceSpr(info.ResourcesID);
        gerenalImg.sprite = spr;
    }
}
