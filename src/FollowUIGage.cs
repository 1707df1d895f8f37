using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// HP gauge over an object: follows it until ForceHide and shows value out of max.
/// </summary>
public class FollowUIGage : MyFollowTargetConstrain
{
    [SerializeField]
    private Slider gage;
    private float maxValue = 1f;

    public void SetInital(Transform target, Vector3 offset, float value, float max)
    {
        SetTarget(target);
        SetVisibleTime(offset, -1f);
        maxValue = max;
        SetValue(value);
    }

    public void SetValue(float value)
    {
        gage.value = maxValue > 0f ? Mathf.Clamp01(value / maxValue) : 0f;
    }
}
