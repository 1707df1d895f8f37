/*
 * A store button for one in-app purchase. A click plays a UI sound and passes this object to
 * BerryStoreAssistant.main, which reads its SKU and item list. Each enable refreshes the price
 * shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BerryStorePurchaserIAP : MonoBehaviour, IAPINfo
{
    public Text price;
    public Button purchaseButton;
    public string sku;
    public List<StorePurchaserItem> lItems = new List<StorePurchaserItem>();

    void Awake()
    {
        purchaseButton.onClick.AddListener(Purchase);
    }

    void OnEnable()
    {

        Refresh();
    }

    protected virtual void Purchase()
    {
        AudioAssistant.Shot("UIButton");
        BerryStoreAssistant.main.PurchasePackageIAP(this, IAPCallback);
    }

    protected virtual void IAPCallback(bool b)
    {
    }

    public void Refresh()
    {
        // Shows N/A until the store holds a price for this sku. A price that loads later appears
        // only on the next enable.
        price.text = "N/A";
        if (BerryStoreAssistant.main.marketItemPrices.ContainsKey(sku))
        {
            price.text = BerryStoreAssistant.main.marketItemPrices[sku];
        }
    }

    public List<StorePurchaserItem> GetItemInfo()
    {
        return lItems;
    }

    public string GetSku()
    {
        return sku;
    }
}
