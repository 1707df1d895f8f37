/*
 * A breakable tile that loses one hit point on each Hit call and releases what tItem holds when
 * the points run out. It can drop a timed damage item, summon an enemy, or show a reward as
 * floating HUD text. Awake picks the minimap icon and colour from the content type, and it can
 * create the health gauge up front; otherwise Hit creates the gauge on the first hit. Rewards are
 * applied in OnHudTweenFinish when the HUD tween ends, while DestroyMe runs after the caller's
 * delay, plays the break effect and hides the object. After a break, isDestroyed makes any further
 * hits do nothing.
 */
#region

using System.Collections;
using AdvancedInspector;
using DG.Tweening;
using JetBrains.Annotations;
using UnityEngine;

#endregion

namespace WELROZO {
	[RequireComponent(typeof(MyMinimapItem))]
	public class Pot : LevelTiles, ISmashable {
		/// <summary>
		/// Drops by one on each hit, and the pot breaks on the hit that takes it to zero or below,
		/// so a value of 3 breaks on the third hit.
		/// </summary>
		public int hitPoint;


		[SerializeField] bool initVisuableGage = false;
		FollowUIGage fui;

		/*
  * 획득 물품 종류
  * **/
		public TreasureItemType tItem;

		/*
  * 획득한 개수
  * **/
		[Inspect("IsDamageItem", false)]
		public int _itemNum = 1;

		[Inspect("IsDamageItem"), SerializeField] MyPoolItem damageItem;
		[Inspect("IsDamageItem"), SerializeField] float damageTime = 3f;

		/*
  * 체력게이지 보여주기
  * */
		[SerializeField] Vector3 _gageOffset = Vector3.zero;
		[SerializeField] Vector3 _hudOffset = new Vector3(0f, 150f, 0f);
		bool isDestroyed;

		[SerializeField] Transform uiFollowTarget;
		[SerializeField] MyMinimapItem minimapItem;
		[SerializeField] Transform effectSpawnPos;


		[Inspect("IsSummonCharacter"), SerializeField] GameObject summonCharacter;
		[Inspect("IsSummonCharacter"), SerializeField] bool isInvincibilitySummonCharacter;

		/// <summary>
		/// These two properties choose the break path in Hit and the minimap icon in Awake; any
		/// other tItem counts as a reward pot.
		/// </summary>
		public bool IsDamageItem {
			get { return tItem == TreasureItemType.DamageItem; }
		}

		public bool IsSummonCharacter {
			get { return tItem == TreasureItemType.SummonEnemy; }
		}

		protected override void Awake() {
			base.Awake();

			if (initVisuableGage) {
				MakeGage();
			}

			if (IsDamageItem || IsSummonCharacter) {
				minimapItem.mIconType = MinimapIconType.Trap;
				minimapItem.minfo.Color = new Color(255 / 255f, 113 / 255f, 113 / 255f);
			}
			else {
				minimapItem.mIconType = MinimapIconType.Pot;
				minimapItem.minfo.Color = new Color(110 / 255f, 218 / 255f, 218 / 255f);
			}
		}

		protected override void Start() {
			base.Start();
		}

		void MakeGage() {
			ItsPoolItem poolItem = MyUIItemPoolManager.main.SpawnObject(MyUIItemType.HpBar);
			// If the pool returns another type, fui stays null and Hit tries again on each later
			// hit.
			if (poolItem is FollowUIGage) {
				fui = (FollowUIGage)poolItem;
				// The gauge starts full at the current hitPoint. When it is created in Hit, that
				// value has already been reduced: a pot at 3 gets a 2/2 gauge on its first hit.
				fui.SetInital(uiFollowTarget, _gageOffset,hitPoint,hitPoint);
			}
		}

		public void Hit(float delay) {
			if (isDestroyed)
				return;

			// The point is taken off before the gauge update, so the gauge shows what remains.
			hitPoint--;

			//시각적으로 체력게이지 보여주기
			if (!fui) {
				MakeGage();
			}

			if (fui) {
				fui.SetValue(hitPoint);
			}
			if (hitPoint > 0) {
				AudioAssistant.Shot("PotHit");
			}

			else {
				minimapItem.DestroyMinmapItem();

				isDestroyed = true;

				if (fui) {
					fui.ForceHide();
				}
				// Cleared so that OnDestroy does not hide the gauge a second time.
				fui = null;


				//시각적으로 아이템 드랍
				//데미지 아이템을 담은 항아리인 경우 아이템 생성
				if (IsDamageItem) {
					mGo.SetActive(false);
					Invoke("SpawnDamageItem", 0.6f);
				}
				else if (IsSummonCharacter) {
					StartCoroutine(ISummonCharacter());
				}
				else {
					// Both types stay None unless the switch below sets them, which tells the HUD
					// text where to fly.
					MissionType mType = MissionType.None;
					UITransformType cType = UITransformType.None;
					
					ItsPoolItem poolItem = MyUIItemPoolManager.main.SpawnObject(MyUIItemType.HudText);
					// If the pool item is not HUD text, no reward is shown or applied, but
					// DestroyMe is still scheduled.
					if (poolItem is MyHudTextBase) {
						Sprite sp = null;

						switch (tItem) {
							case TreasureItemType.Coin:
								AudioAssistant.Shot("Coindrop");
								mType = MissionType.Coin;
								sp = MyGameAssistant.main.GetMissionSprite(MissionType.Coin);
								MySpawnPool.main.GetMyItem(MyPoolItem.CoinDropEffect, effectSpawnPos.position);
								break;

							case TreasureItemType.Heart:
								cType = UITransformType.HeartSlot;
								sp = MyGameAssistant.main.GetItemSprite("Heart");
								MySpawnPool.main.GetMyItem(MyPoolItem.HeartPickEffect, effectSpawnPos.position);
								break;

							case TreasureItemType.LimitationMove:
								cType = UITransformType.LimitationPanel;
								sp = MyGameAssistant.main.GetItemSprite("LimitationMove");
								MySpawnPool.main.GetMyItem(MyPoolItem.HeartPickEffect, effectSpawnPos.position);
								break;

							case TreasureItemType.LimitationTime:
								cType = UITransformType.LimitationPanel;
								sp = MyGameAssistant.main.GetItemSprite("LimitationTimne");
								MySpawnPool.main.GetMyItem(MyPoolItem.HeartPickEffect, effectSpawnPos.position);
								break;
						}

						MyHudTextBase hText = (MyHudTextBase)poolItem;
						// Shows _itemNum as text; OnHudTweenFinish applies the reward when the
						// tween completes.
						hText.SetInfo(mTrans, Vector3.zero, sp, _itemNum.ToString(), 0.1f, mType, cType, OnHudTweenFinish);
					}

					// The caller's delay decides when the break effect plays and the pot hides.
					Invoke("DestroyMe", delay);
				}
			}
		}



		void OnDestroy() {
			if (fui) {
				fui.ForceHide();
			}
		}

		void SpawnDamageItem() {
			//만일 GET DAMAGE 아이템일 경우 MyAutoDespawn Component를 탑재해주어야한다
			Transform t = MySpawnPool.main.GetMyItem(damageItem, mTrans.position);
			t.GetComponent<MyAutoDespawn>().SetData(damageTime);
			t.rotation = mTrans.rotation;
		}


		IEnumerator ISummonCharacter() {
			AudioAssistant.Shot("Popexplosion");
			// The effect spawns one tile size above the pot.
			MySpawnPool.main.GetMyItem(MyPoolItem.EnemySummonEffect, mTrans.position + Vector3.up * PatternSettings.tiledSize);
			yield return new WaitForSeconds(0.3f);

			// The enemy is created with Instantiate rather than taken from the pool, and the pot
			// is hidden only after it appears.
			GameObject g  = Instantiate(summonCharacter, mTrans.position, Quaternion.identity);
			EnemyBase eb = g.GetComponent<EnemyBase>();
			eb.SetCharacterActive(true, isInvincibilitySummonCharacter);

			mGo.SetActive(false);

			yield break;
		}


		/// <summary>
		/// Coin rewards are counted even before the session starts; the other rewards are added
		/// only during play.
		/// </summary>
		void OnHudTweenFinish() {
			switch (tItem) {
				case TreasureItemType.Coin:
					LevelManager.main.SetMissionNum(MissionType.Coin, _itemNum);
					AudioAssistant.Shot("Coindrop");
					break;
				case TreasureItemType.Heart:
					//only in game PLAY
					if (!SessionManager.main.startGame) 
						break;
					WELROZOPlayerController.main.IncreaseLife(1);
					break;
				case TreasureItemType.LimitationMove:
					//only in game PLAY
					if (!SessionManager.main.startGame)
						break;
					// _itemNum extra moves or seconds are added, matching the number shown in the
					// HUD text.
					SessionManager.main.movesCount += _itemNum;
					break;
				case TreasureItemType.LimitationTime:
					//only in game PLAY
					if (!SessionManager.main.startGame)
						break;
					SessionManager.main.timeLeft += _itemNum;
					break;
			}
		}

		void DestroyMe() {
			AudioAssistant.Shot("PotDestroy");

			// The break effect spawns at effectSpawnPos, so that transform must be assigned for
			// reward pots.
			MySpawnPool.main.GetMyItem(MyPoolItem.PotDestroyEffect, effectSpawnPos.position);

			mGo.SetActive(false);
		}

		public override void Initialize() {
			base.Initialize();
		}


	}
}
