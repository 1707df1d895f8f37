/*
 * Shows an optional icon and text label that follow a target, with the following and timed
 * visibility handled by the base class. On hide, the element either plays the base hide animation
 * or, if SetInfo was given a mission type or UI transform type, flies to that pooled UI transform,
 * runs the stored callback and returns itself to the pool. SetInfo sets these values, so it must
 * run before the hide starts.
 */
using System;
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MyHudTextBase : MyFollowTargetConstrain
{
    [SerializeField]
    private Image targetImage;

    [SerializeField]
    private Text countLbl;

    private MissionType mt = MissionType.None;
    private UITransformType ut = UITransformType.None;

    private static Action ok;
    private Action tweenFinishAction = () => { };

    // Use this for initialization
    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override IEnumerator IHideAni()
    {
        
        // With neither type set, the element plays the base class's hide animation instead of
        // flying anywhere.
        if(mt == MissionType.None && ut == UITransformType.None)
        {
            yield return base.IHideAni();
        }
        else
        {
            // Following is switched off and one frame passes before the tween reads the
            // destination position.
            SetFollowActive(false);
            yield return 0;

            Transform target = null;
            // When both types are set, the mission target wins and the UI transform type is
            // ignored.
            if (mt != MissionType.None)
                target = MyUIItemPoolManager.main.missionTargetTrans[mt];
            else
            if (ut != UITransformType.None)
                target = MyUIItemPoolManager.main.uITransform[ut];

            // The move takes 0.7 seconds with InQuint easing, so it starts slowly and speeds up
            // toward the target.
            mTrans.DOMove(target.position, 0.7f)
                .SetEase(Ease.InQuint)
                .OnComplete(() =>
                     {
                         // SetInfo may store a null callback in place of the default empty action,
                         // so it is checked before the call.
                         if (tweenFinishAction != null)
                             tweenFinishAction();
                         MyUIItemPoolManager.main.ReleaseObject(this);
                     }
                    );
        }
    }

    public void SetInfo(
        Transform followTarget,
        Vector3 uiLocalOffset,
        Sprite itemSprite,
        string labelMsg,
        float visibleTime = -1f,
        MissionType mt = MissionType.None,
        UITransformType ut = UITransformType.None,
        System.Action onFinishAction = null
        )
    {
        SetTarget(followTarget);
        SetVisibleTime(uiLocalOffset, visibleTime);

        //icon
        if (itemSprite)
        {
            targetImage.sprite = itemSprite;
            targetImage.gameObject.SetActive(true);
        }
        else
        {
            targetImage.gameObject.SetActive(false);
        }


        //message
        if (string.IsNullOrEmpty(labelMsg))
            countLbl.gameObject.SetActive(false);
        else
        {
            countLbl.gameObject.SetActive(true);
            countLbl.text = labelMsg;
        }

        // Every call overwrites all three values, so a reused pooled element keeps no type or
        // callback from its last use.
        this.mt = mt;
        this.ut = ut;
        tweenFinishAction = onFinishAction;
    }

    /// <summary>
    /// Only the text changes here. A label hidden by SetInfo for an empty message stays hidden.
    /// </summary>
    public void SetMsg(string msg)
    {
        countLbl.text = msg;
    }
}
