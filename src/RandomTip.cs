/*
 * Each time the object is enabled, shows the localized text for one tip key picked at random from
 * tipKeys.
 */
using UnityEngine;
using UnityEngine.UI;



public class RandomTip : MonoBehaviour
{
    [SerializeField]
    private Text lbl;
    [SerializeField]
    private string[] tipKeys;
    private void OnEnable()
    {
        lbl.text = LocalizationAssistant.main[tipKeys[Random.Range(0, tipKeys.Length)]];
    }
}
