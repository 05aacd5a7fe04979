// Plain stand-in for Stan's Assets' AndroidInventory, GoogleProductTemplate and GooglePurchaseTemplate: no network.
using System.Collections.Generic;

public class AndroidInventory
{
    public List<GoogleProductTemplate> products { get; } = new List<GoogleProductTemplate>();

    public List<GooglePurchaseTemplate> purchases { get; } = new List<GooglePurchaseTemplate>();
}

public class GoogleProductTemplate
{
    public string SKU;
    public string price;
    public string priceCurrencyCode;
}

public class GooglePurchaseTemplate
{
    public string SKU;
    public string signature;
    public string originalJson;
}
