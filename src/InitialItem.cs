/*
 * Pairs an item type with how many the player starts holding.
 */
using System;
using UnityEngine;

[Serializable]
public class InitialItem
{
    public ItemID type;
    public int initialCount;
}
