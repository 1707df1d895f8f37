/*
 * Fills the attached Dropdown with the localization assistant's languages and selects the current
 * one. Picking an option switches to the language at that index, which matches because options
 * follow list order, then calls ItemCounter.RefreshAll.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

[RequireComponent(typeof(Dropdown))]
public class LanguagesDropdownMenu : MonoBehaviour 
{
	Dropdown menu;

	void Awake()
	{
		menu = GetComponent<Dropdown>();

		menu.options = LocalizationAssistant.main.languages.Select(x=>new Dropdown.OptionData(x.ToString())).ToList();

        menu.value = LocalizationAssistant.main.languages.IndexOf(LocalizationAssistant.main.current_language);

		menu.onValueChanged.AddListener(OnValueChanged);
	}

	void OnValueChanged(int value)
	{
		LocalizationAssistant.main.LearnLanguage(LocalizationAssistant.main.languages[value]);
        ItemCounter.RefreshAll();
	}
}
