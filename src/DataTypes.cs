// The game's own serialized data classes.
using System;
using UnityEngine;

[Serializable]
public class AnimStatus
{
    public enum AnimValueType { BoolType, TriggerTyppe, floatValueType, intValueType }

    public AnimValueType vType;
    public string parameter;
    public bool boolState;
    public float value;
}

[Serializable]
public class AchieveData
{
    public bool isAchieveComplete;
    public bool isRewardComplete;
    public int curAchieveNum;
}

[Serializable]
public class StorePurchaserItem
{
    /// <summary>
    /// PurchasePackageIAP adds count to the profile's count for itemID.
    /// </summary>
    public ItemID itemID;
    public int count;
}

/// <summary>
/// Has no fields, so an instance serializes to nothing.
/// </summary>
[Serializable]
public class SpinWheelReward
{
}

[Serializable]
public class UIHintInfo
{
    public MonoBehaviour actionBtn;
    public Transform markTarget;
}
