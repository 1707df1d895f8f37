/*
 * Handles a pickup that fires when a collider tagged Player enters its trigger. It plays sounds,
 * hides itself, spawns a pickup effect and a pooled HUD text showing an icon and the amount, and
 * applies the reward only when that HUD text calls back. tItem picks the icon, effect and HUD
 * target on pickup, and in OnHudTweenFinish it picks which counter changes. Coins go to the
 * level's mission count. Heart, move and time rewards apply only once the session has started.
 */
using WELROZO;
using DG.Tweening;
using UnityEngine;

public class LevelBonusItem : MonoBehaviour {
    private Transform mTrans;
	/// <summary>
	/// Amount shown on the HUD text and added to coins, moves or time; a heart pickup adds one life
	/// whatever this holds.
	/// </summary>
	public int _itemNum = 1;

	public TreasureItemType tItem;

	[SerializeField]
	Transform effectSpawnPos;
	
	GameObject mGo;
	
    [SerializeField]
    MyMinimapItem mItem;
    [SerializeField]
    Vector3 hudOffset = new Vector3(0, 100,0);
    void Awake() {
		mTrans = transform;
		mGo = gameObject;
	}

	void OnTriggerEnter(Collider other) {
		if (other.CompareTag("Player")) {
            AudioAssistant.Shot("Coin");
            gameObject.SetActive(false);

            // Both stay None unless a case below sets them: a coin sets only the mission type, and
            // the other item types set only the UI target.
            MissionType missionType = MissionType.None;

            UITransformType uiType = UITransformType.None;
            


            
            AudioAssistant.Shot("Coindrop");

            ItsPoolItem uiItem = MyUIItemPoolManager.main.SpawnObject(MyUIItemType.HudText);
            // The reward is granted only through the OnHudTweenFinish callback passed to SetInfo,
            // so if the pooled item is not a MyHudTextBase, no reward is applied by this pickup.
            if (uiItem is MyHudTextBase)
            {
                Sprite icon = null;
                switch (tItem)
                {
                    case TreasureItemType.Coin:
                        missionType = MissionType.Coin;
                        icon = MyGameAssistant.main.GetMissionSprite(MissionType.Coin);
                        MySpawnPool.main.GetMyItem(MyPoolItem.CoinDropEffect, effectSpawnPos.position);
                        break;
                    case TreasureItemType.Heart:
                       
                        uiType = UITransformType.HeartSlot;
                        icon = MyGameAssistant.main.GetItemSprite("Heart");
                        MySpawnPool.main.GetMyItem(MyPoolItem.HeartPickEffect, effectSpawnPos.position);
                        break;
                    case TreasureItemType.LimitationMove:
                        uiType = UITransformType.LimitationPanel;
                        icon = MyGameAssistant.main.GetItemSprite("LimitationMove");
                        MySpawnPool.main.GetMyItem(MyPoolItem.HeartPickEffect, effectSpawnPos.position);
                        break;
                    case TreasureItemType.LimitationTime:
                        uiType = UITransformType.LimitationPanel;
                        icon = MyGameAssistant.main.GetItemSprite("LimitationTimne");
                        MySpawnPool.main.GetMyItem(MyPoolItem.HeartPickEffect, effectSpawnPos.position);
                        break;
                    default:
                        break;
                }


                MyHudTextBase hudObj = (MyHudTextBase)uiItem;
                hudObj.SetInfo(mTrans, Vector3.zero, icon, _itemNum.ToString(),
                    0.1f, missionType, uiType, OnHudTweenFinish);
            }

			mGo.SetActive(false);

        }
	}

    /// <summary>
    /// Runs when the HUD text finishes. For the default case, and for heart, move or time pickups
    /// before the session starts, it only plays the sound. For example, a LimitationMove pickup
    /// with _itemNum 5 after start adds 5 to movesCount.
    /// </summary>
    void OnHudTweenFinish() {
        AudioAssistant.Shot("Coindrop");
        switch (tItem)
        {
            case TreasureItemType.Coin:
                LevelManager.main.SetMissionNum(MissionType.Coin, _itemNum);
                break;
            case TreasureItemType.Heart:
                if (!SessionManager.main.startGame)
                {
                    return;
                }
                WELROZOPlayerController.main.IncreaseLife(1);
                break;
            case TreasureItemType.LimitationMove:
                if (!SessionManager.main.startGame)
                {
                    return;
                }
                SessionManager.main.movesCount += _itemNum;
                break;
            case TreasureItemType.LimitationTime:
                if (!SessionManager.main.startGame)
                {
                    return;
                }
                SessionManager.main.timeLeft += _itemNum;
                break;
            default:
                break;
        }
    }
    
}
