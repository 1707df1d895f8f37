// The game's own global interfaces.
using System.Collections.Generic;
using UnityEngine;

// A target a hint step waits on: it reports the chosen event type to the HintAction.
public interface RegisteHintAction
{
    void RegistHintAction(HintAction ha, HintActionType proxyType);
    void RemoveHintAction();
}

// A product sold through billing: its sku and the items it grants.
public interface IAPINfo
{
    string GetSku();
    List<StorePurchaserItem> GetItemInfo();
}

// What an enemy's mover asks its attack component (EnemyBase).
public interface IEnemyAttackRange
{
    bool CanAttackRange(float distance);
    bool CanAttackAngle(Vector3 pos, bool isCurPos);
    bool CanAttackPos(Vector3 pos, bool isCurPos);
}

public interface AchieveInfo
{
    void SetAchieveInfoUI();
}
