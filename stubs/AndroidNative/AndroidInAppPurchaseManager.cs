// Plain stand-in for Stan's Assets' AndroidInAppPurchaseManager (Google Play billing): no network.
// Every request answers on a later frame. Purchases fail (unpaid) unless a test set them to succeed.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
    // Google Play billing response codes used in the answers.
    private const int ResponseOk = 0;
    private const int ResponseBillingUnavailable = 3;
    private const int ResponseItemNotOwned = 8;

    // The products the store offers (there is no iap_4), with the prices the game reports to analytics.
    private static readonly string[,] Catalogue =
    {
        { "iap_1", "0.99" }, { "iap_2", "4.99" }, { "iap_3", "9.99" },
        { "iap_5", "0.99" }, { "iap_6", "2.99" }, { "iap_7", "4.99" }, { "iap_8", "6.99" }, { "iap_9", "9.99" },
    };

    private static bool purchasesSucceed;

    public static event Action<BillingResult> ActionBillingSetupFinished;
    public static event Action<BillingResult> ActionRetrieveProducsFinished;
    public static event Action<BillingResult> ActionProductPurchased;
    public static event Action<BillingResult> ActionProductConsumed;

    static AndroidInAppPurchaseManager()
    {
        Engine.OnReset += () =>
        {
            purchasesSucceed = false;
            ActionBillingSetupFinished = null;
            ActionRetrieveProducsFinished = null;
            ActionProductPurchased = null;
            ActionProductConsumed = null;
        };
    }

    public AndroidInventory inventory { get; } = new AndroidInventory();

    /// <summary>Test-only: when true, purchase() is paid and succeeds; Engine.Reset puts it back to false.</summary>
    public static void SetPurchasesSucceedForTest(bool succeed)
    {
        purchasesSucceed = succeed;
    }

    public void loadStore()
    {
        // Setup always succeeds; real billing setup can fail when billing is unavailable.
        Engine.Later(() => ActionBillingSetupFinished?.Invoke(new BillingResult(true, ResponseOk, "Setup successful. (stand-in)")));
    }

    public void retrieveProducDetails()
    {
        Engine.Later(() =>
        {
            inventory.products.Clear();
            for (int i = 0; i < Catalogue.GetLength(0); i++)
            {
                // Prices always come in USD from the table; Google Play gives each product's price
                // in the user's store currency.
                inventory.products.Add(new GoogleProductTemplate { SKU = Catalogue[i, 0], price = Catalogue[i, 1], priceCurrencyCode = "USD" });
            }
            ActionRetrieveProducsFinished?.Invoke(new BillingResult(true, ResponseOk, "Products retrieved. (stand-in)"));
        });
    }

    /// <summary>
    /// Unlike Google Play billing, which refuses an unknown product and one the player still owns,
    /// the stub ignores the catalogue and adds the same SKU again.
    /// </summary>
    public void purchase(string SKU)
    {
        bool paid = purchasesSucceed;
        Engine.Later(() =>
        {
            if (!paid)
            {
                ActionProductPurchased?.Invoke(new BillingResult(false, ResponseBillingUnavailable, "Purchase failed (stand-in: no billing)"));
                return;
            }
            var bought = new GooglePurchaseTemplate
            {
                SKU = SKU,
                signature = "stand-in-signature",
                originalJson = JsonConvert.SerializeObject(new Dictionary<string, string> { { "productId", SKU } }),
            };
            inventory.purchases.Add(bought);
            ActionProductPurchased?.Invoke(new BillingResult(true, ResponseOk, "Purchase successful. (stand-in)", bought));
        });
    }

    public void consume(string SKU)
    {
        Engine.Later(() =>
        {
            GooglePurchaseTemplate owned = inventory.purchases.Find(p => p.SKU == SKU);
            if (owned == null)
            {
                ActionProductConsumed?.Invoke(new BillingResult(false, ResponseItemNotOwned, "Consume failed (stand-in: " + SKU + " not owned)"));
                return;
            }
            inventory.purchases.Remove(owned);
            ActionProductConsumed?.Invoke(new BillingResult(true, ResponseOk, "Consume successful. (stand-in)", owned));
        });
    }
}
