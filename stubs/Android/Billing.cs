// Stand-in for the Android native plug-in's Google Play billing: no store here, so it answers unpaid.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GooglePurchaseTemplate
{
    public string SKU;
    public string developerPayload;
    public string originalJson = string.Empty;
}

public class GoogleProductTemplate
{
    public string SKU;
    public string Title;
    public string OriginalJson;
    public string Price;
    public string PriceCurrencyCode;
}

public class BillingResult
{
    public int response;
    public string message;
    public GooglePurchaseTemplate purchase;

    public BillingResult(int response, string message, GooglePurchaseTemplate purchase = null)
    {
        this.response = response;
        this.message = message;
        this.purchase = purchase;
    }

    public bool isSuccess => response == 0;
}

public class AndroidInventory
{
    public List<GoogleProductTemplate> Products = new List<GoogleProductTemplate>();

    public GoogleProductTemplate GetProductDetails(string SKU) => Products.FirstOrDefault(p => p.SKU == SKU);
}

public class AndroidInAppPurchaseManager : MonoBehaviour
{
    const int BillingUnavailable = 3;
    const string Unavailable = "Billing service unavailable on device";

    public static event Action<BillingResult> ActionBillingSetupFinished;
    public static event Action<BillingResult> ActionRetrieveProducsFinished;
    public static event Action<BillingResult> ActionProductPurchased;

    public AndroidInventory Inventory = new AndroidInventory();

    internal static void Reset() => ActionBillingSetupFinished = ActionRetrieveProducsFinished = ActionProductPurchased = null;

    /// <summary>No store here: the product is never found, so nothing is kept.</summary>
    public void AddProduct(string SKU)
    {
    }

    /// <summary>
    /// Always reports response 3, so isSuccess is false; on a device the plug-in connects to Google
    /// Play billing instead.
    /// </summary>
    public void LoadStore() => ActionBillingSetupFinished?.Invoke(new BillingResult(BillingUnavailable, Unavailable));

    public void retrieveProducDetails() => ActionRetrieveProducsFinished?.Invoke(new BillingResult(BillingUnavailable, Unavailable));

    /// <summary>
    /// Never succeeds; the SKU and payload are only echoed back.
    /// </summary>
    public void Purchase(string SKU, string developerPayload) => ActionProductPurchased?.Invoke(new BillingResult(BillingUnavailable, Unavailable, new GooglePurchaseTemplate { SKU = SKU, developerPayload = developerPayload }));
}
