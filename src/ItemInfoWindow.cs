/*
 * Shows one item's icon and text on the ItemInfoWindow page; the most recently woken instance
 * becomes the static main.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ItemInfoWindow : MonoBehaviour
{
    public static ItemInfoWindow main;
    [SerializeField]
    Image itemIcon;
    [SerializeField]
    Text infoLbl;

    void Awake()
    {
        main = this;
    }

    public void ShowItem(Sprite itemSprite, string info)
    {
        // Requests made while a UI animation is running are dropped.
        if (CPanel.uiAnimation > 0)
            return;

        UIAssistant.main.ShowPage("ItemInfoWindow");
        itemIcon.sprite = itemSprite;
        infoLbl.text = info;
    }
}
