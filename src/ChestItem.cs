/*
 * A breakable chest tile that counts down hitPoint on each Hit and shows a pooled HP gauge above
 * itself. A hit that leaves hitPoint above zero plays the hit sound and animation. The hit that
 * brings it to zero or below opens the chest once and branches on tItem. Coin, heart, move and
 * time chests go through OpenChest, which spawns a HUD text whose finish callback applies the
 * reward. Damage chests spawn a timed pool item, and summon chests spawn an enemy and deactivate
 * themselves.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

[RequireComponent(typeof(MyMinimapItem))]
public class ChestItem : WELROZO.LevelTiles, WELROZO.ISmashable{
	public int hitPoint;
	/// <summary>
	/// When true, the gauge is created in Start; otherwise Hit creates it on the first hit.
	/// </summary>
	[SerializeField] bool initVisuableGage;
	FollowUIGage fui;
	public TreasureItemType tItem;

	[AdvancedInspector.Inspect("IsDamageItem")]
	[SerializeField]	MyPoolItem damageItem;

	/// <summary>
	/// Shown only for non-damage chests. It is the HUD label and the number of coins, moves or
	/// seconds granted; heart chests add one life whatever this value is.
	/// </summary>
	[AdvancedInspector.Inspect("IsDamageItem", false)]
	[SerializeField] public int _itemNum = 1;

	/// <summary>
	/// Seconds handed to the spawned damage item's MyAutoDespawn.
	/// </summary>
	[AdvancedInspector.Inspect("IsDamageItem")]
	[SerializeField] float damageTime = 3f;

	[AdvancedInspector.Inspect("IsSummonCharacter")]
	[SerializeField] bool isInvincibilitySummonCharacter;

	[SerializeField] Vector3 _gageOffset = new Vector3 (0f, 0f, 0f);
	[SerializeField] Vector3 _hudOffset = new Vector3 (0f, 150f, 0f);

	[SerializeField]	Animation anim;

	[SerializeField] string hitAni;
	[SerializeField] string openAni;
	bool isOpend = false;

	[SerializeField] Transform uiFollowTarget;
	[SerializeField] MyMinimapItem minimapItem;
	[SerializeField] Transform effectSpawnPos;

	[SerializeField] GameObject summonCharacter;

	public bool IsDamageItem{
		get{
			return tItem == TreasureItemType.DamageItem;
		}
	}

	public bool IsSummonCharacter{
		get{
			return tItem == TreasureItemType.SummonEnemy;
		}
	}

	protected override void Awake(){
		base.Awake ();

		// Damage chests show on the minimap as a red trap icon, and every other type as a cyan pot
		// icon.
		if (IsDamageItem) {
			minimapItem.mIconType = MinimapIconType.Trap;
			minimapItem.minfo.Color = new Color (255f/255f, 113f/255f, 113f/255f);
		} else {
			minimapItem.mIconType = MinimapIconType.Pot;
			minimapItem.minfo.Color = new Color (100f/255f, 210f/255f, 210f/255f);
		}
	}

	protected override void Start(){
		base.Start ();

		if (initVisuableGage) {
			MakeGage ();
		}
	}

	/// <summary>
	/// Hides a gauge still held at destruction; after opening, fui is already null, so the gauge is
	/// not hidden twice.
	/// </summary>
	void OnDestroy(){
		if (fui) {
			fui.ForceHide ();
		}
	}

	/// <summary>
	/// Sets both the current and the maximum value of the gauge to hitPoint as it stands when this
	/// runs.
	/// </summary>
	void MakeGage(){
		ItsPoolItem ipi = MyUIItemPoolManager.main.SpawnObject (MyUIItemType.HpBar);

		if(ipi is FollowUIGage){
			fui = (FollowUIGage)ipi;
			fui.SetInital (uiFollowTarget, _gageOffset, hitPoint, hitPoint);
		}
	}

 	/// <summary>
 	/// Once isOpend is set, later hits are ignored. With hitPoint 3, the first two hits play the
 	/// hit animation and the third opens the chest. The delay argument only affects reward types
 	/// that go through OpenChest.
 	/// </summary>
 	public void Hit (float delay){
		if (isOpend) {
			return;
		}
		
		hitPoint--;

		if (!fui) {
			MakeGage ();
		}

		fui.SetValue (hitPoint);

		if (hitPoint > 0) {
			AudioAssistant.Shot ("PotHit");
			anim.Play (hitAni);
		} else {
			AudioAssistant.Shot ("ChestOpen");
			minimapItem.DestroyMinmapItem ();

			anim.Play (openAni);
			isOpend = true;

			// Releases the gauge here so that OnDestroy does not hide it again.
			fui.ForceHide ();
			fui = null;

			switch (tItem) {
				case TreasureItemType.Coin:
				case TreasureItemType.Heart:
				case TreasureItemType.LimitationMove:
				case TreasureItemType.LimitationTime:
					// Coin, Heart, move and time rewards wait delay seconds, so the open
					// animation plays first.
					Invoke ("OpenChest", delay);
					break;

				case TreasureItemType.DamageItem:
					// Damage items appear a fixed 0.6 seconds after opening and ignore delay.
					Invoke ("SpawnDamageItem", 0.6f);
					break;

				case TreasureItemType.SummonEnemy:
					StartCoroutine (ISummonCharacter ());
					break;
				default:
					break;
			}
		}
	}

	/// <summary>
	/// Places the pooled damage item on the chest with the chest's rotation and sets it to despawn
	/// after damageTime seconds.
	/// </summary>
	void SpawnDamageItem(){
		var tr = MySpawnPool.main.GetMyItem (damageItem, mTrans.position);
		tr.GetComponent<MyAutoDespawn> ().SetData (damageTime);
		tr.rotation = mTrans.rotation;
	}

	/// <summary>
	/// Plays the summon effect one tile above the chest and waits 0.3 seconds. It then spawns the
	/// enemy on the chest's spot with the invincibility flag and deactivates the chest.
	/// </summary>
	IEnumerator ISummonCharacter(){
		AudioAssistant.Shot ("Popexplosion");

		MySpawnPool.main.GetMyItem (MyPoolItem.EnemySummonEffect, mTrans.position + Vector3.up * PatternSettings.tiledSize);

		yield return new WaitForSeconds (0.3f);

		GameObject g = Instantiate(summonCharacter, mTrans.position, Quaternion.identity);
		EnemyBase eb = g.GetComponent<EnemyBase> ();
		eb.SetCharacterActive (true, isInvincibilitySummonCharacter);	

		mGo.SetActive (false);
	}

	/// <summary>
	/// For each reward type, picks the HUD sprite, the mission to count and the UI slot the HUD
	/// text travels to, and spawns the pickup effect at effectSpawnPos. The reward itself is
	/// applied only later, in OnHudTweenFinish.
	/// </summary>
	void OpenChest(){
		AudioAssistant.Shot ("Coindrop");
	
		Sprite sp = null;
		MissionType mt = MissionType.None;
		UITransformType uiTTtype = UITransformType.None;

		switch (tItem) {
			case TreasureItemType.Coin:
				mt = MissionType.Coin;
				sp = MyGameAssistant.main.GetMissionSprite (MissionType.Coin);				
				MySpawnPool.main.GetMyItem (MyPoolItem.CoinDropEffect, effectSpawnPos.position);
				break;

			case TreasureItemType.Heart:
				uiTTtype = UITransformType.HeartSlot;
				sp = MyGameAssistant.main.GetItemSprite ("Heart");
				MySpawnPool.main.GetMyItem (MyPoolItem.HeartPickEffect, effectSpawnPos.position);
				break;

			case TreasureItemType.LimitationMove:
				uiTTtype = UITransformType.LimitationPanel;
				sp = MyGameAssistant.main.GetItemSprite ("LimitationMove");
				MySpawnPool.main.GetMyItem (MyPoolItem.HeartPickEffect, effectSpawnPos.position);
				break;

			case TreasureItemType.LimitationTime:
				uiTTtype = UITransformType.LimitationPanel;
				sp = MyGameAssistant.main.GetItemSprite ("LimitationTimne");
				MySpawnPool.main.GetMyItem (MyPoolItem.HeartPickEffect, effectSpawnPos.position);
				break;

			default:
				break;
		}

		ItsPoolItem ipi = MyUIItemPoolManager.main.SpawnObject (MyUIItemType.HudText);

		if(ipi is MyHudTextBase){
			MyHudTextBase mi = (MyHudTextBase)ipi;

			mi.SetInfo (mTrans, Vector3.zero
				, sp
				, _itemNum.ToString(), 0.1f
				, mt
				, uiTTtype
				, OnHudTweenFinish);
		}

		MySpawnPool.main.GetMyItem (MyPoolItem.ChestOpenEffect, effectSpawnPos.position);
	}

	/// <summary>
	/// Runs when the HUD text finishes. Coins always count toward the coin mission, while hearts,
	/// moves and time are dropped if the session has not started.
	/// </summary>
	void OnHudTweenFinish(){
		switch (tItem) {
		case TreasureItemType.Coin:
			LevelManager.main.SetMissionNum(MissionType.Coin, _itemNum);
			AudioAssistant.Shot ("Coindrop");	
			break;

		case TreasureItemType.Heart:
			if (!SessionManager.main.startGame) {
				return;
			}
			WELROZO.WELROZOPlayerController.main.IncreaseLife (1);
			break;

		case TreasureItemType.LimitationMove:
			if (!SessionManager.main.startGame) {
				return;
			}

			SessionManager.main.movesCount += _itemNum;
			break;

		case TreasureItemType.LimitationTime:
			if (!SessionManager.main.startGame) {
				return;
			}

			SessionManager.main.timeLeft += _itemNum;
			break;

		default:
			break;
		}
	}

	public override void Initialize ()
	{
		base.Initialize ();
	}
}
