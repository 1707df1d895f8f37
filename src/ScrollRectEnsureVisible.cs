using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scrolls its ScrollRect so that an item of its content sits in the middle of the view, as far
/// as the content allows.
/// </summary>
public class ScrollRectEnsureVisible : MonoBehaviour
{
    [SerializeField]
    private ScrollRect scrollRect;

    public void CenterOnItem(RectTransform item)
    {
        ScrollRect sr = scrollRect ? scrollRect : GetComponent<ScrollRect>();
        RectTransform content = sr.content;
        RectTransform view = sr.viewport ? sr.viewport : sr.GetComponent<RectTransform>();

        // The item's centre in the content's own space.
        Vector3 p = content.InverseTransformPoint(item.TransformPoint(item.rect.center));
        Rect c = content.rect;
        Rect v = view.rect;

        if (sr.horizontal && c.width > v.width)
            sr.horizontalNormalizedPosition = Mathf.Clamp01((p.x - c.xMin - v.width * 0.5f) / (c.width - v.width));
        if (sr.vertical && c.height > v.height)
            sr.verticalNormalizedPosition = Mathf.Clamp01((p.y - c.yMin - v.height * 0.5f) / (c.height - v.height));
    }
}
