/*
 * Shows the middle banner ad while this object is enabled and hides it when disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using AdvancedInspector;

public class ShowAdsOnEnable : MonoBehaviour
{
    private void OnEnable()
    {
        AdAssistant.main.ShowMiddleBanner();
    }

    private void OnDisable()
    {
        AdAssistant.main.HideMiddleBanner();
    }
}
