/*
 * On enable, hides targetGos when any panel in UIAssistant.main.panels is active in the hierarchy
 * and has its name listed in panelName, and shows them otherwise.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SetDeActiveOnPage : MonoBehaviour
{
    [SerializeField]
    List<string> panelName;
    [SerializeField]
    GameObject[] targetGos;
    private void OnEnable()
    {
        // With an empty name list or no targets, the objects are left as they are.
        if (panelName != null && panelName.Count > 0 && targetGos!=null&&targetGos.Length>0)
        {
            // Panel names must match the GameObject name exactly.
            if (UIAssistant.main.panels.Any(x => x.gameObject.activeInHierarchy && panelName.Contains(x.gameObject.name)))
            {
                for (int i = 0; i < targetGos.Length; i++)
                {
                    targetGos[i].SetActive(false);
                }
            }
            else
            {
                for (int i = 0; i < targetGos.Length; i++)
                {
                    targetGos[i].SetActive(true);
                }
            }
        }
    }
}
