using UnityEngine;

/// <summary>
/// Base of the UI items that MyUIItemPoolManager pools. An inactive item is free in its pool.
/// </summary>
public class ItsPoolItem : MonoBehaviour
{
    [HideInInspector]
    public Transform mTrans;
    [HideInInspector]
    public GameObject mGo;
    [HideInInspector]
    public MyUIItemType itemType;

    protected virtual void Awake()
    {
        mTrans = transform;
        mGo = gameObject;
    }
}
