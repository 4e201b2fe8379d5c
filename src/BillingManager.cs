using UnityEngine;

/// <summary>
/// The game's in-app purchases, over the app store. The coin packs are consumable (they can be
/// bought again); All_Skins is bought once.
/// </summary>
public static class BillingManager
{
    public enum Products
    {
        Monets_500,
        Monets_1000,
        Monets_2000,
        Monets_5000,
        All_Skins,
    }

    public delegate void PurchaseCallBack(Products product, bool consumable);
    /// <summary>Raised when the store reports a product paid.</summary>
    public static event PurchaseCallBack OnPurchaseSucceded;

    /// <summary>
    /// Asks the store for the product; OnPurchaseSucceded is raised only if it is paid.
    /// </summary>
    public static void BuyProduct(Products product)
    {
        AppStore.Store.Purchase(product.ToString(), (id, paid) =>
        {
            if (!paid)
            {
                Debug.Log("BillingManager: " + id + " was not paid");
                return;
            }

            if (OnPurchaseSucceded != null)
            {
                OnPurchaseSucceded(product, product != Products.All_Skins);
            }
        });
    }
}
