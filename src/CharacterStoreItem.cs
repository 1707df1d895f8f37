/*
 * Drives one entry in a character store list. Awake looks up the character's info by ID, wires the
 * button and subscribes to ItemCounter.refresh. Start builds the ability icons and shows a price
 * that depends on how the character is unlocked: gold, diamonds, a store purchase through
 * BerryStoreAssistant, or clearing a level. Each time the object is enabled, it spawns a fresh
 * preview model and refreshes the ownership and selection marks. Unlocking writes 1 into the
 * profile under the character ID, selects and saves, then calls ItemCounter.RefreshAll. All static
 * event subscriptions are removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CharacterStoreItem : MonoBehaviour, IAPINfo
{
    [SerializeField]
    private ItemID characterId;
    public Text price;
    public Button purchaseButton;
    public Text title;
    [SerializeField]
    private GameObject selectedMark;
    [SerializeField]
    private Transform characterSpawnPosRoot;
    Transform spawnedCharacter;

    public MyCharacterInfo mi;
    public bool isOpenedCharacter;
    UnityEngine.Events.UnityEvent ue;

    [SerializeField]
    private ScrollRectEnsureVisible srv;
    private RectTransform rt;

    [SerializeField]
    private Transform mapAbilityRoot;

    [SerializeField]
    private Image currencyImage;

    [SerializeField]
    private string sku;

    [SerializeField]
    private List<StorePurchaserItem> characterItem;

    private void Awake()
    {
        purchaseButton.onClick.AddListener(Purchase);

        ItemCounter.refresh += Refresh;

        rt = this.GetComponent<RectTransform>();

        // mi is fetched here because Unity runs OnEnable after Awake but before Start, and
        // OnEnable already needs mi.prefab.
        mi = PlayerManager.main.GetMyCharacterInfo(characterId);
    }

    private void Start()
    {
        BerryStoreAssistant.OnUpdatePrice += OnUpdatePrice;

        ue = new UnityEngine.Events.UnityEvent();
        ue.AddListener(SelectCharacter);

        // One icon per ability entry, using that ability type's icon from PlayerManager. The loop
        // below adds one per minimap ability. Both sets go under mapAbilityRoot in this order.
        foreach (KeyValuePair<CharacterAbilityType, float> kvp in mi.ability)
        {
            GameObject mapAbilityIcon = Instantiate(MyGameAssistant.main.mapAbilityInfoPrefab, mapAbilityRoot);
            AbilityDisplay ad = mapAbilityIcon.GetComponent<AbilityDisplay>();
            Sprite icon = PlayerManager.main.characterAbilityInfo[kvp.Key].icon;
            ad.SetCharacterAblility(icon, kvp.Key, kvp.Value);
        }

        for (int i = 0; i < mi.minimapAbilitys.Count; i++)
        {
            GameObject mapAbilityIcon = Instantiate(MyGameAssistant.main.mapAbilityInfoPrefab, mapAbilityRoot);
            AbilityDisplay ad = mapAbilityIcon.GetComponent<AbilityDisplay>();
            ad.SetMapAbility(mi.minimapAbilitys[i]);
        }

        switch (mi.cgCondition)
        {
            case CharacterGetCondition.Coin:
                currencyImage.gameObject.SetActive(true);
                currencyImage.sprite = MyGameAssistant.main.GetItemSprite(ItemID.gold);
                price.text = mi.cgConditionValue.ToString();
                break;
            case CharacterGetCondition.Diamond:
                currencyImage.gameObject.SetActive(true);
                currencyImage.sprite = MyGameAssistant.main.GetItemSprite(ItemID.diamond);
                price.text = mi.cgConditionValue.ToString();
                break;
            case CharacterGetCondition.Purchase:
                currencyImage.gameObject.SetActive(false);
                OnUpdatePrice();
                break;
            case CharacterGetCondition.Mission:
                currencyImage.gameObject.SetActive(false);
                // Mission characters show the button only while the profile count is zero or less,
                // and the Button component is disabled so it cannot be clicked. The level shown is
                // cgConditionValue + 1, so a value of 4 reads as level 5.
                purchaseButton.gameObject.SetActive(ProfileAssistant.main.currentUser[mi.itemID] <= 0);
                purchaseButton.enabled = false;
                price.text = string.Format("{0} {1} {2}", LocalizationAssistant.main["label_level"], mi.cgConditionValue + 1, LocalizationAssistant.main["label_clear"]);
                break;
        }

        // OnChangeLocalization applies the font again whenever the language changes.
        price.font = title.font = LocalizationAssistant.curFont;
        LocalizationAssistant.OnChangeLanguage += OnChangeLocalization;
    }

    private void OnDestroy()
    {
        LocalizationAssistant.OnChangeLanguage -= OnChangeLocalization;
        ItemCounter.refresh -= Refresh;
        BerryStoreAssistant.OnUpdatePrice -= OnUpdatePrice;
    }

    private void OnChangeLocalization(SystemLanguage sl)
    {
        price.font = title.font = LocalizationAssistant.curFont;
    }

    void OnUpdatePrice()
    {
        // Only store-purchase characters show a market price. The text reads "N/A" until
        // marketItemPrices holds this SKU, and is set again each time OnUpdatePrice fires.
        if (mi.cgCondition != CharacterGetCondition.Purchase)
            return;

        if (BerryStoreAssistant.main.marketItemPrices.ContainsKey(mi.sku))
            price.text = BerryStoreAssistant.main.marketItemPrices[mi.sku];
        else
            price.text = "N/A";
    }

    private void OnEnable()
    {
        // The previous preview is destroyed first, so re-enabling never leaves two models under
        // the spawn root.
        if (spawnedCharacter)
            Destroy(spawnedCharacter.gameObject);

        spawnedCharacter = Instantiate(mi.prefab);
        // SetParent keeps the world position by default. The local position, rotation and scale
        // are therefore reset so the model sits exactly at the spawn root.
        spawnedCharacter.SetParent(characterSpawnPosRoot);
        spawnedCharacter.localPosition = Vector3.zero;
        spawnedCharacter.localRotation = Quaternion.identity;
        spawnedCharacter.localScale = Vector3.one;

        Refresh();

        // Only the currently selected character's entry is scrolled into view, 0.1 seconds after
        // enabling.
        if (PlayerManager.main.selectedCharacterIndex == characterId)
            Invoke("CenterOnItem", 0.1f);
    }

    void CenterOnItem()
    {
        srv.CenterOnItem(rt);
    }

    private void OnDisable()
    {
        if (spawnedCharacter)
            Destroy(spawnedCharacter.gameObject);
    }

    void Refresh()
    {
        // A character counts as owned only when its profile count is exactly 1. Owned characters
        // hide the purchase button.
        isOpenedCharacter = ProfileAssistant.main.currentUser[characterId] == 1;

        title.text = LocalizationAssistant.main[mi.localization_Name];

        purchaseButton.gameObject.SetActive(!isOpenedCharacter);
        selectedMark.SetActive(PlayerManager.main.selectedCharacterIndex == characterId);
    }

    void SelectCharacter()
    {
        // The character is marked owned and selected before saving, so the saved profile already
        // includes both changes when RefreshAll runs.
        ProfileAssistant.main.currentUser[characterId] = 1;
        isOpenedCharacter = true;
        PlayerManager.main.SelectCharacter(characterId);
        ProfileAssistant.main.SaveOnDevice();
        ItemCounter.RefreshAll();
        srv.CenterOnItem(rt);
    }

    /// <summary>
    /// Called by the store after an in-app purchase. Achievements are rechecked whatever b holds.
    /// </summary>
    void IAPCallback(bool b)
    {
        AchievementManager.main.CheckCharacterCollect();
    }

    public void Purchase()
    {
        AudioAssistant.Shot("UIButton");

        if (mi == null)
            return;

        // Owned characters are just selected, and no currency is spent.
        if (isOpenedCharacter) // Already Opened
        {
            SelectCharacter();
            return;
        }

        switch (mi.cgCondition)
        {
            case CharacterGetCondition.Coin:
                // With 500 gold and a cost of 300, gold drops to 200 before SelectCharacter saves.
                // With 200 gold, the coin exchanger store opens and nothing is spent.
                if (ProfileAssistant.main.currentUser[ItemID.gold] >= mi.cgConditionValue)
                {
                    ProfileAssistant.main.currentUser[ItemID.gold] -= mi.cgConditionValue;
                    SelectCharacter();
                    AchievementManager.main.CheckCharacterCollect();
                }

                else
                    MyGameAssistant.main.ShowStore(StoreItemName.CoinExchanger);

                break;
            case CharacterGetCondition.Diamond:
                if (ProfileAssistant.main.currentUser[ItemID.diamond] >= mi.cgConditionValue)
                {
                    ProfileAssistant.main.currentUser[ItemID.diamond] -= mi.cgConditionValue;
                    SelectCharacter();
                    AchievementManager.main.CheckCharacterCollect();
                }
                else
                    MyGameAssistant.main.ShowStore(StoreItemName.Diamond_3);

                break;
            case CharacterGetCondition.Purchase:
                // This item is passed as the IAPINfo, which exposes GetSku and GetItemInfo.
                BerryStoreAssistant.main.PurchasePackageIAP(this, IAPCallback);
                break;
            case CharacterGetCondition.Mission: // Button Off
                break;
        }
    }


    /// <summary>
    /// Selects the character only if it is already owned, and does nothing otherwise.
    /// </summary>
    public void SelectBtnClicked()
    {
        if (!isOpenedCharacter)
            return;

        SelectCharacter();
    }

    public string GetSku()
    {
        // Returns the SKU from mi, not the serialized sku field.
        return mi.sku;
    }

    public List<StorePurchaserItem> GetItemInfo()
    {
        return characterItem;
    }
}
