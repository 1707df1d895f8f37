/*
 * Shows or hides two groups of scene objects each time the component is enabled, based on the
 * current level's limitation type: neither group for None, only the move group for Move, only the
 * time group for Time.
 */
using UnityEngine;

public class LevelLimitationActive : MonoBehaviour
{
    #region FIELDS
    #region SRELIALIZED
    /// <summary>
    /// Objects shown only on time-limited levels.
    /// </summary>
    [SerializeField]
    private GameObject[] timeLimitationActive;
    /// <summary>
    /// Objects shown only on move-limited levels.
    /// </summary>
    [SerializeField]
    private GameObject[] moveLimitationActive;
    #endregion

    #region HIDDEN
    #endregion

    #region PROPERTIES
    #endregion
    #endregion

    #region METHODS
    #region MONO
    #endregion

    #region UNITY
    /// <summary>
    /// Runs on every enable, so the groups follow whichever level is current at that moment.
    /// </summary>
    private void OnEnable()
    {
        switch (LevelManager.CurLevelInfo.limitationtype)
        {
            case LimitationType.None:
                for (int i = 0; i < timeLimitationActive.Length; i++)
                {
                    timeLimitationActive[i].SetActive(false);
                }
                for (int i = 0; i < moveLimitationActive.Length; i++)
                {
                    moveLimitationActive[i].SetActive(false);
                }
                break;
            case LimitationType.Move:
                for (int i = 0; i < timeLimitationActive.Length; i++)
                {
                    timeLimitationActive[i].SetActive(false);
                }
                for (int i = 0; i < moveLimitationActive.Length; i++)
                {
                    moveLimitationActive[i].SetActive(true);
                }
                break;
            case LimitationType.Time:
                for (int i = 0; i < timeLimitationActive.Length; i++)
                {
                    timeLimitationActive[i].SetActive(true);
                }
                for (int i = 0; i < moveLimitationActive.Length; i++)
                {
                    moveLimitationActive[i].SetActive(false);
                }
                break;
            // Any other limitation value leaves both groups as they were.
            default:
                break;
        }

    }
    #endregion

    #region CUSTOM
    #endregion
    #endregion
}
