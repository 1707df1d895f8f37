using DG.Tweening;
using UnityEngine;

/// <summary>
/// One UI panel, shown and hidden with a short scale animation. uiAnimation counts the panels
/// whose animation is running.
/// </summary>
public class CPanel : MonoBehaviour
{
    public static int uiAnimation = 0;

    // A frozen panel keeps its state through page changes.
    public bool freez = false;
    [SerializeField]
    private float animTime = 0.2f;
    [SerializeField]
    private float hiddenScale = 0.8f;

    private bool inAnimation = false;
    private bool hiding = false;

    public bool IsVisible
    {
        get { return gameObject.activeSelf && !hiding; }
    }

    public void SetVisible(bool visible, bool immediate = false)
    {
        if (visible == IsVisible && !(immediate && inAnimation))
            return;

        Transform t = transform;
        t.DOKill();

        if (immediate)
        {
            EndAnimation();
            hiding = false;
            t.localScale = Vector3.one;
            gameObject.SetActive(visible);
            return;
        }

        if (!inAnimation)
        {
            inAnimation = true;
            uiAnimation++;
        }

        hiding = !visible;
        if (visible)
        {
            if (!gameObject.activeSelf)
            {
                t.localScale = Vector3.one * hiddenScale;
                gameObject.SetActive(true);
            }
            t.DOScale(1f, animTime).OnComplete(EndAnimation);
        }
        else
        {
            t.DOScale(hiddenScale, animTime).OnComplete(() =>
            {
                // Counted as ended first, so a failing OnDisable below cannot leave it running.
                EndAnimation();
                hiding = false;
                t.localScale = Vector3.one;
                gameObject.SetActive(false);
            });
        }
    }

    private void EndAnimation()
    {
        if (!inAnimation)
            return;
        inAnimation = false;
        uiAnimation--;
    }

    private void OnDestroy()
    {
        transform.DOKill();
        EndAnimation();
    }
}
