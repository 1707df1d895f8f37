/*
 * Shows a minimap icon for this object while it is enabled and removes it when disabled.
 * Registration runs on each enable after Start and whenever the session minimap raises
 * OnRegistItem. Common and key icon types always register; the others register only when the
 * selected character lists the type or a chance roll against the minimap ability succeeds. A
 * coroutine creates the minimap item four frames later, and disabling cancels or destroys it so it
 * can register again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MyMinimapItem : MonoBehaviour {

	[HideInInspector]
	public bl_MiniMapItem mItem;

	bool isRegisted = false;

	public MinimapIconType mIconType;

	bool isStarted;

	[SerializeField]
	public bl_MMItemInfo minfo = new bl_MMItemInfo();
	
	// Use this for initialization
	void Start () {
		isStarted = true;
        // The first OnEnable ran before isStarted was set and returned early, so the first
        // subscription and registration happen here.
        OnEnable();
	}

	void OnEnable() {
        if (!isStarted)
        {
            return;
        }
		// OnDisable unsubscribes, so each enable subscribes again.
		SessionManager.main.minimap.OnRegistItem += OnRegist;
		if (SessionManager.main && !isRegisted) {
			OnRegist();
		}
	}
	
	void OnDisable() {
		SessionManager.main.minimap.OnRegistItem -= OnRegist;
		DestroyMinmapItem();
	}

    bool CheckCommonType() {
        if (mIconType == MinimapIconType.HintMark || mIconType == MinimapIconType.Button ||
            mIconType == MinimapIconType.Enemy || mIconType == MinimapIconType.Door ||
            mIconType == MinimapIconType.MissionPosition || mIconType == MinimapIconType.MissionDiamond ||
            mIconType == MinimapIconType.MissionBoss || mIconType == MinimapIconType.MissionBlock
            || mIconType == MinimapIconType.EnemySpawn || mIconType == MinimapIconType.ActionButton)
        {
            return true;
        }
        return false;
    }
	
	void OnRegist() {
		if (isRegisted)
        {
            return;
        }
		// The sprite is set before the checks, so it is assigned even when registration is then
		// refused.
		minfo._Sprite = MyGameAssistant.main.minimapIconInfo[mIconType].iconSprite;
		
		bool canRegist = false;

		if (CheckCommonType())
        {
            canRegist = true;
		} else if (mIconType == MinimapIconType.MovableKey || mIconType == MinimapIconType.KeyHolder) {
			canRegist = true;
		} else {
            List<MinimapIconType> minimapAbilitys = PlayerManager.SelectedCharacterInfo.minimapAbilitys;
            for (int i = 0; i < minimapAbilitys.Count; i++) {
                if (minimapAbilitys[i] == mIconType) {
                    canRegist = true;
                    break;
                }
            }

			if (canRegist == false) {
				// Random.value lies between 0 and 1, so an ability result of 0.3 passes about 30%
				// of the time. A failed roll leaves isRegisted false, so each later enable or
				// OnRegistItem event rolls again.
				if (PlayerManager.main.GetResultPlayerAbility(PlayerAbilityType.MinimapAbilityIncrease) >= Random.value) {
                    canRegist = true;
                }
            }
        }

		if (!canRegist) {
			return;
		}

		isRegisted = true;
		// The position is read from the target once, at the moment registration is accepted.
		minfo.Position = minfo.Target.position;
		StartCoroutine(IRegist());
	}

	/// <summary>
	/// Each yield return 0 waits one frame, so the item is created after four frames unless
	/// DestroyMinmapItem stops the coroutine first.
	/// </summary>
	IEnumerator IRegist() {
		yield return 0;
		yield return 0;
		yield return 0;
		yield return 0;
		mItem = SessionManager.main.minimap.CreateNewItem(minfo);
	}
	
	public void DestroyMinmapItem() {
		StopAllCoroutines();
		// Cleared before the check, so a creation cancelled while pending can register again.
		isRegisted = false;
		if (!mItem)
        {
            return;
        }

		mItem.DestroyIt();
		mItem = null;
	}

	
}
