/*
 * When enabled, adds one ability row per entry of the selected character to this object, all from
 * the shared prefab. Character abilities come first, then minimap abilities. Disabling destroys
 * every child, so re-enabling rebuilds the rows for whichever character is selected then.
 */
using System.Collections.Generic;
using UnityEngine;

public class CurCharacterAbilityDisplay : MonoBehaviour {
	private Transform mTrans;

	void Awake() {
		mTrans = transform;
	}

	void OnEnable() {
		MyCharacterInfo curMCInfo = PlayerManager.main.GetSelectedMyCharacterInfo();
		foreach(KeyValuePair<CharacterAbilityType, float> info in curMCInfo.ability) {
			GameObject clone = Instantiate(MyGameAssistant.main.mapAbilityInfoPrefab, mTrans);
			AbilityDisplay display = clone.GetComponent<AbilityDisplay>();
			// The icon comes from the shared ability table by type, and the value comes from this
			// character.
			Sprite abilitySprite = PlayerManager.main.characterAbilityInfo[info.Key].icon;
			display.SetCharacterAblility(abilitySprite, info.Key, info.Value);
		}

		for (int i=0; i<curMCInfo.minimapAbilitys.Count; i++) {
			GameObject clone = Instantiate(MyGameAssistant.main.mapAbilityInfoPrefab, mTrans);
			AbilityDisplay display = clone.GetComponent<AbilityDisplay>();
			display.SetMapAbility(curMCInfo.minimapAbilitys[i]);
		}
	}

	void OnDisable() {
		foreach (Transform child in mTrans) {
			Destroy(child.gameObject);
		}
	}
}
