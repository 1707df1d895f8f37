/*
 * Runs a sequence of hint steps held in lTargets, showing one step at a time and moving on when
 * that step's object reports the expected action. Awake reads a completion flag from PlayerPrefs
 * under saveKey. If the sequence is not finished, Awake registers this component with every target
 * so their proxies call back into HAction. The sequence starts through StartTrigger, either from
 * outside or, when isOnStart is set, after the game session starts plus autostartDelay. Only the
 * head of the list is live: a matched or invalid head is removed, JustDisplay steps advance on a
 * timer, and an emptied list marks completion, which is saved when isOnce is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AdvancedInspector;

public class HintAction : MonoBehaviour
{
    [SerializeField]
    private bool isOnStart;
    //코스 커서
    private int coursorIndex = 0;

    [Inspect("IsOnStart")]
    [SerializeField]
    private float autostartDelay;

    [Inspect("IsOnce")]
    [SerializeField]
    private string saveKey = string.Empty;
    [SerializeField]
    private bool isOnce;
    private bool isComplete = false;
    //해야할 힌트 목록
    public List<HintTarget> lTargets = new List<HintTarget>();
    private RegisteHintAction starterAction;
    private GameObject mGo;

    private bool isStarted = false;
    private bool isWait = false;

    public bool IsOnStart
    {
        get
        {
            return isOnStart;
        }
    }

    public bool IsOnce
    {
        get
        {
            return isOnce;
        }
    }

    private void Awake()
    {
        mGo = gameObject;
        // With no stored value the default 0 leaves the sequence incomplete; only a stored 1 skips
        // registration and the auto-start.
        isComplete = PlayerPrefs.GetInt(saveKey, 0) == 1;
        if (!isComplete)
        {
            for (int i = 0; i < lTargets.Count; i++)
            {
                lTargets[i].RegistHintAction(this);
            }
        }
    }
    private void Start()
    {
        if (!isComplete)
        {
            if (isOnStart)
            {
                StartCoroutine(ICheckStartTime());
            }
        }

    }
    IEnumerator ICheckStartTime()
    {
        // Polls once per frame until the session reports the game as started, so autostartDelay is
        // counted from game start rather than from scene load.
        while (!SessionManager.main.startGame)
        {
            yield return 0;
        }
        yield return new WaitForSeconds(autostartDelay);
        StartTrigger();
    }

    private void OnDestroy()
    {
        for (int i = 0; i < lTargets.Count; i++)
        {
            lTargets[i].RemoveHintAction();
        }
    }

    private void StartHint()
    {
        isStarted = true;
        CheckValidateTarget();
        if (lTargets.Count <= 0)
        {
            return;
        }

        lTargets[0].StartHint();
        if (lTargets[0].htype == HintType.JustDisplay)
        {
            StartCoroutine(CheckDisplayTime(lTargets[0].waitDisplayTime));
        }
    }

    /// <summary>
    /// 리스트 0번이 유효한지 검색 유효하지 않으면 제거
    /// </summary>
    private void CheckValidateTarget()
    {
        for (int i = 0; i < lTargets.Count; i++)
        {
            // Always examines index 0. Leading targets whose object is destroyed or inactive are
            // unregistered and dropped until a live one is found, so afterwards lTargets[0] is
            // valid or the list is empty.
            if (!lTargets[0].mGo || !lTargets[0].mGo.activeInHierarchy)
            {
                lTargets[0].RemoveHintAction();
                lTargets.RemoveAt(0);
                i--;
                continue;
            }
            else
            {
                break;
            }
        }
    }

    public void StartTrigger()
    {
        if (isComplete || isStarted)
        {
            return;
        }
        StartHint();
    }
    /// <summary>
    /// 액션이 호출되면 현재 반응 오브젝트가 맞으면 넘어감
    /// </summary>
    public void HAction(GameObject sender, HintActionType ht)
    {
        if (!mGo.activeInHierarchy)
            return;

        if (isComplete)
        {
            return;
        }
        if (isWait)
        {
            return;
        }

        if (lTargets.Count <= 0)
        {
            return;
        }

        // Only the head target's own object, sending its configured action type, can advance the
        // sequence; actions meant for later steps are ignored.
        if (lTargets[0].mGo != sender || lTargets[0]._Action != ht)
        {
            return;
        }
        // An action that arrives before the auto-start counts as the start.
        isStarted = true;
        lTargets[0].RemoveHintAction();
        lTargets.RemoveAt(0);
        CheckValidateTarget();

        if (lTargets.Count > 0)
        {
            lTargets[0].StartHint();
            if (lTargets[0].htype == HintType.JustDisplay)
            {
                StartCoroutine(CheckDisplayTime(lTargets[0].waitDisplayTime));
            }
        }
        else
        {
            isComplete = true;
            if (isOnce)
            {
                PlayerPrefs.SetInt(saveKey, 1);
            }
        }
    }
    IEnumerator CheckDisplayTime(float time)
    {
        // While the display timer runs, HAction drops every incoming action, so a JustDisplay step
        // advances only through the call below.
        isWait = true;
        yield return new WaitForSeconds(time);
        isWait = false;
        // Passes the head's own object and action, so the match in HAction succeeds and the next
        // step starts.
        HAction(lTargets[0].mGo, lTargets[0]._Action);
    }
}
