/*
 * Centers this item's RectTransform in the assigned ScrollRectEnsureVisible, either when its
 * button is clicked or when CenterOnItem is called directly.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
public class ScrollRectEnsureItem : MonoBehaviour
{
    [SerializeField]
    ScrollRectEnsureVisible srv;
    RectTransform rt;
    Button btn;
    private void Awake()
    {
        rt = GetComponent<RectTransform>();
        btn = GetComponent<Button>();
        // Both entry points pass the same RectTransform, so srv must be assigned in the Inspector.
        btn.onClick.AddListener(SelectBtnClicked);
    }
    public void CenterOnItem()
    {
        srv.CenterOnItem(rt);
    }
    public void SelectBtnClicked()
    {
        srv.CenterOnItem(rt);
    }
}
