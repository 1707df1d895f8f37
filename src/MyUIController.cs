/*
 * Drives a map camera from touch and mouse input. One-finger or mouse drags pan a target transform
 * inside the level bounds, two-finger pinches change the field of view, and a released drag keeps
 * panning with decaying inertia. Scripted camera tracks run as a coroutine that moves the target,
 * tweens field of view and preset, and invokes each step's action; Escape cancels a track, and
 * other input is blocked while it runs. A stack of mode-button actions shows the top entry's
 * sprite and pops the entry when its action returns true.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Pro3DCamera;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class MyUIController : MonoBehaviour {

	public static MyUIController main;

	[SerializeField] private Camera mapCamera;
    [SerializeField] private UnityEngine.UI.ScrollRect minimapScrollRect;

	public float camSizeMin;
	public float camSizeMax;

	[SerializeField] private Transform camFilter;
	private Vector3 camFilterOriginalScale;
	/// <summary>
	/// Reciprocal of the field of view at Awake, so the filter scale is its original scale times
	/// current FOV over starting FOV; starting at 60 and zooming to 30 halves it.
	/// </summary>
	private float originalSize;

	public Pro3DCamera.CameraControl.CameraType desiredCamType;
	[SerializeField] private CameraControl camControl;
	[SerializeField] private CameraDataManager cameraDataManager;

	[SerializeField] CameraData TopDowm90Data;
	[SerializeField] CameraData[] cameraData;

	/// <summary>
	/// Index into cameraData; each step adds 90 degrees of counter-rotation to the joystick and
	/// minimap.
	/// </summary>
	public int curCamDataIndex;

	[SerializeField] private Transform joysticRotate;
	[SerializeField] private Transform minimapRotate;
	[SerializeField] private Transform camTarget;

	private bool drag = false;
	private Transform mTrans;
	private GameObject mGo;

	private bool isTopView = false;
	[SerializeField] private Image changeViewModeBtnBG;

	/// <summary>
	/// Counts track steps whose actions have already run, so a cancel invokes only the remaining
	/// ones.
	/// </summary>
	private int curTrackInvokeIndex;

	float defaultCamDistant = 55;

	public float friction = 10;
	[SerializeField] private float panSenstive = 2f;

	public class ModeAction {
		public System.Func<bool> action;
		public Sprite modeSprite;

		public ModeAction(System.Func<bool> action, Sprite modeSprite) {
			this.action = action;
			this.modeSprite = modeSprite;
		}

	}

	[SerializeField] private Button modeBtn;
	[SerializeField] private Image modeBtnImage;
	private Transform modeBtnImageTrans;

	/// <summary>
	/// Per the clamps in Paning: x is min x, y is min z, z is max x and w is max z; all four are
	/// zero until CheckLevelBoundary runs.
	/// </summary>
	private Vector4 levelBoundary = new Vector4(); // left bot right top



	private void Awake() {
		mGo = gameObject;
		mTrans = transform;
		main = this;

		originalSize = 1.0f/mapCamera.fieldOfView;
		camFilterOriginalScale = camFilter.localScale;
		modeBtnImageTrans = modeBtnImage.transform;
	}

	/// <summary>
	/// Maps finger id to that finger's screen position last frame, giving a per-finger delta.
	/// </summary>
	private Dictionary<int, Vector2> touches = new Dictionary<int, Vector2>();
	/// <summary>
	/// Last pan delta; it keeps panning after release and shrinks each frame.
	/// </summary>
	private Vector2 inertion = Vector2.zero;
	private Vector2[] lastPosition = new Vector2[2];


	private Vector3 clickInfo;	
	private void Update () {

		if (isTracking) {
			if (Input.GetKeyDown(KeyCode.Escape)) {
				CancelCamTracking();
			}
			return;
		}

		if (!SessionManager.main.startGame) {
			return;
		}

		// The previous distance is rebuilt from position minus deltaPosition. Fingers closing from
		// 200 to 180 at FOV 40 give diff = 20*40*0.1 = 80, raising FOV (zooming out). A pinch
		// returns before panning; if the distance is unchanged, panning runs instead.
		if (Input.touchCount >= 2) {
			float preTouchDistance = (Input.touches[0].position - Input.touches[0].deltaPosition - (Input.touches[1].position - Input.touches[1].deltaPosition)).magnitude;
			float currTouchDistance = (Input.touches[0].position - Input.touches[1].position).magnitude;
			if (currTouchDistance != preTouchDistance) {
				float diff = amplify * mapCamera.fieldOfView * ((preTouchDistance - currTouchDistance) / preTouchDistance);
				Zoom(diff);
				return;
			}
		}

		if (ProtectUserControl) {
			if (drag) {
				drag = false;
				inertion = Vector2.zero;
			}
			return;
		}

		Nativation();

		if (drag) {
			return;
		}

		// Inertia only applies when no drag is active.
		if (inertion == Vector2.zero) {
			return;
		}

		if (inertion != Vector2.zero) {
			Paning(inertion);
		}

		// The magnitude drops linearly by friction per unscaled second and the direction is kept;
		// with friction 10, a magnitude of 5 stops after 0.5 s.
		float length = inertion.magnitude;
		length = Mathf.MoveTowards(length, 0, Time.unscaledDeltaTime * friction);
		if (length == 0) {
			inertion = Vector2.zero;
		} else {
			inertion = inertion.normalized * length;
		}

	}

	[SerializeField] private float amplify = 20;

	/// <summary>
	/// The change is scaled by unscaled frame time and clamped to camSizeMin..camSizeMax; the
	/// filter is then rescaled to match.
	/// </summary>
	private void Zoom(float z) {
		mapCamera.fieldOfView = Mathf.Clamp(mapCamera.fieldOfView + z * Time.unscaledDeltaTime, camSizeMin, camSizeMax);

		camFilter.localScale = camFilterOriginalScale * originalSize * mapCamera.fieldOfView;
	}

	public float initalZoomTweenTime = 3;
	public float tweenStartFOV = 50;
	public void SetInitalFieldofviewTween(System.Action onFinishCallback) {
		StartCoroutine(IInitalTween(onFinishCallback));
	}

	/// <summary>
	/// Two tweens run in sequence: 0.5 s to tweenStartFOV, then initalZoomTweenTime to the level's
	/// FOV. The callback fires only after both finish.
	/// </summary>
	private System.Collections.IEnumerator IInitalTween(System.Action onFinishCallback) {
		LevelInfo li = LevelManager.CurLevelInfo;
		bool isWait = true;

		SetFOVTween(() => isWait = false, 0.5f, tweenStartFOV);
		while(isWait) yield return 0;

		isWait = true;
		SetFOVTween(() => isWait = false, initalZoomTweenTime, li.initalCamFOV);
		while (isWait) yield return 0;

		if (onFinishCallback != null)  onFinishCallback();

	}

	private void SetFOVTween(System.Action onFinishCallback, float tweenTime, float toFOV) {
		// Killing tweens on the camera first leaves only one FOV tween running; OnComplete then
		// snaps to the exact target.
		DOTween.Kill(mapCamera);
		mapCamera.DOFieldOfView(toFOV, tweenTime)
			.SetEase(Ease.Linear)
			.OnUpdate(() => {
				camFilter.localScale = camFilterOriginalScale * originalSize * mapCamera.fieldOfView;
			})
			.OnComplete(() => {
				mapCamera.fieldOfView = toFOV;
				camFilter.localScale = camFilterOriginalScale * originalSize * mapCamera.fieldOfView;
				if (onFinishCallback != null) onFinishCallback();
			});
	}

	private void Nativation() {
		if (Application.isMobilePlatform) {
			MobileNavigation();
		}else{
			DesktopNatiovation();
		}		



	}

	/// <summary>
	/// The screen delta is rotated into world space by camControl's rotation, and only x and z are
	/// used. The delta is subtracted, so the view follows the finger. The target then lerps toward
	/// the clamped position by a Time.deltaTime fraction each frame.
	/// </summary>
	private void Paning(Vector2 look) {
		if (look == Vector2.zero) return;

		var tr = camControl.transform;
		var forward = tr.TransformDirection(look);

		Vector3 pos = camTarget.position - new Vector3(forward.x * panSenstive , 0, forward.z * panSenstive);

		pos.x = Mathf.Max(pos.x, levelBoundary.x);
		pos.z = Mathf.Max(pos.z, levelBoundary.y);
		pos.x = Mathf.Min(pos.x, levelBoundary.z);
		pos.z = Mathf.Min(pos.z, levelBoundary.w);

		camTarget.position = Vector3.Lerp(camTarget.position, pos, Time.deltaTime);
		// Every pan pushes the reset action onto the mode stack; RegistModeBtnAction removes any
		// earlier copy first, so the stack never holds duplicates.
		RegistModeBtnAction(ResetCamtarget, MyGameAssistant.main.actionBtnModeSprite[ActionBtnMode.CamForcusToPlayer]);
	}

	/// <summary>
	/// OnBeginDrag can refuse when the pointer is over UI. In that case drag stays false and this
	/// frame ends at the next check.
	/// </summary>
	private void MobileNavigation() {
		if (Input.touchCount == 0 ) {
			if (drag) OnEndDrag();
			return;
		} else {
			if (!drag) OnBeginDrag();
		}

		if (!drag) return;

		// Fingers new this frame add no delta but still count in the divisor: with one finger
		// moved (10,0) and one new finger, look is (5,0).
		Vector2 look = new Vector2();
		foreach (var touch in Input.touches) {
			if (touches.ContainsKey(touch.fingerId)) {
				look += touch.position - touches[touch.fingerId];
			}

		}
		touches.Clear();

		foreach (var touch in Input.touches) {
			touches.Add(touch.fingerId, touch.position);
		}
		look /= Input.touchCount;


		// Only the first touch's phase decides whether to pan. A stationary first finger leaves
		// the inertia at its last value.
		if (Input.touches[0].phase != TouchPhase.Stationary) {
			inertion = look;
			lastPosition[0] = Input.touches[0].position;

			Paning(inertion);
		}


	}

	/// <summary>
	/// While the left button is held, each frame pans by the mouse movement since the previous
	/// frame.
	/// </summary>
	private void DesktopNatiovation() {
		if (Input.GetMouseButtonDown(0)) {
			lastPosition[0] = Input.mousePosition;
			OnBeginDrag();
		}

		if(drag) {
			if(Input.GetMouseButton(0)) {
				inertion = Vector3to2(Input.mousePosition) - lastPosition[0];
				Paning(inertion);
				lastPosition[0] = Input.mousePosition;
			}

			if (Input.GetMouseButtonUp(0)) {
				OnEndDrag();
			}
		}
	}

	private void OnBeginDrag() {
		// The -1 check covers the mouse and the 0 check covers the touch with finger id 0; a press
		// over UI starts no drag.
		if (EventSystem.current.IsPointerOverGameObject(-1)) {
			return;
		}
		if (EventSystem.current.IsPointerOverGameObject(0)) {
			return;
		}

		drag = true;
		inertion = Vector2.zero;
		if (Application.isMobilePlatform) {
			clickInfo = Input.touches[0].position;
		} else {
			clickInfo = Input.mousePosition;
		}
		// Holds the press position, with the unscaled time in z.
		clickInfo.z = Time.unscaledTime;
		touches.Clear();
		
		foreach (var touch in Input.touches) {
			touches.Add(touch.fingerId, touch.position);
		}
	}

	private void OnEndDrag() {
		drag = false;
	}

	private Vector2 Vector3to2(Vector3 vector3) {
		return new Vector2(vector3.x, vector3.y);
	}
		
	public void ResetMinimapScrollRect() {
		// A normalized position of 0.5 on both axes centers the minimap scroll view.
		minimapScrollRect.normalizedPosition = Vector2.one * 0.5f;
	}

	public void CheckLevelBoundary() {
		levelBoundary = LevelManager.main.GetCurLevelTypePattern(SessionManager.main.curLevel).GetLevelBoundary();
	}

	/// <summary>
	/// Resets state for a level start. It stops all coroutines, including a running track or the
	/// initial tween, clears the track list and the mode stack, hides the mode button, and applies
	/// the level's initial rotation. For example, index 2 rotates the joystick to -180 degrees over
	/// 1.5 s.
	/// </summary>
	public void SetInitalontrol() {
		LevelInfo curInfo = LevelManager.CurLevelInfo;

		StopAllCoroutines();
		DOTween.Kill(camTarget);

		lCamTrack.Clear();
		lModeAction.Clear();
		SetActionButton(null);

		isTracking = false;
		isTopView = false;
		changeViewModeBtnBG.color = Color.white;

		curCamDataIndex = curInfo.initalCamRotateIndex;
		cameraDataManager.topDownData = cameraData[curCamDataIndex];
		cameraDataManager.topDownData.pos.newDistance = defaultCamDistant;
		camControl.SetCameraType(desiredCamType);

		joysticRotate.DOLocalRotate(-Vector3.forward * curCamDataIndex * 90, 1.5f)
			.SetEase(Ease.Linear);

		minimapRotate.DOLocalRotate(-Vector3.forward * curCamDataIndex * 90, 1.5f)
			.SetEase(Ease.Linear);

	}

	public void CamNextRotate() {
		// Wraps around; with four presets, index 3 goes to 0.
		int next = (curCamDataIndex + 1) % cameraData.Length;
		ChangeCamRotate(next);
	}

	private void ChangeCamRotate(int cIndex = -1) {

		// -1 means no change.
		if (cIndex == -1) return;

		isTopView = false;
		changeViewModeBtnBG.color = Color.white;


		curCamDataIndex = cIndex;
		cameraDataManager.topDownData = cameraData[curCamDataIndex];
		cameraDataManager.topDownData.pos.newDistance = defaultCamDistant;
		camControl.SetCameraType(desiredCamType);

		DOTween.Kill(joysticRotate);
		DOTween.Kill(minimapRotate);

		joysticRotate.DOLocalRotate(-Vector3.forward * curCamDataIndex * 90, 1.5f)
			.SetEase(Ease.Linear);

		minimapRotate.DOLocalRotate(-Vector3.forward * curCamDataIndex * 90, 1.5f)
			.SetEase(Ease.Linear);

	}

	/// <summary>
	/// Toggles the view. From top view it goes back to the current rotation preset. Otherwise it
	/// applies TopDowm90Data and turns the joystick and minimap to +45 degrees.
	/// </summary>
	public void ChangeViewMode() {
		if (isTopView) {
			ChangeCamRotate(curCamDataIndex);
			return;
		}

		isTopView = true;
		changeViewModeBtnBG.color = Color.gray;
		cameraDataManager.topDownData = TopDowm90Data;
		cameraDataManager.topDownData.pos.newDistance = defaultCamDistant;
		camControl.SetCameraType(desiredCamType);

		joysticRotate.DOLocalRotate(Vector3.forward * 45, 1.5f)
			.SetEase(Ease.Linear);

		minimapRotate.DOLocalRotate(Vector3.forward * 45, 1.5f)
			.SetEase(Ease.Linear);

	}


	public bool isTracking {
		get;
		private set;
	}

	private List<CamTrackingData> lCamTrack = new List<CamTrackingData>(); 

	public void RegistCamTrack(List<CamTrackingData> lCamTrack) {
		// Ignored while a track runs. The steps are copied into this object's own list. Starting
		// the coroutine by name lets CancelCamTracking stop it by the same name.
		if (isTracking) return;
		this.lCamTrack.Clear();
		this.lCamTrack.AddRange(lCamTrack);

		StartCoroutine("ICamTracking");
	}

	/// <summary>
	/// Each step waits startDelay. A step with a target then tweens the target and the FOV over
	/// movingTime, optionally changes the preset, waits for the move, runs its action and waits
	/// endDelay. The cancel button is hidden before the last step begins.
	/// </summary>
	private System.Collections.IEnumerator ICamTracking() {

		JoysticVisible(false);
		UIAssistant.main.SetPanelVisible("cancel track btn", true);

		isTracking = true;
		DOTween.Kill(camTarget);
		curTrackInvokeIndex = 0;

		for (int i = 0; i < lCamTrack.Count; i ++) {

			if (i == lCamTrack.Count - 1) {
				UIAssistant.main.SetPanelVisible("cancel track btn", false);
			}

			yield return new WaitForSeconds(lCamTrack[i].startDelay);
			bool isWait = true;

			// Steps without a target wait their startDelay, then run their action with no camera
			// move; every step is counted, so a cancel runs only the actions not yet run.
			if (lCamTrack[i].targetPos) {
				camTarget.DOMove(lCamTrack[i].targetPos.position, lCamTrack[i].movingTime)
					.SetEase(Ease.Linear)
					.OnComplete(()=>isWait = false);
				
				SetFOVTween(null,  lCamTrack[i].movingTime, lCamTrack[i].fieldOfView);

				if (lCamTrack[i].camDataIndex != -1)
					ChangeCamRotate(lCamTrack[i].camDataIndex);

				while (isWait) yield return 0;

				lCamTrack[i].action.Invoke();
				curTrackInvokeIndex ++;

				yield return new WaitForSeconds(lCamTrack[i].endDelay);
			} else {
				lCamTrack[i].action.Invoke();
				curTrackInvokeIndex ++;
			}
		}

		isTracking = false;
		JoysticVisible(true);

	}

	public void CancelCamTracking() {
		
		// Refused while a panel animation runs or page changes are protected.
		if (CPanel.uiAnimation > 0 || UIAssistant.ProtectChangePage) return;
		StopCoroutine("ICamTracking");

		UIAssistant.main.SetPanelVisible("cancel track btn", false);

		DOTween.Kill(camTarget);

		// Runs, in order, the actions of steps not yet reached; nothing runs if every action has
		// already run.
		if (lCamTrack.Count-1 >= curTrackInvokeIndex) {
			for (int i = curTrackInvokeIndex; i < lCamTrack.Count; i ++) {
				lCamTrack[i].action.Invoke();
			}
		}

		// isTracking stays true until this coroutine restores the joystick.
		StartCoroutine(ICancelCamTracking());
	}

	private System.Collections.IEnumerator ICancelCamTracking() {
		bool isWait = true;

		// Jumps to the final step's framing. The move takes a fixed 1 s, while the FOV tween uses
		// that step's movingTime.
		int lastIndex = lCamTrack.Count-1;

		float moveTime = 1;

		if (lCamTrack[lastIndex].targetPos) {
			yield return 0;

			camTarget.DOMove(lCamTrack[lastIndex].targetPos.position, moveTime)
				.SetEase(Ease.Linear)
				.OnComplete(()=>isWait = false);

			SetFOVTween(null,  lCamTrack[lastIndex].movingTime, lCamTrack[lastIndex].fieldOfView);

			if (lCamTrack[lastIndex].camDataIndex != -1)
				ChangeCamRotate(lCamTrack[lastIndex].camDataIndex);

			while (isWait) yield return 0;
		}

		JoysticVisible(true);
		isTracking = false;
	}

	/// <summary>
	/// Shows or hides the control panel and cancels continuous movement either way. On show it
	/// restores the current preset and snaps both rotations with no tween.
	/// </summary>
	public void JoysticVisible(bool b) {
		UIAssistant.main.SetPanelVisible("Control Panel", b);
		SessionManager.main.CancelContinuMove();
		if (b) {
			//다시 시작할때


			isTopView = false;
			changeViewModeBtnBG.color = Color.white;


			cameraDataManager.topDownData = cameraData[curCamDataIndex];
			cameraDataManager.topDownData.pos.newDistance = defaultCamDistant;
			camControl.SetCameraType(desiredCamType);


			DOTween.Kill(joysticRotate);
			joysticRotate.localRotation = Quaternion.Euler(0,0, -curCamDataIndex * 90);

			DOTween.Kill(minimapRotate);
			minimapRotate.localRotation = Quaternion.Euler(0,0, -curCamDataIndex * 90);
		}
	}

	public bool ProtectUserControl {
		get {
			return isTracking;
		}
	}

	/// <summary>
	/// Moves the target to its parent's origin over 0.5 s. Returning true makes ModeBtnClick pop
	/// this entry.
	/// </summary>
	private bool ResetCamtarget() {
		DOTween.Kill(camTarget);
		camTarget.DOLocalMove(Vector3.zero, 0.5f);
		return true;
	}

	public void ResetCamTargetPos() {
        ResetMinimapScrollRect();
		DOTween.Kill(camTarget);
		camTarget.DOLocalMove(Vector3.zero, 1.0f);
		// Also takes the reset entry off the mode stack, so the button shows the next entry or
		// hides.
		RemoveModeBtnAction(ResetCamtarget);
	}

	public void SetCameraTargetParent(Transform activeCharacter, Vector3 targetPos, bool isStart = false) {
		DOTween.Kill(camTarget);
		// With no character, the target detaches to this object's parent at targetPos and keeps
		// its world rotation, and any FOV tween stops.
		if (activeCharacter == null) {
			DOTween.Kill(mapCamera);
			Vector3 pos = targetPos;
			Quaternion rot = camTarget.rotation;

			camTarget.SetParent(this.mTrans.parent);
			camTarget.position = pos;
			camTarget.rotation = rot;
			return;
		}

		if (isStart) {
			SetFOVTween(null, 1.0f, tweenStartFOV);
		}

		// Centers the target on the character; with isStart, the FOV also tweens to tweenStartFOV
		// over 1 s.
		camTarget.SetParent(activeCharacter);
		camTarget.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Used as a stack: the last entry is the one the button shows and runs.
	/// </summary>
	private List<ModeAction> lModeAction = new List<ModeAction>();

	public void ModeBtnClick() {
		if (ProtectUserControl) return;

		if (lModeAction.Count <= 0) return;

		ModeAction mAction = lModeAction[lModeAction.Count-1] ;
		// An action that returns false stays on the stack and can run again.
		if (mAction.action()) {
			lModeAction.RemoveAt(lModeAction.Count-1);

			if (lModeAction.Count > 0) {
				SetActionButton(lModeAction[lModeAction.Count-1].modeSprite);
			} else {
				SetActionButton(null);
			}
		}
	}

	/// <summary>
	/// Null hides the button: scale zero, no sprite, button disabled. The same sprite again is a
	/// no-op. A new sprite pops in over 0.5 s, and the button is enabled only when that scale
	/// finishes.
	/// </summary>
	private void SetActionButton(Sprite s) {
		if (s == null) {
			DOTween.Kill(modeBtnImageTrans);
			modeBtnImageTrans.localScale = Vector3.zero;
			modeBtnImage.sprite = null;
			modeBtn.enabled = false;
			return;
		}

		if (modeBtnImage.sprite == s) return;

		DOTween.Kill(modeBtnImageTrans);
		modeBtnImageTrans.localScale = Vector3.zero;

		modeBtnImageTrans
			.DOScale(Vector3.one, 0.5f)
			.OnComplete(()=> modeBtn.enabled = true);

		modeBtnImage.sprite = s;
	}

	public void RegistModeBtnAction(System.Func<bool> action, Sprite modeSprite) {

		// Delegates compare by target and method, so registering the same method again moves its
		// entry to the top.
		lModeAction.RemoveAll((x)=>x.action == action);
		lModeAction.Add(new ModeAction(action, modeSprite));

		SetActionButton(modeSprite);
	}

	public void RemoveModeBtnAction(System.Func<bool> action) {
		lModeAction.RemoveAll((x)=>x.action == action);

		if (lModeAction.Count > 0) {
			SetActionButton(lModeAction[lModeAction.Count-1].modeSprite);
		} else {
			SetActionButton(null);
		}
	}
	
}
