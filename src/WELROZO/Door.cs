/*
 * A switchable door tile that opens by sliding its door part to onLocalPos and closes by sliding
 * it back to the local origin. SwitchOn, SwitchOff and SwitchAction change the state and the
 * collider at once, then animate the slide. On Start and whenever the tile is disabled, the door
 * snaps back to the state chosen by isOnInitalState.
 */
using UnityEngine;
using System.Collections;

namespace WELROZO{	
	[RequireComponent(typeof(MyMinimapItem))]
	public class Door : LevelTiles, ISwitchable, IActionBase {
		public bool isOnInitalState;	
		[SerializeField]	Transform door;
		public bool _doorOpened;
		[SerializeField] BoxCollider doorCollider;
		[SerializeField] MyMinimapItem minimapItem;

		Vector3 initalLocalPos = Vector3.zero;
		public Vector3 onLocalPos = new Vector3 (0f, -3.5f, 0f);

		protected override void Awake(){
			base.Awake ();

			// Uses the serialized minimap item, else the one on this object, else adds a new one,
			// so the icon setup below always has a target.
			if (!minimapItem) {
				minimapItem = GetComponent<MyMinimapItem> ();

				if (!minimapItem) {
					minimapItem = gameObject.AddComponent<MyMinimapItem> ();
				}					
			}
			minimapItem.mIconType = MinimapIconType.Door;
			minimapItem.minfo.Target = door;
			minimapItem.minfo.Color = new Color (161f/255f, 161f/255f, 245f/255f);
		}

		protected override void Start ()
		{
			base.Start ();
			InitalState ();
		}

		/// <summary>
		/// Stops any running slide and snaps to the end state without animation.
		/// </summary>
		void InitalState(){
			StopAllCoroutines ();
				
			if (isOnInitalState) {
				_doorOpened = true;
				doorCollider.enabled = false;		
				door.localPosition = onLocalPos;
			} else {
				_doorOpened = false;		
				doorCollider.enabled = true;		
				door.localPosition = initalLocalPos;
			}	
		}

		void OnDisable(){
			InitalState ();
		}

		/// <summary>
		/// The collider turns off before the slide starts, so the way is passable while the door is
		/// still moving.
		/// </summary>
		public void SwitchOn(){
			if (_doorOpened) {			
				return;
			}		

			AudioAssistant.Shot ("Panel");
	
			_doorOpened = true;
			doorCollider.enabled = false;

			StopAllCoroutines ();
			StartCoroutine (ChangeDoorState (onLocalPos));	
		}

		public void SwitchOff(){
			if (!_doorOpened) {
				return;
			}

			AudioAssistant.Shot ("Panel");

			_doorOpened = false;
			doorCollider.enabled = true;
			StopAllCoroutines ();
			StartCoroutine (ChangeDoorState (initalLocalPos));			
		}

		/// <summary>
		/// Each frame covers deltaTime*3 of the remaining distance, easing out. It stops within 0.1
		/// units (squared 0.01) and then snaps to the end. At 60 fps that is 5% per frame, so a
		/// 3.5-unit slide takes about 69 frames.
		/// </summary>
		IEnumerator ChangeDoorState(Vector3 end){
			float sqrRemainingDistance = (end - door.localPosition).sqrMagnitude;

			while (sqrRemainingDistance > 0.01f)
			{
				door.localPosition = Vector3.Lerp (door.localPosition, end, Time.deltaTime * 3f);
				sqrRemainingDistance = (end - door.localPosition).sqrMagnitude;
				yield return null;
			}
			door.localPosition = end;	
		}

		public override void Initialize ()
		{
			base.Initialize ();
			AssignParts ();
		}

		void AssignParts(){
		}

		#region IActionBase implementation
		public void PauseAction ()
		{
		}
		public void ResumeAction ()
		{
		}
		public void DeActiveAction ()
		{
		}
		public void ActiveAction ()
		{
		}
		/// <summary>
		/// Toggles the door: an open door closes and a closed door opens.
		/// </summary>
		public void SwitchAction ()
		{
			if (_doorOpened) {
				SwitchOff ();
			} else {
				SwitchOn ();
			}
		}
		#endregion
	}
}
