using UnityEngine;
using System.Collections;
using WELROZO;

public class EnemyThrower : EnemyBase {
	public Transform barrel;
	public Transform bullet;
	public int bulletRange = 3;
	public float bulletSpeed = 10.0f;

	[SerializeField]
	private string fireAni;

	/// <summary>
	/// Start overwrites this value with the barrel's local position. It is then added to the
	/// enemy's world position at both ends of the line cast.
	/// </summary>
	private Vector3 barrierOffset = new Vector3(0,0.25f, 0);

	protected override void Start () {
		base.Start();
		characterController.eRange = this;
		barrierOffset = barrel.localPosition;
	}

	/// <summary>
	/// Uses the same wait-and-poll targeting as the melee enemy. In addition, the shot is fired
	/// only if a line cast toward the player hits nothing in the controller's barrierLayerMask; a
	/// blocked line skips the shot and the loop returns to waiting attackTime.
	/// </summary>
	protected override IEnumerator Attack(){
		while(!characterController.activate){
			yield return 0;
		}

		Vector3 dv;

		while(true){
			bool playerInRange = false;
			yield return new WaitForSeconds(attackTime);
			while(!playerInRange){
				yield return new WaitForSeconds(0.2f);
				if(WELROZOPlayerController.main.activate && (characterController.target != null) && characterController.idle && !characterController.isMovementProcess){
					dv = (mTrans.position) - characterController.target.position;
					distanceToPlayer = dv.magnitude;
					float angle = Vector3.Dot(mTrans.forward, dv * (1/distanceToPlayer));
					if((-1 + attackAngle >= angle) && (angle >= -1 - attackAngle)){
						if(distanceToPlayer <= attackRange) playerInRange = true;
						else playerInRange = false;
					}else playerInRange = false;
				}
			}


			// Turns off this enemy's own collider during the line cast so the ray does not hit its
			// own body; it is turned back on as soon as the cast is done, whatever the result.
			characterController.boxCollider.enabled = false;
			// The cast runs along the enemy's forward direction for exactly distanceToPlayer.
			// Because the enemy already passed the facing check, this approximates the line to the
			// player at barrel height.
			if(!Physics.Linecast(mTrans.position + barrierOffset, mTrans.position + mTrans.forward * distanceToPlayer + barrierOffset, characterController.barrierLayerMask)){
				// The collider is restored before any yield, so the body is not left without a
				// collider during the animation delay.
				characterController.boxCollider.enabled = true;
				characterController.idle = false;
				characterController.myAnimator.SetTrigger(fireAni);
				yield return new WaitForSeconds(attackAniSynckDelay); // SMASH
				// The muzzle effect and the projectile both appear at the barrel once
				// attackAniSynckDelay has passed, in sync with the fire animation.
				MySpawnPool.main.GetMyItem(MyPoolItem.ArrowFireEffect, barrel.position);
				Transform currentBullet = WELROZOObjectPool.instance.SpawnObject(bullet);
				currentBullet.position = barrel.position;
				currentBullet.gameObject.SetActive(true);
				Bullet currentBulletScript = currentBullet.GetComponent<Bullet>();
				// Each pooled bullet is reconfigured on every shot with this enemy's range in
				// tiles, speed and barrel orientation, so values from an earlier shooter do not
				// carry over.
				currentBulletScript.maxDistanceInTiles = bulletRange;
				currentBulletScript.moveSpeed = bulletSpeed;
				currentBullet.localRotation = Quaternion.LookRotation(barrel.forward, barrel.up);
				AudioAssistant.Shot("Bow");
				yield return new WaitForSeconds(1.5f);
				characterController.idle = true;
			}
			// This restores the collider on the blocked path; after a shot it was already
			// re-enabled.
			characterController.boxCollider.enabled = true;
		}
	}
}
