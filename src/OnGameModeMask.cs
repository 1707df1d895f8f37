/*
 * On enable, activates targetGos when isGameModeActive matches SessionManager.main.isOnGame and
 * deactivates them otherwise; the check runs only at enable time.
 */
using UnityEngine;

public class OnGameModeMask : MonoBehaviour
{
    [SerializeField]
    bool isGameModeActive; //設遊戲模式
    [SerializeField]
    GameObject[] targetGos;
    private void OnEnable()
    {
        bool m = isGameModeActive == SessionManager.main.isOnGame;
        for (int i = 0; i < targetGos.Length; i++)
        {
            targetGos[i].SetActive(m);
        }
    }
}
