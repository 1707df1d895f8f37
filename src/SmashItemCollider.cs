/*
 * Passes smash hits on to the ISmashable on another transform, and reports events to a registered
 * HintAction. Only the one event type chosen at registration is reported. Every callback checks
 * that a hint action is set and that the event type matches. Trigger enter and exit take turns
 * through a shared flag.
 */
using WELROZO;
using UnityEngine;

public class SmashItemCollider : MonoBehaviour, RegisteHintAction, ISmashable
{
    [SerializeField]
    private Transform target;
    [SerializeField]
    private string hintTrigerTag = "HintTrigger";

    private GameObject mGo;

    private HintAction hAction;

    private HintActionType _proxyType;

    private bool isTriggered = false;

    private void Awake()
    {
        mGo = gameObject;
    }

    public void Hit(float delay)
    {
        // The hit goes to target's ISmashable first, and only then is the hint reported.
        target.GetComponent<WELROZO.ISmashable>().Hit(delay);
        //call
        HintActionCallMethod();
    }

    public void RegistHintAction(HintAction ha, HintActionType proxyType)
    {
        // A new registration replaces the earlier one, so only one action and one event type are
        // held at a time.
        hAction = ha;
        _proxyType = proxyType;
    }

    public void RemoveHintAction()
    {
        // _proxyType is kept, but every callback checks hAction first, so nothing more is
        // reported.
        hAction = null;
    }

    //call
    protected virtual void OnEnable()
    {
        if (hAction && (_proxyType == HintActionType.OnEnable)) hAction.HAction(mGo, HintActionType.OnEnable);
    }

    protected virtual void OnDisable()
    {
        if (hAction && (_proxyType == HintActionType.OnDisable)) hAction.HAction(mGo, HintActionType.OnDisable);
    }

    protected virtual void OnDestroy()
    {
        if (hAction && _proxyType == HintActionType.OnDestroy) hAction.HAction(mGo, HintActionType.OnDestroy);
    }

    protected virtual void OnTriggerEnter(Collider other)
    {
        if (isTriggered) return;

        // The flag is set before the tag check. If an untagged collider enters, the enter is used
        // up with nothing reported, and a tagged collider that enters next is ignored until some
        // collider exits.
        isTriggered = true;
        if (other.CompareTag(hintTrigerTag) && hAction && (_proxyType == HintActionType.TriggerEnter)) hAction.HAction(mGo, HintActionType.TriggerEnter);
    }

    protected virtual void OnTriggerExit(Collider other)
    {
        if (!isTriggered) return;

        // Any exit clears the flag, whatever its tag, and so re-arms the enter.
        isTriggered = false;
        if (other.CompareTag(hintTrigerTag) && hAction && _proxyType == HintActionType.TriggerExit) hAction.HAction(mGo, HintActionType.TriggerExit);
    }

    public virtual void HintActionCallMethod()
    {
        // Hit calls this method, so with a MethodCall registration each hit reports once.
        if (hAction && (_proxyType == HintActionType.MethodCall)) hAction.HAction(mGo, HintActionType.MethodCall);
    }
}
