/*
 * A coin pickup. When a Player-tagged collider enters its trigger, it hides itself, removes its
 * gold minimap marker and sends a HUD text toward the coin mission. The itemCount is added to the
 * mission only when that text's tween finishes.
 */
using UnityEngine;

namespace WELROZO{
	[RequireComponent(typeof(MyMinimapItem))]
	public class Coin : MonoBehaviour {
		Transform mTrans;
		[SerializeField] MyMinimapItem minimapItem;
		[SerializeField] Vector3 hudOffset = new Vector3 (0f, 100f, 0f);
		public int itemCount = 1;

		void Awake(){
			mTrans = transform;
			minimapItem.mIconType = MinimapIconType.Coin;
			minimapItem.minfo.Color = new Color (208f/255f, 204f/255f, 94f/255f);
		}

		void OnTriggerEnter(Collider other){
			if(other.CompareTag("Player"))
			{
				AudioAssistant.Shot ("Coin");

				gameObject.SetActive (false);

				var itemHud = MyUIItemPoolManager.main.SpawnObject (MyUIItemType.HudText);

				itemHud.GetComponent<MyHudTextBase> ().SetInfo (mTrans, Vector3.zero
					, MyGameAssistant.main.GetMissionSprite (MissionType.Coin)
					, itemCount.ToString(), 0.1f
					, MissionType.Coin
					, UITransformType.None
					, OnHudTweenFinish);

				minimapItem.DestroyMinmapItem ();
			} 
		}

		/// <summary>
		/// Adds itemCount to the coin mission.
		/// </summary>
		void OnHudTweenFinish(){
			LevelManager.main.SetMissionNum (MissionType.Coin, itemCount);
		}
	}
}
