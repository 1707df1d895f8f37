using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Follows a target with an offset. The UI form (a MyUIItemPoolManager item) places itself over
/// the target on screen; the 3D form (a MySpawnPool item) follows in world space. After the visible
/// time, or on ForceHide, it runs IHideAni, which ends by going back to its pool. A visible time
/// of -1 keeps it until ForceHide.
/// </summary>
public class MyFollowTargetConstrain : ItsPoolItem
{
    protected Transform target;
    protected Vector3 offset;
    private bool followActive = true;
    private bool isUI = true;
    private bool followRotation = false;
    private bool localOffset = false;
    private bool fromSpawnPool = false;
    private MyPoolItem spawnPoolItem;
    private bool hiding = false;
    private int timerId = 0;
    private Vector3 baseScale = Vector3.one;

    protected override void Awake()
    {
        base.Awake();
        baseScale = mTrans.localScale;
    }

    protected virtual void Start()
    {
    }

    protected void OnDisable()
    {
        hiding = false;
        timerId++;
    }

    protected void LateUpdate()
    {
        if (followActive)
            UpdatePosition();
    }

    /// <summary>
    /// UI form: the item goes back to MyUIItemPoolManager when hidden.
    /// </summary>
    public void SetTarget(Transform target)
    {
        // Setting a target shows the item again, even one that was hidden earlier.
        if (!mGo.activeSelf)
            mGo.SetActive(true);
        mTrans.DOKill();
        mTrans.localScale = baseScale;
        this.target = target;
        isUI = true;
        fromSpawnPool = false;
        followRotation = false;
        localOffset = false;
        followActive = true;
        hiding = false;
        UpdatePosition();
    }

    /// <summary>
    /// 3D form: follows in world space, stays until ForceHide and then goes back to MySpawnPool
    /// as poolItem.
    /// </summary>
    public void SetTarget(Transform target, Vector3 offset, bool followRotation, bool localOffset, MyPoolItem poolItem)
    {
        SetTarget(target);
        isUI = false;
        fromSpawnPool = true;
        spawnPoolItem = poolItem;
        this.followRotation = followRotation;
        this.localOffset = localOffset;
        SetVisibleTime(offset, -1f);
    }

    public void SetVisibleTime(Vector3 offset, float visibleTime)
    {
        this.offset = offset;
        timerId++;
        UpdatePosition();
        if (visibleTime >= 0f && mGo.activeInHierarchy)
            StartCoroutine(IVisibleTime(visibleTime, timerId));
    }

    public void SetFollowActive(bool active)
    {
        followActive = active;
    }

    public void ForceHide()
    {
        Hide();
    }

    private IEnumerator IVisibleTime(float visibleTime, int id)
    {
        yield return new WaitForSeconds(visibleTime);
        if (id == timerId)
            Hide();
    }

    private void Hide()
    {
        // Ignored for an item already hiding or already back in its pool.
        if (hiding || !mGo.activeSelf)
            return;
        hiding = true;
        timerId++;
        if (mGo.activeInHierarchy)
            StartCoroutine(IHideAni());
        else
            Release();
    }

    /// <summary>
    /// Shrinks away, then goes back to the pool. Overrides that skip this must release the item
    /// themselves.
    /// </summary>
    protected virtual IEnumerator IHideAni()
    {
        bool isWait = true;
        mTrans.DOScale(0f, 0.2f).OnComplete(() => isWait = false);
        while (isWait)
            yield return 0;
        Release();
    }

    protected void Release()
    {
        if (fromSpawnPool)
            MySpawnPool.main.RecalMyItem(spawnPoolItem, mTrans);
        else
            MyUIItemPoolManager.main.ReleaseObject(this);
    }

    private void UpdatePosition()
    {
        if (!target)
            return;

        if (!isUI)
        {
            mTrans.position = target.position + (localOffset ? target.rotation * offset : offset);
            if (followRotation)
                mTrans.rotation = target.rotation;
            return;
        }

        // A UI target is followed directly; a world target through the camera's screen position.
        Vector3 p = target.position;
        if (!(target is RectTransform))
        {
            Camera cam = Camera.main;
            if (cam)
                p = cam.WorldToScreenPoint(p);
        }
        mTrans.position = p + offset;
    }
}
