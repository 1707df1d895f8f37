/*
 * Drives a trap back and forth along a rail on its root's local x axis; for vertical travel the
 * root is turned 90 degrees. SetPlatform sizes and centres the rail at start and whenever the
 * direction or either move count is set. MovePlatform waits for the game to start and for
 * startDelay, then makes a first leg covering one side's tiles only. After that it loops forever:
 * move to target, wait platformChangeDelay, then reverse over the full span. isPauseUpdate, set by
 * PauseAction and ResumeAction, holds both the loop and the movement at each check.
 */
using UnityEngine;
using System.Collections;

public class MovingTrap : MonoBehaviour, IActionBase
{
    public enum Direction
    {
        Horizontal,
        Vertical
    }

    [HideInInspector]
    public Direction _mDirection;
    [AdvancedInspector.Inspect]
    public Direction movingDirection
    {
        get
        {
            return _mDirection;
        }

        set
        {
            _mDirection = value;

            SetPlatform();
        }
    }

    public float startDelay = 0f;

    public float moveSpeed = 4F;
    public bool movePositive = true;
    public float platformChangeDelay = 0.3f;

    [SerializeField]
	[HideInInspector]
	private int _positiveMoves;
	[SerializeField]
	[HideInInspector]
	private int _negativeMoves;

	[SerializeField] Transform rail;
	[SerializeField] Transform root;

	[SerializeField] Transform mTrap;

	[AdvancedInspector.Inspect]
	public int positiveMoves
	{
		get
		{
			return _positiveMoves;
		}

		set
		{
			_positiveMoves = value;

			SetPlatform();
		}
	}

	[AdvancedInspector.Inspect]
	public int negativeMoves
	{
		get
		{
			return _negativeMoves;
		}

		set
		{
			_negativeMoves = value;

			SetPlatform();
		}
	}

	Vector3 target;

    public bool isPauseUpdate= false;

	[SerializeField] MyMinimapItem minimapItem;

	void Awake()
	{
		if (!minimapItem)
		{
			minimapItem= GetComponent<MyMinimapItem>();
			if (!minimapItem)
			{
				minimapItem= gameObject.AddComponent<MyMinimapItem>();
			}
		}

		minimapItem.mIconType= MinimapIconType.Trap;

		minimapItem.minfo.Target= mTrap;
        minimapItem.minfo.Color = new Color(0.9996f, 0.44296f, 0.44296f);

    }

    // Use this for initialization
    void Start ()
    {
        SetPlatform();
        StartCoroutine(MovePlatform());
    }

	IEnumerator MovePlatform()
    {
		while (!SessionManager.main.startGame)
			yield return 0;

		yield return new WaitForSeconds(startDelay);

		// The first leg moves from the start position by one side's count only; later legs use the
		// full span. Example: positiveMoves 2 and negativeMoves 1 give +2 tiles, then -3, then +3,
		// and so on.
		float targetX= mTrap.localPosition.x;

		if (movePositive)
		{
			targetX+= positiveMoves * PatternSettings.tiledSize;
            movePositive= false;
		}
		else
		{
			targetX-= negativeMoves * PatternSettings.tiledSize;
            movePositive= true;
		}

        target = new Vector3(targetX, mTrap.localPosition.y, mTrap.localPosition.z);

        while (true)
        {
            while (isPauseUpdate)
                yield return 0;
            
            yield return StartCoroutine(MoveToTarget(target));
            
            while (isPauseUpdate)
                yield return 0;
            
            yield return new WaitForSeconds(platformChangeDelay);
            
            ChangePlatformDirection();
        }
    }

    IEnumerator MoveToTarget(Vector3 target)
    {
        float sqrRemainingDistance = (mTrap.localPosition - target).sqrMagnitude;

        // MoveTowards never overshoots, so the loop ends when the trap reaches the target; the
        // final assignment removes any remaining float difference.
        while (sqrRemainingDistance > float.Epsilon)
        {
            while (isPauseUpdate)
                yield return 0;
            
            mTrap.localPosition = Vector3.MoveTowards(mTrap.localPosition, target, moveSpeed * Time.deltaTime);
            
            sqrRemainingDistance = (mTrap.localPosition - target).sqrMagnitude;
            
            yield return null;
        }
        mTrap.localPosition = target;
        AudioAssistant.Shot("Keymatch");
    }

    void ChangePlatformDirection()
    {
        // Runs while the trap sits exactly on the previous target, so each new leg spans the whole
        // rail from one end to the other.
        float targetX = mTrap.localPosition.x;
        if (movePositive)
        {
            targetX += (positiveMoves + negativeMoves) * PatternSettings.tiledSize;
            movePositive = false;
        }
        else
        {
            targetX -= (positiveMoves + negativeMoves) * PatternSettings.tiledSize;
            movePositive = true;
        }

        target = new Vector3(targetX, mTrap.localPosition.y, mTrap.localPosition.z);
    }

	private void SetPlatform()
	{
		// Set Direction
		if (movingDirection == Direction.Horizontal)
			root.localRotation = Quaternion.identity;
		else
			root.localRotation = Quaternion.Euler(0,90,0);

		// Set Scale
		rail.localScale = new Vector3((positiveMoves + negativeMoves) * 1.35f, rail.localScale.y, rail.localScale.z);

		// Set Move Range
		if (negativeMoves > positiveMoves)
		{
			rail.localPosition = new Vector3(-(negativeMoves - positiveMoves) * PatternSettings.tiledSize * 0.5f, 0, 0);
		}
		else
		{
            rail.localPosition = new Vector3((positiveMoves - negativeMoves) * PatternSettings.tiledSize * 0.5f, 0, 0);
		}
	}




	public void PauseAction()
    {
        isPauseUpdate = true;
    }

	public void ResumeAction()
    {
        isPauseUpdate = false;
    }

	public void DeActiveAction()
    {
	}

	public void ActiveAction()
    {
	}

	public void SwitchAction()
    {
    }
}
