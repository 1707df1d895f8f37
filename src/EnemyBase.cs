/*
 * Base enemy behaviour. Awake caches the transform and AI controller, converts the tile-based
 * attack range to world units, and makes sure a minimap item exists with a reddish colour. Start
 * launches the Attack coroutine, which subclasses override with their own attack loop. Lifecycle,
 * trigger and method-call events reach the registered hint action only when the event matches the
 * proxy type given at registration. Each disable removes the minimap icon; during a started game
 * it also shows a HUD text and counts one RemoveBoss mission and an enemy kill.
 */
using UnityEngine;
using System.Collections;
using WELROZO;

public class EnemyBase : MonoBehaviour, IEnemyAttackRange, RegisteHintAction, IActionBase {

	[HideInInspector]public TVNTAIController characterController;

	protected bool playerInRange;
	protected float attackRange = 0.0f;
	protected bool characterJumping = false;
	public float attackTime = 1f;
	public float attackTileRange = 2;
	public float attackAngle = 0.25f;
	public float attackAniSynckDelay = 0.5f;

	protected Transform mTrans;
	protected GameObject mGo;

	protected float distanceToPlayer = float.MaxValue;

	[SerializeField]
	private MyMinimapItem minimapItem;

	private bool isInvincibility;

	private HintAction hAction;
	private HintActionType _proxyType;

	[SerializeField]
	private string hintTrigerTag = "HintTrigger";
	private bool isTriggered;

	protected virtual void Awake(){
		mTrans = transform;
		mGo = gameObject;
		characterController = GetComponent<TVNTAIController>();

		// The range is stored in world units, so the default of 2 tiles gives twice
		// PatternSettings.tiledSize.
		attackRange = attackTileRange * PatternSettings.tiledSize;

		// True for either jump movement style, continuous or tiled.
		characterJumping =
		((characterController.movementStyle == WELROZOCharacterController.MovementStyle.CONTINUOS_JUMP) ||
			(characterController.movementStyle == WELROZOCharacterController.MovementStyle.TILED_JUMP)) ? true : false;

		// This block runs only when no item was assigned in the Inspector. An assigned item keeps
		// its own icon type and target, while an added one is pointed at this transform. The
		// colour below is applied in every case.
		if(!minimapItem){
			minimapItem = GetComponent<MyMinimapItem>();
			if(!minimapItem){
				minimapItem = gameObject.AddComponent<MyMinimapItem>();
				minimapItem.minfo.Target = mTrans;
			}
			minimapItem.mIconType = MinimapIconType.Enemy;
		}
		minimapItem.minfo.Color = new Color(0.9996f, 0.44296f, 0.44296f, 1f);
	}

	protected virtual void Start(){
		StartCoroutine(Attack());
	}

	protected virtual IEnumerator Attack(){
		yield return 0;
	}

	public bool CanAttackRange(float distance){
		return distance <= attackRange;
	}

	/// <summary>
	/// dv runs from the target to pos and is normalised. With isCurPos the facing is a unit vector,
	/// so dot lies in [-1, 1] and only the upper bound matters: the check passes when the facing
	/// points back along dv, toward the target. For example, attackAngle 0.25 requires dot ≤ -0.75,
	/// which is within about 41 degrees.
	/// </summary>
	public bool CanAttackAngle(Vector3 pos, bool isCurPos){
		Vector3 dv = pos - characterController.target.position;
		float distance = dv.magnitude;
		float dot = Vector3.Dot(isCurPos ? mTrans.forward : (pos - mTrans.position), dv * (1/distance));
		return ((-1 + attackAngle >= dot) && (dot >= -1 - attackAngle));
	}

	/// <summary>
	/// The distance is measured from pos rather than from this enemy, so a candidate position can
	/// be tested before moving there.
	/// </summary>
	public bool CanAttackPos(Vector3 pos, bool isCurPos){
		float distance = (pos - characterController.target.position).magnitude;
		return CanAttackRange(distance) && CanAttackAngle(pos, isCurPos);
	}

	/// <summary>
	/// The flag is stored so that the one-argument overload used by PauseAction and ResumeAction
	/// reuses the last invincibility setting.
	/// </summary>
	public void SetCharacterActive(bool b, bool isInvincibility = false){
		this.isInvincibility = isInvincibility;
		characterController.SetActive(b, isInvincibility);
	}
	public void SetCharacterActive(bool b){
		characterController.SetActive(b, isInvincibility);
	}

	/// <summary>
	/// Only one hint action is held; registering again replaces it, and proxyType decides which
	/// single event will invoke it.
	/// </summary>
	public void RegistHintAction(HintAction ha, HintActionType proxyType){
		hAction = ha;
		_proxyType = proxyType;
	}

	public void RemoveHintAction(){
		hAction = null;
	}

	protected virtual void OnEnable(){
		if((hAction != null) & (_proxyType == HintActionType.OnEnable))
			hAction.HAction(mGo, HintActionType.OnEnable);
	}
	protected virtual void OnDisable(){
		if((hAction != null) & (_proxyType == HintActionType.OnDisable))
			hAction.HAction(mGo, HintActionType.OnDisable);

		// The reference is cleared after destroying the item. Because the item is only created in
		// Awake, re-enabling this enemy does not bring the icon back.
		if(minimapItem){
			minimapItem.DestroyMinmapItem();
			minimapItem = null;
		}

		// Outside a started game, disabling stops here after the minimap cleanup, with no HUD text
		// and no mission or achievement counts.
		if(!SessionManager.main.startGame) return;


		// Takes a pooled HUD text and attaches it to this enemy, showing the RemoveBoss mission
		// sprite and the text "1".
		MyHudTextBase t = 
			MyUIItemPoolManager.main.SpawnObject(MyUIItemType.HudText).GetComponent<MyHudTextBase>();
		t.SetInfo(	mTrans, 
			Vector3.zero, 
			MyGameAssistant.main.GetMissionSprite(MissionType.RemoveBoss), 
			1.ToString(), 
			0.1f, 
			MissionType.Coin, 
			UITransformType.None);

			LevelManager.main.SetMissionNum(MissionType.RemoveBoss, 1);
			AchievementManager.main.CheckKillEnemy();
	}

	protected virtual void OnDestroy(){
		if((hAction != null) & (_proxyType == HintActionType.OnDestroy))
			hAction.HAction(mGo, HintActionType.OnDestroy);
	}
	protected virtual void OnTriggerEnter(Collider other){
		// Only one enter of a collider with the hint tag is handled until its exit; other
		// colliders leave the flag alone.
		if(isTriggered || !other.CompareTag(hintTrigerTag))	return;
		isTriggered = true;
		if((other.CompareTag(hintTrigerTag)) && (hAction != null)& (_proxyType == HintActionType.TriggerEnter)){
			hAction.HAction(gameObject, HintActionType.TriggerEnter);
		}
	}

	protected virtual void OnTriggerExit(Collider other){
		// This mirrors the enter check: only an exit of a hint-tagged collider clears the flag,
		// and only after an enter has set it.
		if(!isTriggered || !other.CompareTag(hintTrigerTag)) return;
		isTriggered = false;
		if((other.CompareTag(hintTrigerTag)) && (hAction != null) & (_proxyType == HintActionType.TriggerExit)){
			hAction.HAction(gameObject, HintActionType.TriggerExit);
		}
	}

	/// <summary>
	/// Unlike the other hint events, this one is fired only when other code calls this method.
	/// </summary>
	public virtual void HintActionCallMethod(){
		if((hAction != null) & (_proxyType == HintActionType.MethodCall))
			hAction.HAction(gameObject, HintActionType.MethodCall);
	}

	#region IActionBase implementation

	/// <summary>
	/// Pausing and resuming keep whatever invincibility the two-argument overload last set.
	/// </summary>
	public void PauseAction(){
		SetCharacterActive(false);
	}

	public void ResumeAction(){
		SetCharacterActive(true);
	}

	public void DeActiveAction(){
	}

	public void ActiveAction(){
	}

	public void SwitchAction(){
	}

	#endregion

}
