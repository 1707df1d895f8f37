// Stand-in for the minimap package's bl_MiniMap (the minimap of the field): keeps the list of its
// item icons; Inital() runs for a couple of frames and asks level objects to register.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class bl_MiniMap : MonoBehaviour
{
    public event Action OnRegistItem;
    public readonly List<bl_MiniMapItem> Items = new List<bl_MiniMapItem>();
    public bool isInital { get; private set; }

    public void Reset()
    {
        ClearItems();
    }

    public void Inital()
    {
        isInital = true;
        StartCoroutine(IInital());
    }

    IEnumerator IInital()
    {
        yield return null;
        if (OnRegistItem != null)
            OnRegistItem();
        yield return null;
        isInital = false;
    }

    public bl_MiniMapItem CreateNewItem(bl_MMItemInfo info)
    {
        GameObject go = new GameObject("MiniMapItem");
        go.transform.SetParent(transform, false);
        bl_MiniMapItem item = go.AddComponent<bl_MiniMapItem>();
        item.SetInfo(this, info);
        return item;
    }

    public void QuitField()
    {
        ClearItems();
    }

    void ClearItems()
    {
        for (int i = Items.Count - 1; i >= 0; i--)
        {
            if (Items[i])
                Items[i].DestroyIt();
        }
        Items.Clear();
    }
}
