/*
 * Static access to a dictionary that maps product ids to owned amounts, supplied by SetDataSource.
 * Counts are read, added and removed through it. By default, each add or remove also makes the
 * order manager run CheckOrders. ContainsProduct checks the product config table, not what the
 * player owns.
 */
using System.Collections.Generic;
using RalbeVex.Public;

/// <summary>
/// 仓库: 玩家拥有的产品及数量 (PlayerData.products)
/// </summary>
public class ProductUtils
{
    /// <summary>
    /// This is the caller's dictionary, not a copy, so every change lands directly in the data
    /// passed to SetDataSource.
    /// </summary>
    private static Dictionary<int, ProductData> products;

    public static void SetDataSource(Dictionary<int, ProductData> dataSource)
    {
        products = dataSource;
    }

    public static int GetProductCount(int productId)
    {
        // 新玩家的默认订单在 SetDataSource 之前就已检查
        if (products == null || !products.ContainsKey(productId))
        {
            return 0;
        }
        return products[productId].amount;
    }

    public static bool ContainsProduct(int productId)
    {
        return MonoSingleton<GameManager>.Instance.infoMgr.productInfos.ContainsKey(productId);
    }

    public static void AddProduct(int productId, int count, int source = AY_ItemMgr.GET_ITEM_SOURCE_OTHERS, bool checkOrders = true)
    {
        // SetDataSource must have been called before the first add.
        if (!products.ContainsKey(productId))
        {
            products.Add(productId, new ProductData { id = productId });
        }
        products[productId].amount += count;
        GTATrackHelper.LogItemGot(productId.ToString(), count, source);
        if (checkOrders)
        {
            MonoSingleton<GameManager>.Instance.orderDataMgr.CheckOrders();
        }
    }

    public static void RemoveProduct(int productId, int count, bool checkOrders = true)
    {
        int left = GetProductCount(productId) - count;
        // Owned amounts are never stored as zero or negative. For example, removing 5 from 3 gives
        // -2, so the entry is deleted.
        if (left > 0)
        {
            products[productId].amount = left;
        }
        else
        {
            products.Remove(productId);
        }
        if (checkOrders)
        {
            MonoSingleton<GameManager>.Instance.orderDataMgr.CheckOrders();
        }
    }

    public static void AddAllProduct(int count)
    {
        // Adds count of every configured product and runs CheckOrders once per product.
        foreach (int productId in MonoSingleton<GameManager>.Instance.infoMgr.productInfos.Keys)
        {
            AddProduct(productId, count);
        }
    }
}
