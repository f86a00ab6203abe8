// Stand-in for the store's billing (SelbeRix.IAP.IAPService over Google Play / App Store billing): with no store, a
// purchase answers unpaid (Fail) and a restore restores nothing; prices come from a small list of its own.
// Only a test sets Paid, to make a purchase succeed and be delivered through the game's IAPDelegate.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SelbeRix.IAP
{
    public enum PurchaseResult
    {
        TSE_SUCCESS,
        Fail,
        TSE_DO_NOT_AVAIABLE,
        TSE_THIRD_ERROR,
        TSE_THIRD_NOT_INITIALIZED
    }

    public enum RestoreResult
    {
        Success,
        Fail
    }

    public static class IAPService
    {
        /// <summary>Set by tests only: purchases are then paid.</summary>
        public static bool Paid;

        private static IAPDelegate iapDelegate;

        private static readonly Dictionary<string, string> prices = new Dictionary<string, string>
        {
            { "upgradeseeds", "$2.99" },
            { "doubleharvest", "$2.99" },
            { "noads", "$1.99" },
            { "starterpack", "$0.99" },
            { "gempack1", "$0.99" },
            { "gempack2", "$1.99" },
            { "gempack3", "$4.99" },
            { "gempack4", "$9.99" }
        };

        public static void Init(bool enabled, IAPDelegate listener)
        {
            iapDelegate = listener;
        }

        public static void Purchase(string iapKey, Action<PurchaseResult> callback, string developerPayload)
        {
            Debug.Log("[store stand-in] purchase " + iapKey + (Paid ? ": paid" : ": unpaid"));
            if (!Paid)
            {
                callback(PurchaseResult.Fail);
                return;
            }
            iapDelegate.OnPurchased(iapKey);
            callback(PurchaseResult.TSE_SUCCESS);
        }

        public static void Restore(Action<RestoreResult> callback)
        {
            callback(RestoreResult.Fail);
        }

        public static string GetIAPLocalizedPrice(string iapKey)
        {
            string price;
            return prices.TryGetValue(iapKey, out price) ? price : "";
        }

        public static void RestAllUnConsumableProduct()
        {
            Debug.Log("[store stand-in] reset unconsumable products");
        }
    }
}
