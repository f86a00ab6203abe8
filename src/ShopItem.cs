/*
 * Fills one gem-pack row: an icon picked from gemIcons by index, the count of the goods entry's
 * first destination item, and the store's localized price. A click disables the view and shows the
 * loading hud, then waits one frame before GoodsManager.BuyGoods starts the purchase.
 */
using RalbeVex.Public;
using SelbeRix.IAP;
using SYVORIX;
using SYVORIX.UIFrame;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 商店里的一档钻石包: 钻石数, 本地化价格, 购买按钮. 结果由ShopDialog.OnBuyResult处理.
/// </summary>
public class ShopItem : MonoBehaviour
{
    public Image icon;
    public Sprite[] gemIcons;
    public TextMeshProUGUI gemCount;
    public Text priceText;
    public AY_Button buyBtn;

    private string goodsId;

    public void Init(string goodsId, int index)
    {
        this.goodsId = goodsId;
        icon.sprite = gemIcons[index];
        gemCount.text = AY_ItemMgr.GoodsDic[goodsId].dest_items[0].count.ToString();
        priceText.text = IAPService.GetIAPLocalizedPrice(goodsId);
        buyBtn.onClick.AddListener(OnBuyClick);
    }

    private void OnBuyClick(AY_Button btn)
    {
        AY_ViewManager.main.SetDisable();
        AY_ViewManager.SetLoadingHud(true, 8f);
        GameUtils.WaitForFramesDo(1, () =>
        {
            GoodsManager.BuyGoods(goodsId, true);
        });
    }
}
