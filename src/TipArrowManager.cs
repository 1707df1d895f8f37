/*
 * Shows TipArrow once: the first time the object is enabled while the user's level is above
 * minLevel, and records this in PlayerPrefs under saveKey. After that the arrow is destroyed on
 * the next disable, or on Awake in later sessions.
 */
using UnityEngine;

/// <summary>
/// 自動根據條件決定是否顯示TipArrow物件
/// </summary>
public class TipArrowManager : MonoBehaviour
{
    [SerializeField]
    GameObject TipArrow;
    [SerializeField]
    string saveKey;
    [SerializeField]
    int minLevel;
    bool isShown;

    private void Awake()
    {
        isShown = (PlayerPrefs.GetInt(saveKey, 0) == 1);
        if (isShown)
        {
            Destroy(TipArrow);
            TipArrow = null;
        }
    }
    void OnEnable()
    {
        // The level check is strict, e.g. with minLevel 3 a level-4 user sees the arrow but a
        // level-3 user does not.
        if (!isShown && ProfileAssistant.main.currentUser.level > minLevel)
        {
            // The arrow is marked as shown as soon as it appears, not when it is dismissed.
            PlayerPrefs.SetInt(saveKey, 1);
            isShown = true;
            if (TipArrow)
                TipArrow.SetActive(true);
        }
        else if (TipArrow)
            TipArrow.SetActive(false);
    }
    private void OnDisable()
    {
        if (isShown)
        {
            if (TipArrow)
            { 
                Destroy(TipArrow);
            TipArrow = null;
            }
        }
        if (TipArrow)
            TipArrow.SetActive(false);
    }

    public void HideTipArrow()
    {
        if (TipArrow)
            TipArrow.SetActive(false);
    }
}
