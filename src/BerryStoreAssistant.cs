/*
 * Reads each sku's price into marketItemPrices at Start and raises OnUpdatePrice, then buys
 * through StoreBilling.Purchase. On a paid answer the product's counts are added to the current
 * profile, the profile is saved and counter displays refresh, and the caller hears the result
 * either way.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Real-money purchases through the store's billing: only a paid answer grants the product's items.
/// </summary>
public class BerryStoreAssistant : MonoBehaviour
{
    public static BerryStoreAssistant main;
    public static Action OnUpdatePrice = delegate { };
    public List<string> skus = new List<string>();
    public Dictionary<string, string> marketItemPrices = new Dictionary<string, string>();

    void Awake()
    {
        main = this;
    }

    void Start()
    {
        foreach (KeyValuePair<string, string> p in StoreBilling.GetPrices(skus))
            marketItemPrices[p.Key] = p.Value;
        OnUpdatePrice();
    }

    public void PurchasePackageIAP(IAPINfo info, Action<bool> callback)
    {
        StoreBilling.Purchase(info.GetSku(), paid =>
        {
            if (paid)
            {
                List<StorePurchaserItem> items = info.GetItemInfo();
                // A product with a null item list still saves and reports paid.
                if (items != null)
                    foreach (StorePurchaserItem item in items)
                        ProfileAssistant.main.currentUser[item.itemID] += item.count;
                ProfileAssistant.main.SaveOnDevice();
                ItemCounter.RefreshAll();
            }
            if (callback != null) callback(paid);
        });
    }
}
