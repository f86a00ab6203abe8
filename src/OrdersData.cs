/*
 * Holds the order state: the active OrderData list plus counters and timestamps used to schedule
 * the next order, with ToString overrides that format both classes for logging.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OrdersData {
    public List<OrderData> activeOrders;
    public int lastGivenOrderId;
    public DateTime nextGenerationTime;
    public int completedOrders;
    public int nextAddSeconds;
    public bool lastNextBegin;//是否阅读过下次订单生成时间提示框

    /// <summary>
    /// 已弃用
    /// </summary>
    public DateTime lastCompleteTime;

    public override string ToString() {
        return string.Format("activeOrderCnt:{0}, lastGivenOrderId:{1}, nextGenerationTime:{2}, completedOrders:{3}, nextAddSeconds:{4}, lastCompleteTime:{5}",
            activeOrders.Count,
            lastGivenOrderId,
            nextGenerationTime,
            completedOrders,
            nextAddSeconds,
            lastCompleteTime);
    }
}

public class OrderData {
    public int id;
    /// <summary>
    /// Maps product id to required amount.
    /// </summary>
    public Dictionary<int, int> requirements;
    public int customerId;
    public int rewardGold;
    public int rewardXp;

    public string desc;

    public override string ToString() {
        string requires = string.Empty;
        // Appends one "ProductId: x, num: y." segment per requirement; an empty dictionary leaves
        // the requirements part blank.
        foreach (int key in requirements.Keys) {
            requires += string.Format("ProductId: {0}, num: {1}.", key, requirements[key]);

        }
        return string.Format("id: {0}, requitements: {1},customerId:{2}, rewardGold:{3}, rewardXp:{4}",
            id,
            requires,
            customerId,
            rewardGold,
            rewardXp);
    }
}
