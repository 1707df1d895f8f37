/*
 * A turret that, while switched on, fires pooled bullets from its barrel at a fixed interval. It
 * faces the way set by the inspector-visible direction property.
 */
using UnityEngine;
using System.Collections;

using WELROZO;

public class HiddenShooter : MonoBehaviour {
	[SerializeField][HideInInspector] Direction _direction = Direction.FRONT;

	[AdvancedInspector.Inspect]
	public Direction direction{
		get{
			return _direction;
		}

		set{
			_direction = value;
			SetDirection ();
		}
	}

	/// <summary>
	/// Maps each direction to a world yaw on rotateRoot: FRONT 0, RIGHT 90, BACK 180 and LEFT -90
	/// degrees.
	/// </summary>
	void SetDirection(){
		switch (_direction) {
		case Direction.FRONT:
			rotateRoot.rotation = Quaternion.Euler (0f, 0f, 0f);
			break;

		case Direction.BACK:
			rotateRoot.rotation = Quaternion.Euler (0f, 180f, 0f);			
			break;

		case Direction.LEFT:
			rotateRoot.rotation = Quaternion.Euler (0f, -90f, 0f);					
			break;

		case Direction.RIGHT:
			rotateRoot.rotation = Quaternion.Euler (0f, 90f, 0f);					
			break;

		default:
			break;
		}
	}

	public Transform bullet;
	[SerializeField] Transform rotateRoot, barrel;
	[SerializeField] float intervalTime;

	Transform mTrans;

	bool loop = false;

	public float bulletDistance = 2f;
	public float bulletMinSpeed = 4f;

	void Awake(){
		mTrans = transform;
	}

	/// <summary>
	/// The sound plays only during a started session, but the effect and the bullet fire either
	/// way. The bullet keeps only the barrel's yaw, so it flies level, and it is parented under the
	/// shooter.
	/// </summary>
	void Fire() {
		
		if (SessionManager.main.startGame) {
			AudioAssistant.Shot ("Bow");	
		}		
		
		MySpawnPool.main.GetMyItem (MyPoolItem.ArrowFireEffect, barrel.position);
		Transform pooledObject = WELROZOObjectPool.instance.SpawnObject (bullet);
		pooledObject.position = barrel.position;
		pooledObject.rotation = Quaternion.Euler (new Vector3 (0f, barrel.eulerAngles.y, 0f));
		pooledObject.gameObject.SetActive (true);

		var bScript = pooledObject.GetComponent<Bullet>();
		bScript.maxDistanceInTiles = bulletDistance;
		bScript.moveSpeed = bulletMinSpeed;
		bScript.transform.SetParent (mTrans);
	}
		
	/// <summary>
	/// Fires at once, then again every intervalTime seconds while loop stays true.
	/// </summary>
	IEnumerator CheckTime(){
		loop = true;

		while (loop) {
			Fire ();
			yield return new WaitForSeconds (intervalTime);
		}
	}

	/// <summary>
	/// Switching on while already looping does nothing, so only one firing coroutine runs.
	/// Switching off stops it at once.
	/// </summary>
	public void Switch(bool isOn){
		if (isOn) {
			if (loop) {
				return;
			}
			StartCoroutine (CheckTime ());
		} else {
			loop = false;
			StopAllCoroutines ();
		}
	}
		
	public enum Direction{
		FRONT, RIGHT, BACK, LEFT
	}
}
