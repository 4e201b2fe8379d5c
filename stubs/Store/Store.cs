// Stand-in for the app store (in-app purchases) under the game's BillingManager, so the game runs
// without it. Written from what BillingManager needs. It answers unpaid: no purchase succeeds
// unless a test's own call sets PayNextPurchase, which pays the next purchase only. Nothing in
// src, in the stand-ins' defaults or in the start sets it. Cleared on Engine.Resetting.
using System;
using UnityEngine;

namespace AppStore
{
    public static class Store
    {
        /// <summary>Tests only: the next purchase is paid.</summary>
        public static bool PayNextPurchase;

        static Store()
        {
            Engine.Resetting += () => PayNextPurchase = false;
        }

        /// <summary>Asks the store to buy a product; onResult(productId, paid) answers at once.</summary>
        public static void Purchase(string productId, Action<string, bool> onResult)
        {
            bool paid = PayNextPurchase;
            PayNextPurchase = false;
            Debug.Log("[Store] purchase " + productId + (paid ? ": paid" : ": not paid"));
            onResult(productId, paid);
        }
    }
}
