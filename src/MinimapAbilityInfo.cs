/*
 * Inspector-editable pairs of a localization key and a sprite, for items and minimap abilities.
 */
using UnityEngine;

[System.Serializable]
public class ItemInfo
{
    public string itemNameKey;
    public Sprite itemSprite;
}
[System.Serializable]
public class MinimapAbilityInfo
{
    public string localizationKey;
    public Sprite iconSprite;
}
