/*
 * The purchase button is usable only between SetOnSale and the expiry it is given. UpdateTime
 * redraws the countdown and turns the sale off once that expiry passes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A store package sold only while its sale offer lasts; the label shows the time left.
/// </summary>
public class SaleItemIAP : BerryStorePurchaserIAP
{
    public int itemIndex;
    public bool isOnSale;
    [SerializeField]
    private Text timeLbl;
    private DateTime expiredTime;

    public GameObject mGo
    {
        get { return gameObject; }
    }

    public void Inital(int index)
    {
        itemIndex = index;
        SetOffSale();
    }

    public void SetOnSale(DateTime expiredTime)
    {
        this.expiredTime = expiredTime;
        isOnSale = true;
        purchaseButton.interactable = true;
        UpdateTime();
    }

    public void SetOffSale()
    {
        isOnSale = false;
        purchaseButton.interactable = false;
        timeLbl.text = string.Empty;
    }

    public void UpdateTime()
    {
        // This is measured against local DateTime.Now, so expiredTime is read as local time.
        TimeSpan left = expiredTime - DateTime.Now;
        if (left <= TimeSpan.Zero)
        {
            SetOffSale();
            return;
        }
        // Hours are a total, so 26 h 5 m 9 s shows as 26:05:09, not 02:05:09.
        timeLbl.text = string.Format("{0:00}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds);
    }
}
