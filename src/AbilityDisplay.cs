/*
 * Shows one ability row, an icon with a label, in one of two modes: a minimap ability, whose
 * sprite and localized name are looked up by icon type, or a character ability, whose sprite is
 * passed in and whose label is a description filled with the ability's value. The mode and its
 * inputs are kept so that a language change can swap the label font and rebuild the text. The
 * language event is subscribed in Start and removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class AbilityDisplay : MonoBehaviour {
	#region Map Ability
	[SerializeField] private Image minimapIcon;
	[SerializeField] private Text minimapAbilityNameLbl;

	private MinimapIconType mt;
	#endregion

	#region ETC
	private bool isMinimap;
	private CharacterAbilityType cType;
	private float cValue;
	#endregion

	void Start () {
        LocalizationAssistant.OnChangeLanguage += OnChagneLocalization;
        // The refresh runs once right away so the font and text match the current language without
        // waiting for a change.
        OnChagneLocalization(LocalizationAssistant.main.current_language);
    }

    private void OnDestroy() {
        LocalizationAssistant.OnChangeLanguage -= OnChagneLocalization;
    }

    #region Set
	public void SetMapAbility(MinimapIconType mt) {
		isMinimap = true;
		this.mt = mt;
		minimapIcon.sprite = MyGameAssistant.main.minimapIconInfo[mt].iconSprite;
		minimapAbilityNameLbl.text = LocalizationAssistant.main[MyGameAssistant.main.minimapIconInfo[mt].localizationKey];
	}

    void OnChagneLocalization(SystemLanguage sl) {
        minimapAbilityNameLbl.font = LocalizationAssistant.curFont;
        if (isMinimap) {
            minimapAbilityNameLbl.text = LocalizationAssistant.main[
            MyGameAssistant.main.minimapIconInfo[mt].localizationKey];
        }
        else {
            // The gold and diamond rate is stored as a fraction and shown as a percent: 0.25
            // becomes "25%", while other types show the raw value.
            string s = DinaLabel.GetUnMaskedText(PlayerManager.main.characterAbilityInfo[cType].descriptionKey,
                new string[] { cType == CharacterAbilityType.BonusRewardGold_DiamondRate? (cValue*100).ToString() + "%" : cValue.ToString()});
            minimapAbilityNameLbl.text = s;
        }
    }

    public void SetCharacterAblility(Sprite icon, CharacterAbilityType cType, float cValue) {
		isMinimap = false;
        this.cType = cType;
		this.cValue = cValue;
        string s = DinaLabel.GetUnMaskedText(PlayerManager.main.characterAbilityInfo[cType].descriptionKey,
            new string[] { cType == CharacterAbilityType.BonusRewardGold_DiamondRate ? (cValue*100).ToString() + "%" : cValue.ToString() });
        minimapIcon.sprite = icon;
		minimapAbilityNameLbl.text = s;
	}
	#endregion
}
