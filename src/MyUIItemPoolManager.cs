using System.Collections.Generic;
using AdvancedInspector;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Pools of UI items by MyUIItemType, kept under this transform (which must stay active), and the
/// scene's tables of UI goals: where mission items fly, UI anchors and hint targets.
/// </summary>
public class MyUIItemPoolManager : MonoBehaviour
{
    public static MyUIItemPoolManager main;

    [HideInInspector]
    public Transform mTrans;

    [System.Serializable]
    public class DPrefabs : UDictionary<MyUIItemType, GameObject> { }
    [System.Serializable]
    public class DMissionTargets : UDictionary<MissionType, Transform> { }
    [System.Serializable]
    public class DUITransforms : UDictionary<UITransformType, Transform> { }
    [System.Serializable]
    public class DUIHintTargets : UDictionary<UIHintTargetType, UIHintInfo> { }

    public DPrefabs prefabs = new DPrefabs();
    public DMissionTargets missionTargetTrans = new DMissionTargets();
    public DUITransforms uITransform = new DUITransforms();
    public DUIHintTargets uiHintTargets = new DUIHintTargets();

    private List<ItsPoolItem> items = new List<ItsPoolItem>();

    private void Awake()
    {
        main = this;
        mTrans = transform;
    }

    public ItsPoolItem SpawnObject(MyUIItemType type)
    {
        items.RemoveAll(x => !x);
        ItsPoolItem item = items.Find(x => x.itemType == type && !x.gameObject.activeSelf);
        if (!item)
        {
            item = Instantiate(prefabs[type]).GetComponent<ItsPoolItem>();
            item.itemType = type;
            item.transform.SetParent(mTrans);
            item.transform.localScale = Vector3.one;
            items.Add(item);
        }
        item.gameObject.SetActive(true);
        return item;
    }

    public void ReleaseObject(ItsPoolItem item)
    {
        if (!item)
            return;
        item.transform.SetParent(mTrans);
        item.gameObject.SetActive(false);
    }

    /// <summary>
    /// Takes every item back at once; their running tweens and callbacks are dropped.
    /// </summary>
    public void ReleaseAll()
    {
        for (int i = 0; i < items.Count; i++)
        {
            if (items[i] && items[i].gameObject.activeSelf)
            {
                items[i].transform.DOKill();
                ReleaseObject(items[i]);
            }
        }
    }
}
