/*
 * Turns a trap transform in 45-degree steps around its local Y axis on a timed loop and registers
 * the object on the minimap as a trap. Start launches the loop coroutine when isAutoStart is set;
 * otherwise the first SwitchOn launches it, and later calls only clear the pause flag. The
 * coroutine waits for the session to start, then for startDelayTime, then repeatedly plays one
 * rotation tween and waits interval seconds. Outside play mode, the chosen initial direction is
 * written straight into the trap's rotation.
 */
using System.Collections;
using AdvancedInspector;
using DG.Tweening;
using WELROZO;
using UnityEngine;

public class RotateTrap : LevelTiles, ISwitchable, IActionBase {
	/// <summary>
	/// Eight directions 45 degrees apart; _InspectorUpdate maps them in order to Y angles 0, 45, 90
	/// … 315, always with Z at 90.
	/// </summary>
	public enum InitalRotate {
		Up,
		UpRight,
		Right,
		RightDown,
		Down,
		DownLeft,
		Left,
		LeftUp,
	}

	[SerializeField] InitalRotate iR;
	[SerializeField] Transform trap;
	[SerializeField] float interval = 2f;
	[SerializeField] float ratateSpeedTime = .7f;
	/// <summary>
	/// Each step turns RotateAngle times this value, so 2 gives 90 degrees per step and a negative
	/// value turns the other way.
	/// </summary>
	[SerializeField] int rotateAngleStep = 1;
	private const float RotateAngle = 45f;

	public float startDelayTime = 0f;
	public bool isAutoStart;

	bool isPauseUpdate = false;
	bool isStarted = false;
	[SerializeField] MyMinimapItem minimapItem;

	protected override void Awake() {
		base.Awake();

		// Uses a component on the same object, or adds one, so minimapItem is never null when the
		// fields below are set.
		if (!minimapItem) {
			minimapItem = GetComponent<MyMinimapItem>();

			if (!minimapItem) {
				minimapItem = gameObject.AddComponent<MyMinimapItem>();
			}
		}
		minimapItem.mIconType = MinimapIconType.Trap;
		minimapItem.minfo.Target = mTrans;
		minimapItem.minfo.Color = new Color(255 / 255f, 133 / 255f, 133 / 255f);
	}

	protected override void Start() {
		base.Start();
		AssignParts();
		if (isAutoStart) {
			StartCoroutine(IAnimateSpike());
		}
	}

	IEnumerator IAnimateSpike() {
		// Set before the first yield, so a SwitchOn in the same frame resumes rather than starting
		// a second loop.
		isStarted = true;
		bool loop = true;

		//최초 게임 시작 전 시작 방지
		while (!SessionManager.main.startGame) {
			yield return 0;
		}

		yield return new WaitForSeconds(startDelayTime);

		while (loop) {
			// The pause flag is only checked between steps, so a tween already playing runs to its
			// end.
			while (isPauseUpdate) {
				yield return 0;
			}

			//게임중에만 효과음을 재생시키자
			if (SessionManager.main.startGame)
				AudioAssistant.Shot("Spikeup");

			bool isWait = true;
			// The target is the current angle plus the step: from Y 90 with step 1 it tweens to Y
			// 135 over ratateSpeedTime seconds.
			trap.DOLocalRotate(trap.localEulerAngles + Vector3.up * (RotateAngle * rotateAngleStep), ratateSpeedTime).
				OnComplete(() => { isWait = false; });

			while (isWait)
				yield return 0;

			yield return new WaitForSeconds(interval);
		}
	}

	void _InspectorUpdate() {
		if (trap) {
			switch (iR) {
				case InitalRotate.Up:
					trap.localRotation = Quaternion.Euler(0, 0, 90);
					break;
				case InitalRotate.UpRight:
					trap.localRotation = Quaternion.Euler(0, RotateAngle, 90);
					break;
				case InitalRotate.Right:
					trap.localRotation = Quaternion.Euler(0, 90, 90);
					break;
				case InitalRotate.RightDown:
					trap.localRotation = Quaternion.Euler(0, 135, 90);
					break;
				case InitalRotate.Down:
					trap.localRotation = Quaternion.Euler(0, 180, 90);
					break;
				case InitalRotate.DownLeft:
					trap.localRotation = Quaternion.Euler(0, 225, 90);
					break;
				case InitalRotate.Left:
					trap.localRotation = Quaternion.Euler(0, 270, 90);
					break;
				case InitalRotate.LeftUp:
					trap.localRotation = Quaternion.Euler(0, 315, 90);
					break;
			}
		}
	}

	/// <summary>
	/// While playing this returns at once, so the initial direction is applied only in edit mode.
	/// </summary>
	public override void InspectorUpdate() {
		if (Application.isPlaying) {
			return;
		}
		_InspectorUpdate();
		base.InspectorUpdate();
	}

	public override void Initialize() {
		base.Initialize();

		AssignParts();
	}

	void AssignParts() {
		InspectorUpdate();
	}

	#region IPatern Implement

	/// <summary>
	/// The first call starts the loop; later calls undo PauseAction.
	/// </summary>
	public void SwitchOn() {
		if (!isStarted)
			StartCoroutine(IAnimateSpike());
		else
			ResumeAction();
	}

	#region IActionBase Implement

	public void PauseAction() {
		isPauseUpdate = true;
	}

	public void ResumeAction() {
		isPauseUpdate = false;
	}

	public void DeActiveAction() {
		;
	}

	public void ActiveAction() {
		;
	}

	public void SwitchAction() {
		;
	}
	#endregion
	#endregion
}
