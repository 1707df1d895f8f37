/*
 * Hooks the required Button on this object so each click asks the TipManager instance to confirm
 * the current tip.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class TipConfirmKey : MonoBehaviour
{

    private Button btn;
    void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(OnClicked);
    }

    private void OnClicked()
    {
        TipManager.main.ConfirmKey();
    }
}
