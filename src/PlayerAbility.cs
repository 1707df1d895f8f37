/*
 * Serializable data for abilities: display text key and icon for a character ability, and a player
 * ability that unlocks at requireExp together with its UI elements.
 */
using UnityEngine;
using System;

[Serializable]
public class CharacterAbilityInfo {
	public string descriptionKey;
	public Sprite icon;
}

[Serializable]
public class PlayerAbility {

	public int requireExp;
	public PlayerAbilityType paType;
	public float abilityAmount;
	public bool isActivate;
	/// <summary>
	/// Set by the experience display once this ability's marker has been animated, so it pops only
	/// once per showing.
	/// </summary>
	[HideInInspector]public bool isUsedMarker;

	public PlayerAbilityInfoUI pAbilityUI;
}
