using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A reward icon from MySpawnPool that flies to a target, runs the callback and goes back to the
/// pool.
/// </summary>
public class RewardCoinTween : MonoBehaviour
{
    [HideInInspector]
    public Transform mTrans;
    [HideInInspector]
    public GameObject mGo;
    [HideInInspector]
    public int rewardCount;
    [SerializeField]
    private Image icon;

    private void Awake()
    {
        mTrans = transform;
        mGo = gameObject;
    }

    /// <summary>
    /// Starts at a local position under the current parent.
    /// </summary>
    public void StartTween(int rewardCount, Sprite sprite, Vector3 localStartPos, Vector3 targetPos, float delay, float moveTime, Ease ease, Action onFinish)
    {
        SetItem(rewardCount, sprite);
        mTrans.localPosition = localStartPos;
        Fly(targetPos, delay, moveTime, ease, onFinish);
    }

    /// <summary>
    /// Starts at a world position.
    /// </summary>
    public void StartTween2(int rewardCount, Sprite sprite, Vector3 startPos, Vector3 targetPos, float delay, float moveTime, Ease ease, Action onFinish)
    {
        SetItem(rewardCount, sprite);
        mTrans.position = startPos;
        Fly(targetPos, delay, moveTime, ease, onFinish);
    }

    private void SetItem(int rewardCount, Sprite sprite)
    {
        this.rewardCount = rewardCount;
        if (icon && sprite)
            icon.sprite = sprite;
        mGo.SetActive(true);
        mTrans.DOKill();
    }

    private void Fly(Vector3 targetPos, float delay, float moveTime, Ease ease, Action onFinish)
    {
        mTrans.DOMove(targetPos, Mathf.Max(0f, moveTime))
            .SetDelay(Mathf.Max(0f, delay))
            .SetEase(ease)
            .OnComplete(() =>
            {
                if (onFinish != null)
                    onFinish();
                MySpawnPool.main.Despawn(this);
            });
    }
}
