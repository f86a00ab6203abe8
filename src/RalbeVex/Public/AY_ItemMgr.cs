/*
 * Keeps the player's item counts in memory and in a JSON file, and maps store goods loaded from a
 * resource file to the items they grant. The static constructor loads the saved item list, the
 * goods table and the subscription record before any member runs. Reads go through GetItemCount,
 * and every count change goes through SetItemCount, which creates missing entries. ReceiveItem and
 * ConsumeItem add or take counts, log them through GTATrackHelper and report through callbacks;
 * ReceiveItem also tallies per-source totals and dispatches EVENT_RECEIVE_ITEM. BuyItem and
 * Restore forward to IAPService and raise onBuyOrStoreResult on success.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using SelbeRix.IAP;
using SelbeRix.Utils;
using SelbeRix.Utils.SimpleJSON;

namespace RalbeVex.Public
{
    public static class AY_ItemMgr
    {
        private static JSONNode jsonNodeItem ;
        private const string itemFilePath = "Data/goods";
        /// <summary>
        /// File name stem of the saved item list: the static constructor and SaveItemRecorder turn
        /// it into "/ay_item_recorder.jsn", while TransferItemData uses it as an AY_Data section
        /// name.
        /// </summary>
        private const string ITEM_RECORDER = "ay_item_recorder";
        private const string SUBSCRIPTION_ITEM_RECORDER_FILE = "subscription_item_recorder";
        /// <summary>
        /// Parsed subscription record; GetSubScriptionItemValidityString walks each entry's
        /// validity_periods array, whose elements hold purchase_time and expired_time as integer
        /// times.
        /// </summary>
        private static JSONNode subscriptionItemRecorder;

        public const string KEY_VALIDITY_PERIODS = "validity_periods";
        public const string KEY_ITEM_EXPIRED_TIME = "expired_time";
        public const string KEY_PURCHASE_TIME = "purchase_time";
                
        //历史遗留问题，保留着。新加入的字段放到AY_Analytics.cs里
        private const string SOURCE_ITEM = "source_item";
        private const string DEST_ITEM = "dest_item";
        private const string SOURCE_COUNT = "source_count";
        private const string DEST_COUONT = "dest_count";
        private const string DAY_PERIOD = "day_period";

        public const string EVENT_RECEIVE_ITEM = "event_receive_item";

        /// <summary>
        /// Source IDs passed to ReceiveItem and stored as AY_ItemSrcInfo.srcID in saved data, so an
        /// existing value must keep its meaning.
        /// </summary>
        public const int GET_ITEM_SOURCE_PURCHASE = 1;          //购买
        public const int GET_ITEM_SOURCE_RESTORE = 2;           //恢复购买
        public const int GET_ITEM_SOURCE_GIVEN = 3;             //赠送
        public const int GET_ITEM_SOURCE_EXCHANGE = 4;          //兑换
        public const int GET_ITEM_SOURCE_REDEEM = 5;            //兑换码
        public const int GET_ITEM_REWARD_AD = 6;                //广告奖励道具
        public const int GET_ITEM_SOURCE_MAIL_LOCAL = 7;        //本地邮箱获取道具
        public const int GET_ITEM_SOURCE_MAIL_REMOTE = 8;       //云端邮箱获取道具
        public const int GET_ITEM_SOURCE_MAIL_MONTH_CARD = 9;   //月卡获取道具
        public const int GET_ITEM_SOURCE_FB_INVITE = 10;        //FB邀请获得
        public const int GET_ITEM_SOURCE_OTHERS = 11;           //其他来源
        
        [Serializable]
        public class AY_ItemInfo
        {
            public string itemID;
            public int count;
            /// <summary>
            /// One entry per source ID, filled by AddSourceCount.
            /// </summary>
            public List<AY_ItemSrcInfo> srcDetails = new List<AY_ItemSrcInfo>();

            public AY_ItemInfo(string itemID, int count = 0)
            {
                this.itemID = itemID;
                this.count = count;
            }
        }

        /// <summary>
        /// Per-source tally for one item: value sums the amounts received from srcID, and getTime
        /// counts how many receipts there were.
        /// </summary>
        [Serializable]
        public class AY_ItemSrcInfo
        {
            public int srcID;
            public int value;
            public int getTime;

            /// <summary>
            /// The third parameter fills value; AddSourceCount starts each new tally at (source, 0,
            /// 0).
            /// </summary>
            public AY_ItemSrcInfo(int srcID, int getTime = 0, int count = 0)
            {
                this.srcID = srcID;
                this.value = count;
                this.getTime = getTime;
            }
        }

        [Serializable]
        public class AllItem
        {
            /// <summary>
            /// Root object for JsonUtility, which cannot serialize a bare list; SaveItemRecorder
            /// writes this whole object.
            /// </summary>
            public List<AY_ItemInfo> itemList = new List<AY_ItemInfo>();
        }

        /// <summary>
        /// The first argument is the iap_key after a purchase or null after a restore; the second
        /// is true only for a restore.
        /// </summary>
        public class BuyOrStoreResultEvent : UnityEvent<string, bool>{ }
        public static BuyOrStoreResultEvent onBuyOrStoreResult = new BuyOrStoreResultEvent();

        /// <summary>
        /// Keyed by iap_key. BuyItem, GetGoods and the single-item lookups read it, and it stays
        /// empty if the goods resource is missing or empty.
        /// </summary>
        private static Dictionary<string, Goods> goodsDic;

        private static List<string> allItemIds = new List<string>();

        private static AllItem allItems = new AllItem();

        private static AllGoods allGoods = new AllGoods();

        /// <summary>
        /// If the saved file is missing or empty, allItems stays the empty default and GetItemCount
        /// falls back to its defaults.
        /// </summary>
        static AY_ItemMgr()
        {
            string recoderData = AY_File.ReadFromFile(string.Format("/{0}.jsn", ITEM_RECORDER));
            if (!string.IsNullOrEmpty(recoderData))
            {
                allItems = JsonUtility.FromJson<AllItem>(recoderData);
            }
            
            string goodsData = AY_File.ReadFromResources(itemFilePath);
            if (!string.IsNullOrEmpty(goodsData))
            {
                allGoods = JsonUtility.FromJson<AllGoods>(goodsData);
            }
            else
            {
                GameDebug.Log("Test", "read goods.txt is error...");
            }

            // Only iap_key, is_iap and dest_items are copied. On a duplicate iap_key the first
            // entry in the file wins and later ones are skipped.
            goodsDic = new Dictionary<string, Goods>();
            for (int i = 0; i < allGoods.goods.Count; i++)
            {
                Goods goodInfo = new Goods();
                goodInfo.iap_key = allGoods.goods[i].iap_key;
                goodInfo.is_iap = allGoods.goods[i].is_iap;
                goodInfo.dest_items = allGoods.goods[i].dest_items;
                if( !goodsDic.ContainsKey(goodInfo.iap_key) )
                    goodsDic.Add(goodInfo.iap_key, goodInfo);
            }

            // Read without the leading slash and .jsn extension that the item recorder path uses.
            string itemRecorder = AY_File.ReadFromFile(SUBSCRIPTION_ITEM_RECORDER_FILE);
            subscriptionItemRecorder = AY_Utils.GetJsonMap(itemRecorder, true);
        }

        public static Dictionary<string, Goods> GoodsDic { get { return goodsDic; } }

        /// <summary>
        /// One-time migration: the sys/transfer_item_data_finished flag is set to 1 after the hint
        /// count is copied from the apprecorder section, so later launches skip the copy.
        /// </summary>
        public static void Init()
        {
            
            //兑换到新数据层

            if (AY_Data.GetInt("sys", "transfer_item_data_finished", 0) == 0)
            {
                TransferItemData("apprecorder", new string[] { "hint" });  //提示
                AY_Data.SetInt("sys", "transfer_item_data_finished", 1, true);
            }
        }

        public static string GetSubScriptionItemValidityString()
        {
            string subscriptionItemValidityStr = string.Empty;
            if (subscriptionItemRecorder != null)
            {
                subscriptionItemValidityStr += subscriptionItemRecorder.ToString();
                // Parsing the record's text gives a separate copy, so rewriting times below leaves
                // subscriptionItemRecorder unchanged. The result is the raw record, a newline,
                // then this copy with each non-zero time in "u" format; zero times stay 0.
                JSONNode resultNode = JSONNode.Parse(subscriptionItemRecorder.ToString(), true);

                foreach (string key in resultNode.Keys)
                {
                    foreach (JSONNode vp in resultNode[key][KEY_VALIDITY_PERIODS].Childs)
                    {
                        if (vp[KEY_PURCHASE_TIME] != null && vp[KEY_ITEM_EXPIRED_TIME] != null )
                        {
                            if (vp[KEY_PURCHASE_TIME].AsInt != 0)
                                vp[KEY_PURCHASE_TIME] = AY_Utils.GetReadableTime(vp[KEY_PURCHASE_TIME].AsInt).ToString("u");
                            if (vp[KEY_ITEM_EXPIRED_TIME].AsInt != 0)
                                vp[KEY_ITEM_EXPIRED_TIME] = AY_Utils.GetReadableTime(vp[KEY_ITEM_EXPIRED_TIME].AsInt).ToString("u");
                        }
                    }
                }
                subscriptionItemValidityStr += "\n" + resultNode.ToString();
            }
            return subscriptionItemValidityStr;
        }

        internal static Goods GetGoods(string iapKey)
        {
            if (goodsDic.ContainsKey(iapKey))
                return goodsDic[iapKey];
            return null;
        }

        /// <summary>
        /// Copies each listed item's count from an AY_Data section into allItems only when the old
        /// value exists and is non-negative and allItems has no entry yet. For example, an old hint
        /// of 5 with no entry gives hint 5, while an existing entry is left alone. Nothing is saved
        /// here, so the caller must call SaveItemRecorder.
        /// </summary>
        public static void TransferItemDataToNewSrc(string oldItemRecorder, params string[] itemIds)
        {
            int noData = -1;

            foreach (string itemId in itemIds)
            {
                int oldItemCount = AY_Data.GetInt(oldItemRecorder, itemId, noData);
                int currItemCount = allItems.itemList.Exists((p) => { return p.itemID == itemId; }) ? GetItemCount(itemId) : noData;

                if (oldItemCount != noData && oldItemCount >= 0 && currItemCount == noData)
                    SetItemCount(itemId, oldItemCount, false);    
            }
        }

        /// <summary>
        /// Same copy rule as TransferItemDataToNewSrc, but the existing-value check reads the
        /// ITEM_RECORDER section of AY_Data rather than allItems. Each copied item is saved at
        /// once.
        /// </summary>
        public static void TransferItemData(string oldItemRecorder, params string[] itemIds)
        {
            int noData = -1;

            foreach (string itemId in itemIds)
            {
                int oldItemCount = AY_Data.GetInt(oldItemRecorder, itemId, noData);
                int currItemCount = AY_Data.GetInt(ITEM_RECORDER, itemId, noData);

                if( oldItemCount != noData && oldItemCount >= 0 && currItemCount == noData )
                    SetItemCount(itemId, oldItemCount);
            }
        }

        /// <summary>
        /// Writes each ID in allItemIds back with its current count. For a missing entry that is
        /// the gold or gem default or 0, so the defaults become stored values. One save follows the
        /// loop.
        /// </summary>
        public static void InitItemCount()
        {
            foreach(string itemId in allItemIds)
            {
                SetItemCount(itemId, GetItemCount(itemId), false);
            }

            SaveItemRecorder();
        }

        /// <summary>
        /// An existing entry's count is returned as stored, even 0. Only a missing entry falls back
        /// to the configured gold or gem default, and any other missing item reads as 0.
        /// </summary>
        public static int GetItemCount(string itemId)
        {
            AY_ItemInfo itemInfo = allItems.itemList.Find( (p) => { return p.itemID == itemId; } );
            if( itemInfo == null )
            {
                if (itemId == "gold")
                    return GameManager.Instance.infoMgr.initInfo.defaultCoinCount;
                else if(itemId == "gem")
                    return GameManager.Instance.infoMgr.initInfo.defaultGemCount;

                return 0;
            }

            return itemInfo.count;
        }

        //goodsId:只适用于只有一种道具的商品，不适用于多道道具的商品
        public static int GetGoodCountByID(string goodsId, int def = 0)
        {
            // Unknown IDs, and goods that do not grant exactly one item, give def.
            if (goodsDic.ContainsKey(goodsId) && goodsDic[goodsId].dest_items.Count == 1)
            {
                return goodsDic[goodsId].dest_items[0].count;
            }
            return def;
        }
        //goodsId:只适用于只有一种道具的商品，不适用于多道道具的商品
        public static string GetDestItemByID(string goodsId)
        {
            // Returns null for unknown goods and for goods that do not grant exactly one item.
            if (goodsDic.ContainsKey(goodsId) && goodsDic[goodsId].dest_items.Count == 1)
            {
                return goodsDic[goodsId].dest_items[0].item_id;
            }
            return null;
        }

        public static void SetItemCount(string itemId, int count, bool saveNow = true)
        {
            // Gem counts are capped at MaxGemCount; with a cap of 9999, 12000 becomes 9999. No
            // other item is capped, and negative counts pass through unchanged.
            if (itemId == "gem")
                count = count > GameManager.Instance.infoMgr.initInfo.MaxGemCount ? GameManager.Instance.infoMgr.initInfo.MaxGemCount : count;

            AY_ItemInfo itemInfo = GetAddItemInfo(itemId);
            itemInfo.count = count;

            if(saveNow)
                SaveItemRecorder();
        }

        public static void SaveItemRecorder()
        {
            // Serializes allItems in full, replacing the previous file contents.
            AY_File.WriteToFile(string.Format("/{0}.jsn", ITEM_RECORDER), JsonUtility.ToJson(allItems), true);
        }

        public static void BuyItem(string goodsId, Action<PurchaseResult> callback, string developerPayload = "")
        {
            // Unknown goods report Fail. Goods whose is_iap is not 1 neither start a purchase nor
            // call the callback.
            if (!goodsDic.ContainsKey(goodsId))
            {
                if (callback != null)
                    callback(PurchaseResult.Fail);
                return;
            }

            Goods goods = goodsDic[goodsId];
            if (goods.is_iap == 1)
            {
                IAPService.Purchase(goods.iap_key, (ret) =>
                {
                    // Listeners hear about the purchase before the caller's callback runs.
                    if (ret == PurchaseResult.TSE_SUCCESS)
                        onBuyOrStoreResult.Invoke(goods.iap_key, false);
                    if (callback != null)
                        callback(ret);
                }, developerPayload);
            }
        }

        public static void ConsumeItem(string itemId, int count, Action<bool> callback, int itemUseType = 0, string itemUseArgs = "")
        {
            // A count of 0 or less returns without calling the callback. Otherwise, with 10 held
            // and 3 requested, the count becomes 7 and is saved, the use is logged with 7
            // remaining, and the callback gets true. With only 2 held, the callback gets false and
            // nothing changes.
            if (count <= 0)
                return;

            int itemTotalCount = GetItemCount(itemId);

            if (itemTotalCount < count)
            {
                if (callback != null)
                    callback(false);

                return;
            }

            SetItemCount(itemId, itemTotalCount - count);
            GTATrackHelper.LogItemUsed(itemId, count, itemTotalCount - count, itemUseType, itemUseArgs);

            if (callback != null)
                callback(true);
        }

        public static void ReceiveItem(string itemId, int count, Action<bool> callback, int source = GET_ITEM_SOURCE_GIVEN, JSONNode attachMsg = null)
        {
            if (count <= 0)
                return;

            // The count is set without saving because AddSourceCount saves by default, giving one
            // write for both changes. Gem receipts are capped inside SetItemCount, but the source
            // tally still adds the full amount.
            SetItemCount(itemId, GetItemCount(itemId) + count, false);
            AddSourceCount(itemId, count, source);

            GTATrackHelper.LogItemGot(itemId, count, source);

            JSONNode msg = JSONNode.Parse("{}", true);
            msg["item_id"] = itemId;
            msg["item_count"].AsInt = count;
            msg["item_source"].AsInt = source;

            // Extra fields are copied as string values and overwrite item_id, item_count or
            // item_source if attachMsg uses those keys.
            if (attachMsg != null)
            {
                foreach(string key in attachMsg.Keys)
                {
                    msg[key] = attachMsg[key].Value;
                }
            }
                
            AY_EventDispatcher.Instance.Dispatch(EVENT_RECEIVE_ITEM, msg);

            if (callback != null)
                callback(true);
        }

        /// <summary>
        /// Finds the entry for itemId or appends a zero-count one, so callers can write without
        /// checking first; the new entry is not saved here.
        /// </summary>
        private static AY_ItemInfo GetAddItemInfo(string itemId)
        {
            AY_ItemInfo itemInfo = allItems.itemList.Find((p) => { return p.itemID == itemId; });
            if (itemInfo == null)
            {
                itemInfo = new AY_ItemInfo(itemId, 0 );
                allItems.itemList.Add(itemInfo);
            }

            return itemInfo;
        }

        /// <summary>
        /// Example: receipts of 50 and then 20 from source 1 leave value 70 and getTime 2.
        /// </summary>
        private static void AddSourceCount(string itemId, int count, int source, bool saveNow = true)
        {
            AY_ItemInfo itemInfo = GetAddItemInfo(itemId);

            AY_ItemSrcInfo itemSrcInfo = itemInfo.srcDetails.Find( (p) => { return p.srcID == source; } );
            if(itemSrcInfo == null)
            {
                itemSrcInfo = new AY_ItemSrcInfo(source, 0, 0);
                itemInfo.srcDetails.Add(itemSrcInfo);
            }

            itemSrcInfo.value += count;
            itemSrcInfo.getTime ++;

            if (saveNow)
                SaveItemRecorder();
        }

        public static int GetSourceCount(string itemId, int source)
        {
            AY_ItemSrcInfo itemSrcInfo = GetSourceInfo(itemId, source);
            if (itemSrcInfo == null)
                return 0;

            return itemSrcInfo.value;
        }

        /// <summary>
        /// Null when the item has no entry or has never received anything from that source.
        /// </summary>
        public static AY_ItemSrcInfo GetSourceInfo(string itemId, int source)
        {
            AY_ItemInfo itemInfo = allItems.itemList.Find((p) => { return p.itemID == itemId; });
            if (itemInfo == null)
                return null;

            return itemInfo.srcDetails.Find((p) => { return p.srcID == source; });
        }

        public static void Restore(Action<RestoreResult> callback)
        {
            // A successful restore raises onBuyOrStoreResult with a null key and true.
            IAPService.Restore((ret) => {
                if(ret == RestoreResult.Success)
                    onBuyOrStoreResult.Invoke(null, true);
                if (callback != null)
                    callback(ret);
            });
        }

        private static string GetItemDefaultKey(string itemId)
        {
            return string.Format("iap_vd_{0}", itemId);
        }
    }

    /// <summary>
    /// Root object the goods resource is parsed into by the static constructor.
    /// </summary>
    [Serializable]
    public class AllGoods
    {
        public List<Goods> goods = new List<Goods>();
    }

    [Serializable]
    public class Goods
    {
        public string iap_key;                  //对应iap_key，-1表示不是内购类
        public int is_iap;                      //是否为内购
        public List<SingleGoods> dest_items = new List<SingleGoods>();  //一个商品对应的道具集
    }

    [Serializable]
    public class SingleGoods
    {
        public string item_id;                  //商品关联的道具
        public int count;                       //购买该商品获得的道具个数
    }
}
