/*
 * Shows either the session's moves or its time left, kept current by SessionManager.main's change
 * events, which are added in Start and removed in OnDestroy. A static list of live displays and
 * one shared warning flag let the two static methods recolor every display at once, and Refresh
 * applies the flag again, so a display enabled later still matches it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The moves or time left of the session (SessionManager's counts), on a background that turns to
/// the warning color while the limit runs low.
/// </summary>
public class LimitationDisplay : MonoBehaviour
{
    private static List<LimitationDisplay> displays = new List<LimitationDisplay>();
    private static bool isWarning = false;

    [SerializeField]
    private LimitationType limitationType = LimitationType.Move;
    [SerializeField]
    private Text countLbl;
    [SerializeField]
    private Image bgImage;
    [SerializeField]
    private Color warningColor = Color.red;

    private Color normalColor;
    private bool isStarted = false;

    private void Awake()
    {
        if (bgImage)
            normalColor = bgImage.color;
        // Each display adds itself here and removes itself in OnDestroy, so the static warning
        // calls reach every live one.
        displays.Add(this);
    }

    private void Start()
    {
        SessionManager.main.OnChangeMoveCount += OnChangeMoveCount;
        SessionManager.main.OnChangeTimeLeft += OnChangeTimeLeft;
        // OnDestroy removes the handlers only if they were added, and OnEnable refreshes only
        // after this first Start.
        isStarted = true;
        Refresh();
    }

    private void OnEnable()
    {
        if (isStarted)
            Refresh();
    }

    private void OnDestroy()
    {
        displays.Remove(this);
        if (isStarted && SessionManager.main)
        {
            SessionManager.main.OnChangeMoveCount -= OnChangeMoveCount;
            SessionManager.main.OnChangeTimeLeft -= OnChangeTimeLeft;
        }
    }

    private void Refresh()
    {
        // Both handlers run, and each ignores the value that does not match limitationType.
        OnChangeMoveCount(SessionManager.main.movesCount);
        OnChangeTimeLeft(SessionManager.main.timeLeft);
        SetBGColor();
    }

    private void OnChangeMoveCount(float count)
    {
        if (limitationType == LimitationType.Move)
            countLbl.text = ((int)count).ToString();
    }

    private void OnChangeTimeLeft(float time)
    {
        if (limitationType != LimitationType.Time)
            return;
        // Negative time shows as 0:00; for example, 125.7 s truncates to 125 and shows as "2:05".
        int s = Mathf.Max(0, (int)time);
        countLbl.text = string.Format("{0}:{1:00}", s / 60, s % 60);
    }

    private void SetBGColor()
    {
        if (bgImage)
            bgImage.color = isWarning ? warningColor : normalColor;
    }

    public static void StartWarningLimitation()
    {
        isWarning = true;
        // Destroyed displays still in the list are skipped.
        displays.ForEach(x => { if (x) x.SetBGColor(); });
    }

    public static void ResetLimitationBGColor()
    {
        isWarning = false;
        displays.ForEach(x => { if (x) x.SetBGColor(); });
    }
}
