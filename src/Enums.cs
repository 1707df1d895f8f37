// The game's own enums (the values the scripts name).

public enum MissionType { None, TargetPosition, Coin, Diamond, RemoveBoss, MatchKeyHolder }

/// <summary>
/// Members number from 0 upward in declared order, so a field left at its default reads as the
/// first member, None here. Unity stores enum fields as these numbers, so inserting or reordering
/// members changes what stored data means.
/// </summary>
public enum MissionRewardType { None, Gold, Diamond, Character, Item }

public enum LimitationType { None, Move, Time }

public enum TreasureItemType { Coin, Heart, LimitationMove, LimitationTime, DamageItem, SummonEnemy }

public enum BGMType { RandomPuzzle, RandomSuspense, PuzzleJungle, PuzzleDark, Suspense2, SuspenseSpooky }

/// <summary>
/// Split over two lines, but the values still run 0 to 14 in one order.
/// </summary>
public enum MinimapIconType
{
    Coin, Pot, Trap, Enemy, EnemySpawn, Door, Button, ActionButton, HintMark, KeyHolder, MovableKey,
    MissionPosition, MissionDiamond, MissionBoss, MissionBlock
}

public enum CharacterAbilityType { BonusMissionMove, BonusMissionTime, BonusRewardGold_DiamondRate }

public enum PlayerAbilityType { IncreaseHeart, LimitationIncreaseMove, LimitationIncreaseTime, MinimapAbilityIncrease }

public enum CharacterGetCondition { Coin, Diamond, Purchase, Mission }

/// <summary>
/// A RegisteHintAction target gets one of these as proxyType and reports that event to its
/// HintAction.
/// </summary>
public enum HintActionType { OnEnable, OnDisable, OnDestroy, TriggerEnter, TriggerExit, BtnOnClick, MethodCall }

public enum HintType { WaitAction, JustDisplay }

// The UI buttons a hint step can point at (MyUIItemPoolManager.uiHintTargets, scene data).
public enum UIHintTargetType { None, ForwardBtn, BackBtn, LeftBtn, RightBtn, ShieldBtn, LevelClearBtn, ModeBtn }

public enum UITransformType { None, HeartSlot, LimitationPanel, ShieldActiveBtn }

/// <summary>
/// ItsPoolItem.itemType holds one of these for each pooled UI item.
/// </summary>
public enum MyUIItemType { HpBar, HudText, UIHudText }

/// <summary>
/// With one member, every default value is CamForcusToPlayer.
/// </summary>
public enum ActionBtnMode { CamForcusToPlayer }
