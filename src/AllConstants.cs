/*
 * Declares four enums used as shared constants; only ItemID gives every member an explicit value,
 * so its numbers stay fixed if members are reordered.
 */
using UnityEngine;

public enum LevelType
{
    Episode = 0,
    /// <summary>
    /// A through D take 1 to 4 by counting on from Episode.
    /// </summary>
    A,
    B,
    C,
    D
}

public enum ItemID
{
    /// <summary>
    /// None is -1, apart from gold at 0.
    /// </summary>
    None = -1,
    gold = 0,
    life = 1,
    lifeslot = 2,
    extramoves = 10,
    extraheart = 11,


    selectedcharacter = 201,
    chOne = 202,
    chTwo = 203,
    chThree = 204,
    chFour = 205,
    chFive = 206,
    chSix = 207,
    chSeven = 208,
    chEight = 209,
    chNine = 210,
    chTen = 211,
    chEleven = 212,
    chTwelve = 213,
    chThirteen = 214,
    chFourteen = 215,
    chFifteen = 216,
    chSixteen = 217,
    chSeventeen = 218,
    chEighteen = 219,
    chNineteen = 220,
    chTwenty = 221,

    /// <summary>
    /// These continue the numbering straight after chTwenty at 221.
    /// </summary>
    playerExp = 222,
    diamond = 223
}

public enum MyPoolItem
{
    /// <summary>
    /// Members number from 0 in order, so inserting one shifts every later value.
    /// </summary>
    ResurrectionMark,
    PotDestroyEffect,
    ChestOpenEffect,
    PlayerDeathEffect,
    EnemyDeathEffect,

    Portal,
    HintArrow3D,

    FireDam1_1,
    FireDam1_2,
    FireDam1_3,
    FireDam2_2,
    ArrowFireEffect,


    PortalIn,
    PortalOut,

    DelayFire1_1,
    DelayFire1_2,
    DelayFire2_3,

    EnemySummonEffect,

    CoinDropEffect,
    HeartPickEffect,
    LimitationPickUpEffect,
    GetCharacter,
    KeyMatchEffect,
    FireWork

}

public enum StoreItemName
{
    /// <summary>
    /// None is 0, the default of an unassigned StoreItemName.
    /// </summary>
    None,
    LifeFull,
    ExtendSlot,
    RewardVidoe,
    CoinExchanger,
    Diamond_1,
    Diamond_2,
    Diamond_3,
    LifeOne
}
