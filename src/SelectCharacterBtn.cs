/*
 * Forwards this button's clicks to SelectBtnClicked on the nearest CharacterStoreItem, which is
 * looked up once at Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
public class SelectCharacterBtn : MonoBehaviour
{
    private CharacterStoreItem scBtn;
    Button btn;
    void Start()
    {
        // GetComponentInParent also checks this GameObject before its parents.
        scBtn = GetComponentInParent<CharacterStoreItem>();
        btn = GetComponent<Button>();
        btn.onClick.AddListener(OnClicked);
    }
    void OnClicked()
    {
        scBtn.SelectBtnClicked();
    }
}
