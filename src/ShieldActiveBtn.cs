/*
 * Buys a shield for gold when clicked. It does nothing if the player is already invincible, and
 * opens the coin exchanger store when gold is below Project.main.ShieldCost. Otherwise it asks
 * SessionManager to set the shield, then deducts the gold, saves, refreshes the item counters and
 * shows a floating "-cost" text at hidTarget. Refresh re-enables the canvas group on enable and on
 * each ItemCounter refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using WELROZO;

public class ShieldActiveBtn : MonoBehaviour
{
    [SerializeField]
    Button btn;
    [SerializeField]
    Transform hidTarget;
    [SerializeField]
    CanvasGroup cgroup;
    void Start()
    {
        ItemCounter.refresh += Refresh;
        btn.onClick.AddListener(OnBtnClicked);
    }
    void OnDestroy()
    {
        ItemCounter.refresh -= Refresh;
    }
    void OnEnable()
    {
        Refresh();
    }
    void Refresh()
    {
        cgroup.interactable = true;
        cgroup.alpha = 1;
    }
    void OnBtnClicked()
    {
        if (WELROZOPlayerController.main.invincible)
            return;
        if (ProfileAssistant.main.currentUser[ItemID.gold] < Project.main.ShieldCost)
        {
            MyGameAssistant.main.ShowStore(StoreItemName.CoinExchanger);
            return;
        }
        // Gold is taken only after SetShield succeeds, so a refused shield costs nothing.
        if (!SessionManager.main.SetShield())
            return;
        ProfileAssistant.main.currentUser[ItemID.gold] -= Project.main.ShieldCost;
        ProfileAssistant.main.SaveOnDevice();
        ItemCounter.RefreshAll();
        var hidInfo = MyUIItemPoolManager.main.SpawnObject(MyUIItemType.UIHudText);
        // The spawned pool object is used only if it is a MyHudTextBase.
        if(hidInfo is MyHudTextBase)
        {
            var hid = (MyHudTextBase)hidInfo;
            hid.SetInfo(hidTarget, Vector3.zero, MyGameAssistant.main.GetItemSprite(ItemID.gold), "-" + Project.main.ShieldCost, 2,MissionType.None,UITransformType.ShieldActiveBtn, null);
        }

    }
}
