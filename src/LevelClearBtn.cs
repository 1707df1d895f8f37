/*
 * Shows the diamond cost of clearing a level on a button. On click, it opens the diamond store if
 * the user has too few diamonds; otherwise it asks the session to complete the level and charges
 * the cost only when that call returns true.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Advertisements;

public class LevelClearBtn : MonoBehaviour
{

    [SerializeField] private CanvasGroup cgroup;
    [SerializeField] private Button buyBtn;
    [SerializeField] private Text priceLbl;

    private bool canBuy = false;

    void Start()
    {
        priceLbl.text = Project.main.LevelClearCost.ToString();
        buyBtn.onClick.AddListener(Purchase);
    }

    void Purchase() {

        // Clicks are ignored while the UI animation counter is positive.
        if (CPanel.uiAnimation > 0)
        {
            return;
        }
        AudioAssistant.Shot("UIButton");
        if (ProfileAssistant.main.currentUser[ItemID.diamond] < Project.main.LevelClearCost)
        {
            MyGameAssistant.main.ShowStore(StoreItemName.Diamond_3);
            return;
        }
        if (SessionManager.main.LevelCompleteBtn())
        {
            ProfileAssistant.main.currentUser[ItemID.diamond] -= Project.main.LevelClearCost;
        }
    }

}
