using RalbeVex.Public;

/// <summary>What the store calls back: a paid purchase delivers its goods' items.</summary>
public class IAPDelegate
{
    public void OnPurchased(string iapKey)
    {
        // Each call credits every item again, with nothing here guarding against a repeated
        // callback.
        foreach (SingleGoods item in AY_ItemMgr.GetGoods(iapKey).dest_items)
        {
            GoodsManager.IncreaseGoods(item.item_id, item.count, GameItemSourceId.GET_ITEM_SOURCE_PURCHASE);
        }
    }
}
