/*
 * Moves a grid-bound object one tile at a time when it is pushed, and lets the tiles under it
 * chain further moves. Hit picks a direction away from the player and calls AttemptMove.
 * AttemptMove checks for a barrier and a free ground tile, then starts SmoothMovement. That
 * coroutine ends in CheckGround, which reparents the object to the ground below, claims that tile,
 * reacts to its tag and may call AttemptMove again. Sliding and direction-changing tiles repeat
 * this cycle until a move is refused. Tile occupancy is held through GroundCollider.SetOccupied on
 * the start and target tiles.
 */
using UnityEngine;
using System.Collections;
using WELROZO;

public class MovableObjectBase : MonoBehaviour, IMyCharacterBase, ISmashable
{
	protected Transform mTrans;

	[HideInInspector]
	public BoxCollider boxCollider;

	/// <summary>
	/// Half of the vertical span of the ground linecasts: each cast runs from this far above a
	/// point to this far below it, plus groundOffset.
	/// </summary>
	[SerializeField] Vector3 gOffset = new Vector3(0, PatternSettings.tiledSize * 1.7f, 0);

	/// <summary>
	/// Height difference in world units above which a move counts as a climb. With 1.0, stepping
	/// from y 0 to a tile surface at y 1.5 is a climb, and it is refused unless canClimb is set.
	/// </summary>
	[SerializeField] float climbTolerance = 1.0f;


	protected Rigidbody rb;

	protected int horizontal = 0; //Used to store the horizontal move direction.
	protected int vertical = 0; //Used to store the vertical move direction.

	/// <summary>
	/// Direction of the last started or refused move; ChangeDirection tiles reverse it to pick the
	/// next move.
	/// </summary>
	protected int prevHorizontal = 0;
	protected int prevVertical = 0;

	protected Transform parent;

	protected bool onMovingPlatform = false;
	protected bool onSlidingGround = false;

	[HideInInspector]
	public GroundCollider previousGround;
	protected GroundCollider parentGroundCollider;

	[SerializeField] Vector3 barrierCheckSBox;

	[SerializeField] Vector3 groundOffset;

	public LayerMask barrierLayerMask;
	public LayerMask groundLayerMask;
	public bool canClimb;

	[SerializeField] Animator myAnimator;

    private GameObject mGo;
	// Use this for initialization
	protected virtual void Awake ()
	{
		mTrans= transform;
        mGo = gameObject;
		rb= GetComponent<Rigidbody>();
		boxCollider= GetComponent<BoxCollider>();

		// Set here at runtime, so any serialized value for barrierCheckSBox is replaced before the
		// first box cast uses it as half extents.
		barrierCheckSBox= new Vector3(1.5f, 5, 1);


	}

	// Use this for initialization
	protected virtual void Start () {

		CheckGround();
		// Saved so moveTime can be restored after jumps and slides change it.
		originalMoveTime= moveTime;
	}

	/// <summary>
	/// Tries one tile step in the current horizontal/vertical direction and returns true only when
	/// SmoothMovement was started. Every refused path puts the object back under its former parent
	/// p.
	/// </summary>
	private bool AttemptMove()
	{
		bool success = false;

        Transform p = mTrans.parent;
        GroundCollider pgc = mTrans.parent.GetComponent<GroundCollider>();

		// Detaches from the ground tile while the checks run; each refusal branch reparents to p.
		mTrans.SetParent(mTrans.parent.parent);

        Vector3 end= new Vector3(horizontal * PatternSettings.tiledSize, 0, vertical * PatternSettings.tiledSize);

        // Rotate
        if (horizontal> 0)
            mTrans.rotation= Quaternion.Euler(new Vector3(0, 90, 0));
        else if (horizontal< 0)
            mTrans.rotation= Quaternion.Euler(new Vector3(0, -90, 0));

        // Checked after the horizontal case, so when both axes are set the vertical facing wins,
        // and the box cast uses that facing.
        if (vertical> 0)
            mTrans.rotation= Quaternion.identity;
        else if (vertical < 0)
            mTrans.rotation= Quaternion.Euler(new Vector3(0, -180, 0));

        RaycastHit hit;
	
		// Disabled during the casts so they do not report this object's own collider; it is
		// re-enabled before every return.
		boxCollider.enabled= false;

        // Check Barrier
		if (!Physics.BoxCast(mTrans.position, barrierCheckSBox, mTrans.forward, out hit, mTrans.rotation, PatternSettings.tiledSize, barrierLayerMask)) {
			// Check Ground
			if (OccupyMoveToTile(end)) {

				Vector3 start= mTrans.position;
				Vector3 endPos= (mTrans.position + end);

				if (pgc)
					pgc.bCollider.enabled= false;

				bool hasTargetGround= false;

				if (targetGroundCollider)
				{
					GroundCollider gc = targetGroundCollider;
					if (gc)
					{
						// The destination becomes the target tile's surface rather than the flat
						// offset, so height differences between tiles become part of the move.
						endPos= gc.mTrans.position + Vector3.up * gc.groundHeight;
						hasTargetGround= true;
					}
				}

				if (pgc)
					pgc.bCollider.enabled= true;

				// OccupyMoveToTile also returns true when no ground lies under the destination,
				// leaving targetGroundCollider null. That case is refused here, and it resets
				// slide state and moveTime itself because it returns before the common cleanup.
				if (!hasTargetGround)
				{
					mTrans.SetParent(p);

					onSlidingGround= false;
					onMovingPlatform= false;
					moveTime= originalMoveTime;

					prevHorizontal	= horizontal;
					prevVertical	= vertical;

					boxCollider.enabled= true;

					if (targetGroundCollider)
						targetGroundCollider= null;

					return false;
				}

				bool isClimb= climbTolerance < Mathf.Abs(start.y - endPos.y);

				if (!canClimb && isClimb)
				{
					success= false;

					mTrans.SetParent(p);

					onSlidingGround= false;
					onMovingPlatform= false;

					prevHorizontal= horizontal;
					prevVertical	= vertical;

				}
				else
				{
                    // can walk
					StartCoroutine(SmoothMovement(mTrans.position, endPos, isClimb));
					success= true;
				}
			} else {

				// The target tile is occupied by another object

				mTrans.SetParent(p);

				// Clearing the direction stops any slide chain, and the position snaps back to the
				// current tile at playerYOffset above it.
				horizontal= 0;
				vertical= 0;

				if (myAnimator)       
					myAnimator.SetTrigger("Idle");

				mTrans.position= mTrans.parent.position + new Vector3(0, PatternSettings.playerYOffset, 0);
			}
		} else {

			mTrans.SetParent(p);

			horizontal= 0;
			vertical= 0;
			
			if (myAnimator)       
				myAnimator.SetTrigger("Idle");

			mTrans.position= mTrans.parent.position + new Vector3(0, PatternSettings.playerYOffset, 0);

			success= false;
		}

		if (targetGroundCollider)
			targetGroundCollider= null;

        boxCollider.enabled= true;

		// A refused move also ends a slide, so the next push walks at the normal speed.
		if (!success) {
			onSlidingGround= false;
			moveTime= originalMoveTime;
		}

		return success;
	}


	bool idle= false;
	bool isMovementProcess= false;

	[SerializeField] float moveTime;
	private float originalMoveTime;

	private string walkAnimationName;

    //Co-Routine for moving units from one space to next, takes a parameter end to specify where to move to.
    public IEnumerator SmoothMovement (Vector3 start, Vector3 end, bool isClimb)
	{
		AudioAssistant.Shot("Keydraw");

		idle= false;
		isMovementProcess= true;

		// Claims the target tile at once, so no other mover can pick it while this one travels.
		if (targetGroundCollider)
			targetGroundCollider.SetOccupied(this);

		// Slide steps keep the current animation. Otherwise a climb plays Jump and shortens the
		// step to 0.4 seconds, and a flat move triggers Walk unless it is already playing.
		if (!onSlidingGround)
		{
			if (canClimb && isClimb)
			{
				if (myAnimator)
				{
					myAnimator.SetBool("Walk", false);
					myAnimator.SetTrigger("Jump");
				}

				moveTime= 0.4f;
			}
			else if (myAnimator)
			{
				if (!myAnimator.GetCurrentAnimatorStateInfo(0).IsName(walkAnimationName))
					myAnimator.SetTrigger("Walk");
			}
		}

		onSlidingGround = false;
		onMovingPlatform = false;

		prevHorizontal = horizontal;
		prevVertical = vertical;

		AudioAssistant.Shot("Jump");

		Vector3 moveDirection = end - start;

		float t = 0.0f;
		// t advances by deltaTime/moveTime per frame. With moveTime 0.4 and a 60 fps frame of
		// about 0.0167 s, each frame adds about 0.042, so the step takes about 24 frames.
		float invmoveTime = 1f / moveTime;
		t = Time.deltaTime * invmoveTime;

		while (t < 1f)
		{
			mTrans.position= start + moveDirection * t;
            // Past the halfway point the old tile is released once, so another mover may claim it;
            // previousGround keeps a reference to it.
            if (t > 0.5f)
            {
                if (parentGroundCollider)
                {
                    previousGround = parentGroundCollider;
                    parentGroundCollider.SetOccupied(null);
                    parentGroundCollider = null;
                }
            }

			yield return null;

			t += Time.deltaTime * invmoveTime;
		}

		if (myAnimator)
			myAnimator.SetBool("Walk", false);

		if (((t - 1.0f) < Time.deltaTime * invmoveTime) && ((t - 1.0f) > 0.0f))
			mTrans.position= start + moveDirection * t;

		moveTime= originalMoveTime;

		// Lands on the new tile: reparents, claims it, snaps the position and may start the next
		// move.
		CheckGround();

		isMovementProcess= false;
	}

    protected virtual void OnGround(Transform ground) { }

	/// <summary>
	/// Finds the ground directly below with a vertical linecast and makes it the parent. The hit's
	/// tag decides what follows: MovingPlatform stops motion, ChangeDirection reverses the previous
	/// direction, SlidingPlatform takes direction and moveTime from the tile's IDriveableTile, and
	/// ButtonTile switches its level tile on. With no hit, the pending target tile is released.
	/// </summary>
	public void CheckGround()
	{
		Vector3 start= mTrans.position;

		boxCollider.enabled= false;

		RaycastHit hit;
        bool continueMove= false;

		if (Physics.Linecast(start + gOffset, start - gOffset - groundOffset, out hit, groundLayerMask))
		{
            idle = true;

			Transform t= hit.transform;

			mTrans.SetParent(t);
            OnGround(t);

			parentGroundCollider = t.GetComponent<GroundCollider>();

			// An existing occupant is not replaced.
			if (!parentGroundCollider.occupied)
            {
                parentGroundCollider.SetOccupied(this);
            }

			if (t.CompareTag("MovingPlatform"))
			{
				onMovingPlatform= true;

                horizontal= 0;
                vertical= 0;
			}
			else if (t.CompareTag("ChangeDirection"))
			{
				horizontal= prevHorizontal * -1;
                vertical= prevVertical * -1;

                continueMove= true;
            }
			else if (t.CompareTag("SlidingPlatform"))
			{
				GroundCollider gc= t.GetComponent<GroundCollider>();
				IDriveableTile driveArrowTile = gc.levelTile.GetComponent<IDriveableTile>();
                
                horizontal= driveArrowTile.GetHorizontal();
				vertical= driveArrowTile.GetVertical();

				continueMove= true;

                if (myAnimator)
					myAnimator.SetTrigger("Idle");

				onSlidingGround= true;

				moveTime= driveArrowTile.GetMoveSpeed();
			}
			else if (t.CompareTag("ButtonTile"))
			{
				GroundCollider gc= t.GetComponent<GroundCollider>();

				gc.levelTile.GetComponent<ISwitchable>().SwitchOn();
            }

			mTrans.position= mTrans.parent.position + new Vector3(0, PatternSettings.playerYOffset, 0);
		}
		else
		{
			Falling();

			if (targetGroundCollider)
			{
				targetGroundCollider.SetOccupied(null);
				targetGroundCollider= null;
			}
		}

		boxCollider.enabled= true;

		// Calling AttemptMove here chains moves. The chain stops when a move is refused, because a
		// refusal starts no SmoothMovement and so no further CheckGround.
		if (continueMove)
			AttemptMove();
	}

	protected GroundCollider targetGroundCollider;

	/// <summary>
	/// Looks for ground under the destination and stores it in targetGroundCollider. It returns
	/// false only when that tile is occupied; a missing tile returns true with a null target, which
	/// AttemptMove then refuses.
	/// </summary>
	bool OccupyMoveToTile(Vector3 end)
	{
		Vector3 endPos= (mTrans.position + end);

		boxCollider.enabled= false;

		RaycastHit hit;
		
		if (Physics.Linecast(endPos + gOffset, endPos - gOffset - groundOffset, out hit, groundLayerMask))
		{
			targetGroundCollider= hit.transform.GetComponent<GroundCollider>();

			if (!targetGroundCollider.occupied)
			{
				return true;
			}
			else
			{
				targetGroundCollider= null;
				return false;
			}
		}
		else
		{
			targetGroundCollider= null;
		}

		return true;
	}

	public void Hit(float delay)
	{
		// Ignored while a step is in progress.
		if (isMovementProcess) return;
		
		Vector3 dVec= mTrans.position - WELROZOPlayerController.main.mTrans.position;

		// Pushes along the axis with the larger offset from the player, with ties going to x.
		// Example: offset (2, 0, -3) gives the z axis with a negative sign, so vertical is -1.
		// Mathf.Sign returns 1 for 0, so a zero offset counts as positive.
		bool axisX = Mathf.Abs(dVec.x) >= Mathf.Abs(dVec.z);
		bool isPositive= axisX? (Mathf.Sign(dVec.x) > 0) : (Mathf.Sign(dVec.z) > 0);


		if (axisX) {
			if (isPositive)
			{
				horizontal= 1;
				vertical= 0;
			}
			else
			{
				horizontal= -1;
				vertical= 0;
			}
		}
		else
		{
			if (isPositive)
			{
				horizontal= 0;
				vertical= 1;
			}
			else
			{
				horizontal= 0;
				vertical= -1;
			}
		}

		AttemptMove();
	}

	public bool GetActive()
	{
		return true;
	}

	public void Falling()
	{
    }

	public string GetTag()
    {
        return mGo.tag;
    }
    public WELROZOCharacterController GetController()
    {
        return null;
    }
}
