// Stand-in for the store's billing service (what BerryStoreAssistant asks): no prices, and every
// purchase answers unpaid unless a test set PaidForTest.
using System;
using System.Collections.Generic;

public static class StoreBilling
{
    public static bool PaidForTest { get; set; }

    public static IDictionary<string, string> GetPrices(IEnumerable<string> skus)
    {
        return new Dictionary<string, string>();
    }

    public static void Purchase(string sku, Action<bool> onResult)
    {
        if (onResult != null)
            onResult(PaidForTest);
    }
}
