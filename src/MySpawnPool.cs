/*
 * Runs a scene-wide object pool, with MySpawnPool.main set in Awake, for two kinds of objects. One
 * kind is reward coin tweens, made up front in Start. The other kind is generic items kept per
 * MyPoolItem key in a serializable dictionary of MyItemInfo. For both, an object is free while its
 * GameObject is inactive. Handing one out reparents it to the caller's transform. Returning it
 * reparents it under the pool transform and deactivates it. When no free object exists, a new one
 * is instantiated and kept, so pools grow with demand. Only destroyed item entries are ever
 * removed, during DespawnAll.
 */
using UnityEngine;
using AdvancedInspector;
using System.Collections.Generic;

public class MySpawnPool : MonoBehaviour
{

    /// <summary>
    /// Set by each Awake, so the last pool to wake is the one callers reach.
    /// </summary>
    public static MySpawnPool main;

    [HideInInspector]
    public Transform mTrans;
    [SerializeField]
    private int preMrewardCoin = 20;
    [SerializeField]
    private GameObject rewardCoinPref;
    private List<RewardCoinTween> lRewardCoinTweens = new List<RewardCoinTween>();

    [System.Serializable]
    public class MyItemDictionary : UDictionary<MyPoolItem, MyItemInfo> { }
    public MyItemDictionary items = new MyItemDictionary();

    private void Awake()
    {
        //singleton
        main = this;
        mTrans = transform;
    }

    private void Start()
    {
        Inital();
    }

    /// <summary>
    /// The coin list is cleared before refilling, so a repeat call drops the old coins from the
    /// list. Those old coins are not destroyed.
    /// </summary>
    private void Inital()
    {
        //清除舊的
        lRewardCoinTweens.Clear();

        //reward coin 初始化
        for (int i = 0; i < preMrewardCoin; i++)
        {
            var rt = Instantiate(rewardCoinPref).GetComponent<RewardCoinTween>();
            rt.mTrans.SetParent(mTrans);
            rt.mGo.SetActive(false);
            lRewardCoinTweens.Add(rt);
        }

        //主動初使化
        foreach (var mii in items)
        {
            mii.Value.SetInital(mTrans);
        }
    }
    public Transform GetMyItem(MyPoolItem mi,Transform parent,Vector3 localPosition)
    {
        // An unknown key gives null, so callers must check the result.
        if (!items.ContainsKey(mi))
            return null;

        return items[mi].GetItem(parent,localPosition);
    }

    public Transform GetMyItem(MyPoolItem mi, Vector3 position)
    {
        if (!items.ContainsKey(mi))
            return null;

        return items[mi].GetItem(position);
    }

    /// <summary>
    /// post 原 non active item 回 item pool
    /// </summary>
    public void RecalMyItem(MyPoolItem mi , Transform t)
    {
        // No key check is made here, so mi must be a key in items.
        items[mi].RecalItem(t);
    }


    // rewared coin

    private RewardCoinTween GetReward()
    {
        // Returns the first inactive coin in list order. If every coin is in use, a new instance
        // is created, parented to the pool and added to the list. Neither path changes the coin's
        // active state.
        RewardCoinTween rc = null;

        for (int i = 0; i < lRewardCoinTweens.Count; i++)
        {
            if (!lRewardCoinTweens[i].mGo.activeSelf)
            {
                rc = lRewardCoinTweens[i];
                break;
            }
        }

        if (rc)
            return rc;

        var newRc = Instantiate(rewardCoinPref).GetComponent<RewardCoinTween>();
        newRc.mTrans.SetParent(mTrans);
        lRewardCoinTweens.Add(newRc);
        return newRc;
    }

    public RewardCoinTween GetRewardItem(Transform parent)
    {
        var rc = GetReward();
        rc.mTrans.SetParent(parent);
        // SetParent keeps world scale by default, so local scale is reset to make the coin match
        // its new parent.
        rc.mTrans.localScale = Vector3.one;

        return rc;
    }

    public void Despawn(RewardCoinTween rc)
    {
        rc.mTrans.SetParent(mTrans);
        rc.mGo.SetActive(false);
    }

    public void DespawnAll()
    {
        foreach (var mi in items)
        {
            mi.Value.DespawnAll();
        }
    }

}

/// <summary>
/// Pool for one prefab. spawnedItem records every instance this pool has created, whether it is
/// handed out or free.
/// </summary>
[System.Serializable]
public class MyItemInfo
{
    private Transform poolTrans;
    public int preMakeNum;
    public GameObject prefab;
    private List<GameObject> spawnedItem = new List<GameObject>();

    /// <summary>
    /// Sets poolTrans, which GetItem(Vector3), RecalItem and DespawnAll use as the home parent. It
    /// must therefore run before any of them.
    /// </summary>
    public void SetInital(Transform poolTrans)
    {
        this.poolTrans = poolTrans;
        for (int i = 0; i < preMakeNum; i++)
        {
            var go = GetNewItem();
            go.transform.SetParent(poolTrans);
            go.SetActive(false);
        }
    }

    private GameObject GetNewItem()
    {
        GameObject go = MySpawnPool.Instantiate(prefab);
        spawnedItem.Add(go);
        return go;
    }

    public Transform GetItem(Transform parent, Vector3 localPosition)
    {
        Transform item = null;
        for (int i = 0; i < spawnedItem.Count; i++)
        {
            // An item is free while its own flag is off; one destroyed with its parent is passed
            // over (DespawnAll drops it).
            if (spawnedItem[i] && !spawnedItem[i].activeSelf)
            {
                spawnedItem[i].SetActive(true);
                item = spawnedItem[i].transform;
                break;
            }
        }

        if (!item)
            item = GetNewItem().transform;

        // Both reused and new items end up under the given parent at the given local position.
        item.SetParent(parent);
        item.localPosition = localPosition;

        return item;
    }

    public Transform GetItem(Vector3 position)
    {
        Transform item = null;
        for (int i = 0; i < spawnedItem.Count; i++)
        {
            if (spawnedItem[i] && !spawnedItem[i].activeSelf)
            {
                spawnedItem[i].SetActive(true);
                item = spawnedItem[i].transform;
                break;
            }
        }

        // Only a newly created item is parented to the pool. A reused one keeps its current
        // parent, normally the pool after RecalItem or DespawnAll. The position is then set in
        // world space.
        if (!item)
        {
            item = GetNewItem().transform;
            item.SetParent(poolTrans);
        }

        item.position = position;

        return item;
    }

    public void RecalItem(Transform t)
    {
        t.SetParent(poolTrans);
        t.gameObject.SetActive(false);
    }


    public void DespawnAll()
    {
        // Walks backward so that RemoveAt does not shift entries that are still to be visited.
        // Destroyed objects compare equal to null in Unity and are dropped from the list. Each
        // live item is returned to the pool.
        for (int i = spawnedItem.Count - 1; i >= 0; i--)
        {
            if (!spawnedItem[i])
                spawnedItem.RemoveAt(i);
            else
            {
                spawnedItem[i].transform.SetParent(poolTrans);
                spawnedItem[i].SetActive(false);
            }
        }
    }
}
