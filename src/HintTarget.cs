using UnityEngine;
using AdvancedInspector;
[System.Serializable]
public class HintTarget
{
    public HintType htype;
    //툴팁이있는지 3d인지
    [SerializeField]
    private bool _isUIHintTarget;
    [Inspect("IsUIHintTarget", false)]
    [SerializeField]
    private MonoBehaviour hintActionTarget;
    [Inspect("IsUIHintTarget")]
    [SerializeField]
    private UIHintTargetType uiHintTarget;

    [HideInInspector]
    //힌트 액션 인터페이스, hintActionTarget, uiHintTarget -> 선택한 것으로 찾음
    public GameObject mGo;
    private RegisteHintAction ra;

    [Inspect("IsWaitAction")]
    //액션 타입, 크게 중요하지 않으면 onEnable 설정
    public HintActionType _Action;

    [Inspect("IsUIHintTarget")]
    [SerializeField]
    private MyUIItemType hintMarker; //uiHintTarget에 의한 넣을려는 모습

    [Inspect("IsUIHintTarget")]
    [SerializeField]
    private string spriteIcon; //표시하려는 아이콘

    [Inspect("IsUIHintTarget")]
    [SerializeField]
    //힌트 텍스트에 표시할 객체
    private string lblmessageKey;

    
    [Inspect("IsUIHintTarget",false)]
    [SerializeField]
    private MyPoolItem hint3dMarker;
    [Inspect("IsUIHintTarget",false)]
    [SerializeField]
    //힌트 마커를 붙일려는 대상
    private Transform hintMarkTarget;

    [SerializeField]
    private Vector3 offsetMarker;
    //힌트 마커
    private ItsPoolItem ip;
    private MyHudTextBase htext;

    [Inspect("IsJustDisplay")]
    public float waitDisplayTime;
    
    public bool IsWaitAction
    {
        get
        {
            return htype == HintType.WaitAction;
        }
    }

    public bool IsJustDisplay
    {
        get
        {
            return htype == HintType.JustDisplay;
        }
    }



    public bool IsUIHintTarget
    {
        get
        {

            return _isUIHintTarget;
        }
    }

    /// <summary>
    /// The object must implement RegisteHintAction, or else ra and mGo stay unset and the step is
    /// later dropped as invalid.
    /// </summary>
    public void RegistHintAction(HintAction ht)
    {
        if (IsUIHintTarget)
        {
            // For UI targets the button and the marker anchor both come from the pool manager's
            // table, replacing any serialized marker target.
            UIHintInfo uinfo = MyUIItemPoolManager.main.uiHintTargets[uiHintTarget];
            if (uinfo.actionBtn is RegisteHintAction)
            {
                ra = (RegisteHintAction)uinfo.actionBtn;
                ra.RegistHintAction(ht, _Action);
                mGo = uinfo.actionBtn.gameObject;
                hintMarkTarget = uinfo.markTarget;
            }
            else
            {
                //액션 버튼에 등록시킬 수 없는 오류 발생
            }
        }
        else
        {
            if (hintActionTarget is RegisteHintAction)
            {
                ra = (RegisteHintAction)hintActionTarget;
                ra.RegistHintAction(ht, _Action);
                mGo = hintActionTarget.gameObject;
            }
            else
            {
                //액션 버튼에 등록시킬 수 없는 오류 발생

            }
        }
    }
    /// <summary>
    /// Also hides the follow marker, so completing or skipping a step clears its on-screen
    /// indicator.
    /// </summary>
    public void RemoveHintAction()
    {
        if(ra !=null)
        {
            ra.RemoveHintAction();
        }
        if(mfc)
        {
            mfc.ForceHide();
        }
        mfc = null;
        htext = null;
        
    }

    MyFollowTargetConstrain mfc;

    /// <summary>
    /// 2가지 합시 1-UI 처리
    /// 2-3d처리
    /// </summary>
    public void StartHint()
    {
        if (IsUIHintTarget)
        {
            // The UI marker is spawned once per start; RemoveHintAction hides it and lets it go.
            if (htext == null)
            {
                ip = MyUIItemPoolManager.main.SpawnObject(hintMarker);
                if(ip is MyHudTextBase)
                {

                    htext = (MyHudTextBase)ip;
                    mfc = ip as MyFollowTargetConstrain;
                }
            }
            htext.SetInfo(hintMarkTarget, offsetMarker, MyGameAssistant.main.GetItemSprite(spriteIcon), string.IsNullOrEmpty(lblmessageKey) ? null : LocalizationAssistant.main[lblmessageKey], -1);
        }
        else
        {
            // The 3D marker is spawned at the target's position and then told to follow it with
            // the offset.
            mfc = MySpawnPool.main.GetMyItem(hint3dMarker, hintMarkTarget.position).GetComponent<MyFollowTargetConstrain>();
            if (mfc)
            {
                mfc.SetTarget(hintMarkTarget, offsetMarker, false, false, hint3dMarker);
            }
            //마그넷 이펙트처럼 그리고 타겟 직접 지정 
        }
        
    }



}
