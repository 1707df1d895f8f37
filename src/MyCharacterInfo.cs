/*
 * Serializable description of one character: its id, the condition and value for obtaining it,
 * store sku and item, prefab, localisation keys, minimap abilities, and a dictionary of ability
 * amounts.
 */
using AdvancedInspector;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MyCharacterInfo {

	public ItemID itemID;
	public CharacterGetCondition cgCondition;
	public int cgConditionValue;
	public string sku;
	public Transform prefab;

	public string localization_Name;
	public string localization_Description;

	public CharacterStoreItem cstoreItem;

	public List<MinimapIconType> minimapAbilitys = new List<MinimapIconType>();

	[System.Serializable]
	public class DAbility :  UDictionary<CharacterAbilityType, float>{}
	public DAbility ability = new DAbility();
	/// <summary>
	/// An ability with no entry reads as 0, the same as one stored as 0.
	/// </summary>
	public float GetAbility(CharacterAbilityType ct){
		if(!ability.ContainsKey(ct)){
			return 0;
		}
		return ability[ct];
	}
}
