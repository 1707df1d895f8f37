/*
 * Melee enemy. Once the controller is active it loops: wait attackTime, then poll every 0.2 s
 * until the player is active and the idle, stationary enemy has the target within attackRange and
 * inside the facing cone. It then triggers the attack animation and opens the weapon collider for
 * 0.1 s, timed to the swing. After a 1.5 s recovery it marks itself idle again.
 */
using System.Collections;
using UnityEngine;
using WELROZO;

public class EnemyMelee : EnemyBase {

	[SerializeField]
	private BoxCollider weaponCollider;
	[SerializeField]
	private string attackAni;

	protected override void Start () {
		base.Start();
		characterController.eRange = this;
        // The weapon starts disabled so it can only hit during the short strike window below.
        weaponCollider.enabled = false;
    }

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
					// dv points from the target to this enemy, so facing the target gives a dot
					// near -1; the cone test is the same as in CanAttackAngle.
					float angle = Vector3.Dot(mTrans.forward, dv * (1/distanceToPlayer));
					if((-1 + attackAngle >= angle) && (angle >= -1 - attackAngle)){
						if(distanceToPlayer <= attackRange) playerInRange = true;
						else playerInRange = false;
					}else playerInRange = false;
				}
			}

			// Clearing idle blocks the poll condition until the swing and recovery finish. With
			// the defaults, one cycle lasts at least 1 + 0.2 + 0.5 + 0.1 + 1.5 = 3.3 s.
			characterController.idle = false;
			characterController.myAnimator.SetTrigger(attackAni);
			AudioAssistant.Shot("Sword");
			yield return new WaitForSeconds(attackAniSynckDelay); //SMASH
			weaponCollider.enabled = true;
			yield return new WaitForSeconds(0.1f);
			weaponCollider.enabled = false;
			yield return new WaitForSeconds(1.5f);
			characterController.idle = true;
		}
	}

}
