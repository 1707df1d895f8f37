/*
 * Rotates timed sale offers among the items in SaleItemList, keeping their expiry times and the
 * next-addition time in PlayerPrefs. CheckItem runs at Start: it reloads saved expiries, takes
 * expired items off sale and puts live ones on sale. If fewer than MaxSaleItems are active and the
 * addition time has passed, it also puts one random inactive item on sale and queues its window. A
 * coroutine then refreshes the countdown of each on-sale item once per second. Dictionary keys are
 * item positions in SaleItemList, passed to each item through Inital.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class SaleItemManager : MonoBehaviour
{
    public static SaleItemManager main;
    public int MaxSaleItems = 3;
    /// <summary>
    /// 2880 minutes, so two days pass between new sale items.
    /// </summary>
    public int AddSaleItemTimeMinute = 1440 * 2;
    public DateTime newSaleAddTime;
    public List<SaleItemIAP> SaleItemList = new List<SaleItemIAP>();
    /// <summary>
    /// Maps an index in SaleItemList to that item's sale expiry; it is saved as "index:binary"
    /// entries joined by ';'.
    /// </summary>
    private Dictionary<int, DateTime> onSaleItemExpiredTime = new Dictionary<int, DateTime>();
    private SaleItemIAP newAddedItem;

    void Awake()
    {
        main = this;
        // An empty string means no saved time, so a new sale can be added on the first check.
        var tData = PlayerPrefs.GetString("newSaleAddTime");
        if (tData.Length > 0)
        {
            newSaleAddTime = DateTime.FromBinary(long.Parse(tData));
        } else {
            newSaleAddTime = DateTime.Now;
        }
    }

    void Start()
    {
        CheckItem();
    }

    public bool CheckItem()
    {
        // Users below level 15 get no sale items, and nothing is loaded or saved.
        if (ProfileAssistant.main.currentUser.level < 15) return false;
        for (int i = 0; i < SaleItemList.Count; i++)
        {
            SaleItemList[i].Inital(i);
        }
        string tOnSaleItemExpiredTimeData = PlayerPrefs.GetString("SaleItem_OnSaleData");
        if (tOnSaleItemExpiredTimeData.Length > 0)
        {
            onSaleItemExpiredTime = tOnSaleItemExpiredTimeData.Split(';').Select(x => x.Split(':')).ToDictionary(x => int.Parse(x[0]), x => { return DateTime.FromBinary(long.Parse(x[1])); });
        }
        List<int> needRemoveKey = new List<int>();
        foreach (var item in onSaleItemExpiredTime)
        {
            if (item.Value < DateTime.Now)
            {
                needRemoveKey.Add(item.Key);
                SaleItemList[item.Key].SetOffSale();
            }
            else
            {
                SaleItemList[item.Key].SetOnSale(item.Value);
            }
        }
        for (int i = 0; i < needRemoveKey.Count; i++)
        {
            onSaleItemExpiredTime.Remove(needRemoveKey[i]);
        }
        if (onSaleItemExpiredTime.Count < MaxSaleItems && newSaleAddTime <= DateTime.Now)
        {
            newAddedItem = MyUtils.GetRandom(SaleItemList.Where(x => !onSaleItemExpiredTime.ContainsKey(x.itemIndex)).ToList());
            // Integer Range(4, 8) returns 4 to 7, so the sale lasts 24, 30, 36 or 42 hours.
            int tDurationHour = 6 * UnityEngine.Random.Range(4, 8);
            var tOnSaleExpiredTime = DateTime.Now.AddHours(tDurationHour);
            onSaleItemExpiredTime.Add(newAddedItem.itemIndex, tOnSaleExpiredTime);
            newAddedItem.SetOnSale(tOnSaleExpiredTime);
            StartCoroutine(IShowAddedItem());
            newSaleAddTime = DateTime.Now.AddMinutes(AddSaleItemTimeMinute);
            PlayerPrefs.SetString("newSaleAddTime", newSaleAddTime.ToBinary().ToString());
        }
        else
        {

        }
        // save
        string tSaveData = string.Join(";", onSaleItemExpiredTime.Select(x => { return string.Format("{0}:{1}", x.Key.ToString(), x.Value.ToBinary().ToString()); }).ToArray());
        PlayerPrefs.SetString("SaleItem_OnSaleData", tSaveData);
        PlayerPrefs.Save();
        if (onSaleItemExpiredTime.Count > 0)
        {
            StartCoroutine(CheckRoutine());
        }
        return newAddedItem != null;
    }

    IEnumerator CheckRoutine()
    {
        while (true)
        {
            for (int i = 0; i < SaleItemList.Count; i++)
            {
                if (SaleItemList[i].isOnSale)
                {
                    SaleItemList[i].UpdateTime();
                }
            }
            yield return new WaitForSeconds(1);
        }
    }

    IEnumerator IShowAddedItem()
    {
        // Waits until no UI animation runs and LevelList is the current page, or until
        // AdvantureMenu is current.
        while ((CPanel.uiAnimation != 0 || UIAssistant.main.GetCurrentPage() != "LevelList") && UIAssistant.main.GetCurrentPage() != "AdvantureMenu")
        {
            yield return new WaitForSeconds(0.1f);
        }
        Showwindow(newAddedItem);
    }

    public void Showwindow(SaleItemIAP selectedItem)
    {
        if (CPanel.uiAnimation > 0) return;
        for (int i = 0; i < SaleItemList.Count; i++)
        {
            // Only the selected item's object stays active, so the window shows that single offer.
            SaleItemList[i].mGo.SetActive(SaleItemList[i] == selectedItem);
        }
        UIAssistant.main.ShowPage("SaleItemWindow");
    }
}
