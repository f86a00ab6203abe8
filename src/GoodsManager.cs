/*
 * Wraps AY_ItemMgr for buying, granting, spending and counting items, and reports results through
 * three static UnityEvents. BuyGoods reports result code 0 for success and 2 for an unavailable,
 * failing or uninitialized store. Any other failure is reported as 1 and stores an IAPInfo under a
 * new id. TryBuyAgain uses that entry to repeat the purchase, and CancelBuy discards it. All state
 * is static, so every caller shares the events and the table of failed purchases.
 */
using RalbeVex.Public;
using System;
using System.Collections.Generic;
using UnityEngine;
using SelbeRix.Analytics;
using SelbeRix.IAP;

public class GoodsManager
{
    #region data

    public class GoodsIncreaseEvent : UnityEngine.Events.UnityEvent<int, string> { }
    public class GoodsDecreaseEvent : UnityEngine.Events.UnityEvent<int, string> { }
    public class BuyResultEvent : UnityEngine.Events.UnityEvent<int, int, string> { }
    public static GoodsIncreaseEvent onGoodsIncrease = new GoodsIncreaseEvent();
    public static GoodsDecreaseEvent onGoodsDecrease = new GoodsDecreaseEvent();
    public static BuyResultEvent onBuyResult = new BuyResultEvent();

    /// <summary>
    /// Counter for ids of failed purchases; it advances only when a failure is recorded.
    /// </summary>
    static int buyId = 0;

    public class IAPInfo
    {
        public int buyId;
        public string buyFailedGoodsId;
        public string buyFailedTrialLevelCountStr;
    }

    /// <summary>
    /// Failed purchases waiting for TryBuyAgain or CancelBuy, keyed by the id sent with result code
    /// 1.
    /// </summary>
    static Dictionary<int, IAPInfo> buyStatusDic = new Dictionary<int, IAPInfo>();
    #endregion
    public GoodsManager()
    {
    }

    public static SNum coinCount
    {
        get
        {
            return new SNum(GetItemCount("gold"));
        }
    }

    public static SNum gemCount
    {
        get
        {
            return new SNum(GetItemCount("gem"));
        }
    }

    public static void BuyGoods(string goodsId, bool updateHintBtn = true)
    {
        AY_ItemMgr.BuyItem(goodsId, delegate (PurchaseResult ret)
        {
            if (ret == PurchaseResult.TSE_SUCCESS)
            {
                onBuyResult.Invoke(0, buyId, goodsId);
                buyStatusDic.Remove(buyId);
            }
            else if (ret == PurchaseResult.TSE_DO_NOT_AVAIABLE || ret == PurchaseResult.TSE_THIRD_ERROR || ret == PurchaseResult.TSE_THIRD_NOT_INITIALIZED)
            {
                onBuyResult.Invoke(2, buyId, goodsId);
            }
            else
            {
                // Post-increment: the first recorded failure gets id 0 and leaves the counter at
                // 1, so later failures get new ids.
                int id = buyId++;
                var info = new IAPInfo();
                info.buyId = id;
                info.buyFailedGoodsId = goodsId;
                info.buyFailedTrialLevelCountStr = null;
                buyStatusDic.Add(id, info);
                onBuyResult.Invoke(1, id, goodsId);
            }
        }, "");
    }

    public static void TryBuyAgain(int id)
    {
        if (!buyStatusDic.ContainsKey(id))
        {
            return;
        }

        var info = buyStatusDic[id];
        string goodsId = info.buyFailedGoodsId;
        if (!string.IsNullOrEmpty(goodsId))
        {
            // The entry is removed before the purchase restarts, so a repeated failure is stored
            // under a fresh id.
            buyStatusDic.Remove(id);
            BuyGoods(goodsId, false);
        }
    }

    public static void CancelBuy(int id)
    {
        if (!buyStatusDic.ContainsKey(id))
        {
            return;
        }
        buyStatusDic.Remove(id);
    }

    /// <summary>
    /// 添加道具
    /// </summary>
    public static void IncreaseGoods(string itemID, int count, int source, string alertArgs = null, float alertDelay = 0.017f, bool updateBtnText = true)
    {
        // Counts of zero or less grant nothing and fire no event.
        if (count <= 0)
            return;
        
        if (count > 0)
        {
            AY_ItemMgr.ReceiveItem(itemID, count, null,source,null);
        }

        if (updateBtnText)
        {
            onGoodsIncrease.Invoke(count, itemID);
        }

        if (!string.IsNullOrEmpty(alertArgs))
        {
            alertDelay = Mathf.Max(0.017f, alertDelay);
        }
    }

    /// <summary>
    /// 这个是消耗道具接口
    /// </summary>
    public static void DecreaseGoods(string itemID, int count, int useDestType, int itemId = -1, Action<bool> callback = null)
    {
        // Negative counts are ignored. A count of 0 skips ConsumeItem, so callback is never
        // invoked, but onGoodsDecrease still fires with 0.
        if (count < 0)
            return;

        if (count > 0)
        {
            // itemId is passed as text, so the default -1 arrives as "-1".
            AY_ItemMgr.ConsumeItem(itemID, count, callback, useDestType, itemId.ToString());
        }

        onGoodsDecrease.Invoke(count, itemID);
    }


    public static int GetItemCount(string itemID)
    {
        return AY_ItemMgr.GetItemCount(itemID);
    }

    public static int GetSourceCount(string itemID, int srcID)
    {
        return AY_ItemMgr.GetSourceCount(itemID, srcID);
    }
}
