using DG.Tweening;
using WELROZO;
using UnityEngine;

/// <summary>
/// Snaps local Y to the layer's height, keeping X and Z.
/// </summary>
public class SetHeightItem : MonoBehaviour
{
    public enum Layer
    {
        _0,
        _1,
        _2,
        _3,
        _4,
        _5,
        _6,
        _7,
        _8,
        _9,
        _10
    }
    private static readonly float HeightPerLayer = 1.5f;
    public Layer layer = Layer._0;

    /// <summary>
    /// This function is called when the inspector has been changed.
    /// </summary>
    public void InspectorUpdate()
    {
        // Each layer adds 1.5: Layer._4 gives Y 6.
        transform.localPosition = new Vector3(transform.localPosition.x, HeightPerLayer * (int)layer, transform.localPosition.z);
    }
}
