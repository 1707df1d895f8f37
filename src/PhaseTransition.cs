/*
 * Drops one scene piece into place. TweenReady shows the piece 60 units above the local position
 * saved in Awake and picks random timing, and Tween moves it back down, clearing isTweening when
 * done so the group can tell it has landed.
 */
using UnityEngine;
using DG.Tweening;
using WELROZO;

public class PhaseTransition : MonoBehaviour
{
    public Transform mTrans;
    public GameObject mGo;
    public bool isTweening;
    [HideInInspector]
    public InfinityModePhaseManager pManager;
    public Vector3 initalPos;

    private float tweenTime;
    private float tweenHeight;
    private float delayTime;

    void Awake()
    {
        // mTrans must already be assigned, by SetItem, because Awake reads it.
        initalPos = mTrans.localPosition;
    }

    public void Inital(InfinityModePhaseManager pManager)
    {
        this.pManager = pManager;
    }

    public void TweenReady()
    {
        mGo.SetActive (true);
        // Random durations of 0.5–1 s and delays of 0–0.3 s make the pieces land at staggered
        // times.
        tweenTime = Random.Range (0.5f, 1f);
        tweenHeight = 60f;
        delayTime = Random.Range (0f, 0.3f);
        mTrans.localPosition = new Vector3 (initalPos.x, initalPos.y + tweenHeight, initalPos.z);
    }

    public void Tween()
    {
        isTweening = true;
        // The target is the current y minus tweenHeight, which returns the piece to initalPos only
        // if TweenReady ran first.
        mTrans.DOLocalMoveY(mTrans.localPosition.y - tweenHeight, tweenTime).SetEase(Ease.InOutQuart).SetDelay(delayTime).OnComplete(()=>
            {
                isTweening = false;
            });
    }

    /// <summary>
    /// Caches this object's transform and GameObject; the group's SetItems calls this.
    /// </summary>
    public void SetItem()
    {
        mTrans = transform;
        mGo = gameObject;
    }
}
