/*
 * Relays one kind of event from its GameObject to the HintAction that registered it. The event can
 * be enable, disable, destroy, a button click, a trigger enter or exit by a tagged collider, or an
 * explicit ProxyMethod call. Every handler first invokes all the UnityEvents in uEvent, whatever
 * the type. It then forwards to HintAction.HAction only when a HintAction is registered and the
 * event matches _proxyType. RegistHintAction stores the HintAction and overwrites _proxyType with
 * the step's action type. RemoveHintAction clears that link, so later events fire only the local
 * UnityEvents.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using AdvancedInspector;

/// <summary>
/// 액션을 몇몇 약속된 것들 실제 이벤트 제공
/// 타겟 이벤트 대한 중계
/// </summary>
public class HintActionProxy : MonoBehaviour, RegisteHintAction
{
    [SerializeField]
    private HintActionType _proxyType;
    [SerializeField]
    private UnityEvent[] uEvent;

    [SerializeField]
    private Button btn;
    private HintAction hAction;
    private GameObject mGo;

    [Inspect("IsTrigger")]
    [SerializeField]
    private string targetTag = "Player";

    public bool IsTrigger
    {
        get
        {
            return _proxyType == HintActionType.TriggerEnter || _proxyType == HintActionType.TriggerExit;
        }
    }

    public bool IsBtn
    {
        get
        {
            return _proxyType == HintActionType.BtnOnClick;
        }
    }
    private void Awake()
    {

        // The click listener is added here only when the serialized type is already a button
        // click; RegistHintAction covers registrations that switch the type to one later.
        if (IsBtn)
        {
            btn.onClick.AddListener(BtnClicked);
        }

        mGo = gameObject;
    }
    private void OnEnable()
    {
        CallEvent();

        if (hAction && _proxyType == HintActionType.OnEnable)
        {
            hAction.HAction(mGo, HintActionType.OnEnable);
        }
    }
    private void OnDisable()
    {
        CallEvent();
        if (hAction && _proxyType == HintActionType.OnDisable)
        {
            hAction.HAction(mGo, HintActionType.OnDisable);
        }
    }
    private void OnDestroy()
    {
        CallEvent();
        if (hAction && _proxyType == HintActionType.OnDestroy)
        {
            hAction.HAction(mGo, HintActionType.OnDestroy);
        }
    }

    private void BtnClicked()
    {
        CallEvent();
        if (hAction && _proxyType == HintActionType.BtnOnClick)
        {
            hAction.HAction(mGo, HintActionType.BtnOnClick);
        }
    }
    private void CallEvent()
    {
        for (int i = 0; i < uEvent.Length; i++)
        {
            uEvent[i].Invoke();
        }
    }
    private void OnTriggerEnter(Collider other)
    {
        CallEvent();
        // The UnityEvents fire for any collider, but only a collider carrying targetTag reaches
        // the HintAction.
        if (other.CompareTag(targetTag))
        {
            if (hAction && _proxyType == HintActionType.TriggerEnter)
            {
                hAction.HAction(mGo, HintActionType.TriggerEnter);
            }
        }
    }
    private void OnTriggerExit(Collider other)
    {
        CallEvent();

        if (other.CompareTag(targetTag))
        {
            if (hAction && _proxyType == HintActionType.TriggerExit)
            {
                hAction.HAction(mGo, HintActionType.TriggerExit);
            }
        }
    }

    public void ProxyMethod()
    {
        CallEvent();
        if (hAction && _proxyType == HintActionType.MethodCall)
        {
            hAction.HAction(mGo, HintActionType.MethodCall);
        }
    }

    public void RegistHintAction(HintAction ha,HintActionType proxyType)
    {
        hAction = ha;
        _proxyType = proxyType;
        if(proxyType == HintActionType.BtnOnClick)
        {
            // Removing before adding leaves a single BtnClicked listener, even when Awake already
            // added one or registration repeats, so one click is not reported twice.
            btn.onClick.RemoveListener(BtnClicked);
            btn.onClick.AddListener(BtnClicked);
        }
    }


    public void RemoveHintAction()
    {
        hAction = null;
    }
}
