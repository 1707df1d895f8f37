/*
 * Registers itself as the static main on Awake and saves its starting local position. IStartTween,
 * run as a coroutine, moves the panel to the world origin while doubling its scale, then pops each
 * active child in from 0.8 scale one after another. It then returns the panel to its saved
 * position and scale and calls OnFinish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class TargetPanelTweener : MonoBehaviour
{
    public static TargetPanelTweener main;
    Transform mTrans;
    Vector3 initalPos;
    private void Awake()
    {
        main = this;
        mTrans = transform;
        initalPos = mTrans.localPosition;
    }
    public void StartTween()
    {
    }

    public IEnumerator IStartTween(bool activeTitle, System.Action OnFinish) // 標靶
    {
        bool isWait = true;
        // isWait is cleared by the move's OnComplete; the scale tween has the same 0.7 s length,
        // so both end together.
        mTrans.DOMove(Vector3.zero, 0.7f).SetEase(Ease.InOutQuart).OnComplete(delegate ()
        {
            isWait = false;
        });
        mTrans.DOScale(2, 0.7f);
        while (isWait)
            yield return 0;
        foreach (Transform t in mTrans)
        {
            if (t.gameObject.activeSelf)
            {
                t.localScale = Vector3.one * 0.8f;
                t.DOScale(1, 1).SetEase(Ease.InOutQuart);
                // Children start 0.3 s apart while each 1 s tween runs, so their pops overlap.
                yield return new WaitForSeconds(0.3f);
            }
        }
        yield return new WaitForSeconds(0.5f);
        isWait = true;
        mTrans.DOScale(1, 0.7f);
        mTrans.DOLocalMove(initalPos, 0.7f).SetEase(Ease.InOutQuart).OnComplete(delegate ()
        {
            isWait = false;
        });
        while (isWait)
            yield return 0;
        // OnFinish is called without a null check, so callers must pass a delegate.
        OnFinish();
    }
}
