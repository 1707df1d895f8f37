/*
 * Moves a character one tile per step and keeps its tile claims in line with it. AttemptMove casts
 * for a barrier and checks the target tile, Move starts SmoothMovement, and when that ends
 * GroundCheck stands it on the tile, whose tag may chain a forced AttemptMove. moveToken is the
 * shared cancel signal: Move, SetDead and the subclass resets increment it, and SmoothMovement and
 * IFall stop at their next frame once their token no longer matches. Subclasses react through the
 * virtual hooks OnBarrier, OnMoveEnd, OnForcedMove, OnLifeLost and Died.
 */
using System.Collections;
using UnityEngine;

namespace WELROZO
{
    /// <summary>
    /// Base mover of the player and the enemies, the way MovableObjectBase moves: a barrier box
    /// cast, a claim on the target tile, a smooth step, then CheckGround (a line cast down that
    /// parents it to the tile and applies the tile's effect). A trigger tagged damageTag costs a
    /// life unless invincible; no lives left, or no ground under it, means death.
    /// </summary>
    public class WELROZOCharacterController : MonoBehaviour, IMyCharacterBase
    {
        /// <summary>
        /// Here the style only picks the path and animation: the JUMP styles, and any climb, arc
        /// and trigger Jump, while the WALK styles go straight and trigger Walk.
        /// </summary>
        public enum MovementStyle
        {
            TILED_WALK,
            TILED_JUMP,
            CONTINUOS_WALK,
            CONTINUOS_JUMP
        }

        public MovementStyle movementStyle = MovementStyle.TILED_JUMP;
        [HideInInspector]
        public Transform mTrans;
        [HideInInspector]
        public bool activate;
        public bool invincible;
        [HideInInspector]
        public Transform target;
        /// <summary>
        /// idle goes false when a step starts and true again only when GroundCheck finds ground, so
        /// it stays false through a fall; isMovementProcess is true only while a step's coroutine
        /// runs, or the player's hit wait.
        /// </summary>
        [HideInInspector]
        public bool idle = true;
        [HideInInspector]
        public bool isMovementProcess;
        public Animator myAnimator;
        [HideInInspector]
        public BoxCollider boxCollider;
        public LayerMask barrierLayerMask;
        public LayerMask groundLayerMask;
        [System.NonSerialized]
        public IEnemyAttackRange eRange;
        public int lives = 1;
        public float moveTime = 0.25f;
        public float jumpHeight = 0.5f;
        public bool canClimb = true;
        /// <summary>
        /// A height change above this counts as a climb, allowed only with canClimb and at most one
        /// tile plus 0.01 high.
        /// </summary>
        public float climbTolerance = 1f;
        public float hurtInvincibleTime = 1f;
        public string damageTag = "Damage";
        [SerializeField]
        protected Vector3 barrierCheckSize = new Vector3(0.4f, 1.5f, 0.4f);
        [HideInInspector]
        public GroundCollider previousGround;

        protected GameObject mGo;
        /// <summary>
        /// The tile it stands on and is parented to; targetGroundCollider is the tile claimed for
        /// the step under way, and ReleaseGround frees both.
        /// </summary>
        protected GroundCollider parentGroundCollider;
        protected GroundCollider targetGroundCollider;
        /// <summary>
        /// prevHorizontal and prevVertical keep the last started step so a ChangeDirection tile can
        /// reverse it.
        /// </summary>
        protected int horizontal, vertical, prevHorizontal, prevVertical;
        protected bool isDead;
        protected bool allowFall;
        protected bool forcedMove;
        protected int moveToken;
        /// <summary>
        /// Sliding tiles overwrite moveTime for one step; it is restored from this after a finished
        /// step and after a refused attempt.
        /// </summary>
        protected float originalMoveTime;

        private float hurtEnd;
        private float shieldEnd;
        /// <summary>
        /// The ground line runs from 1.7 tiles above a point to 1.7 tiles below it, so tiles up to
        /// that far above or below are found.
        /// </summary>
        private readonly Vector3 gOffset = new Vector3(0, PatternSettings.tiledSize * 1.7f, 0);

        protected virtual void Awake()
        {
            mTrans = transform;
            mGo = gameObject;
            boxCollider = GetComponent<BoxCollider>();
            if (!myAnimator)
                myAnimator = GetComponentInChildren<Animator>();
            // A zero mask falls back to the layer of that name; if no such layer exists, LayerBit
            // gives 0 and the mask stays empty.
            if (groundLayerMask.value == 0)
                groundLayerMask = LayerBit("Ground");
            if (barrierLayerMask.value == 0)
                barrierLayerMask = LayerBit("Barrier");
            originalMoveTime = moveTime;
        }

        private static int LayerBit(string layerName)
        {
            int l = LayerMask.NameToLayer(layerName);
            return l < 0 ? 0 : 1 << l;
        }

        protected virtual void Update()
        {
            // Ends only a timed shield from Shield; shieldEnd 0 means none runs, so invincibility
            // set through SetActive stays.
            if (shieldEnd > 0f && Time.time >= shieldEnd)
            {
                shieldEnd = 0f;
                invincible = false;
            }
        }

        public virtual void SetActive(bool b, bool invincible)
        {
            activate = b && !isDead;
            this.invincible = invincible;
            shieldEnd = 0f;
        }

        /// <summary>Invincible for the given seconds.</summary>
        protected void Shield(float time)
        {
            invincible = true;
            shieldEnd = Time.time + time;
        }

        protected void Anim(string trigger)
        {
            if (myAnimator)
                myAnimator.SetTrigger(trigger);
        }

        protected virtual void OnTriggerEnter(Collider other)
        {
            if (!activate || isDead || !other.CompareTag(damageTag))
                return;
            // A damage collider that is itself or one of its children does not hurt it.
            for (Transform t = other.transform; t; t = t.parent)
            {
                if (t == mTrans)
                    return;
            }
            Bullet b = other.GetComponent<Bullet>();
            if (b)
                b.Despawn();
            Damage();
        }

        /// <summary>Costs a life unless invincible or just hurt; the last one kills.</summary>
        public void Damage()
        {
            // hurtEnd gives a grace time: with lives 2 and hurtInvincibleTime 1, a hit at 0 s
            // leaves 1 life and a second hit at 0.5 s is ignored.
            if (isDead || invincible || Time.time < hurtEnd)
                return;
            hurtEnd = Time.time + hurtInvincibleTime;
            lives = Mathf.Max(0, lives - 1);
            OnLifeLost();
            if (lives > 0)
            {
                Anim("Hit");
                return;
            }
            SetDead();
            Anim("Die");
            Died(false);
        }

        protected virtual void OnLifeLost()
        {
        }

        /// <summary>Called once when it dies (fell: no ground under it).</summary>
        protected virtual void Died(bool fell)
        {
        }

        /// <summary>Called when a move (or hit) ends and no tile drives it further.</summary>
        protected virtual void OnMoveEnd()
        {
        }

        /// <summary>What a step into a barrier does (the player smashes).</summary>
        protected virtual void OnBarrier(RaycastHit hit)
        {
        }

        protected virtual void OnForcedMove()
        {
        }

        protected void SetDead()
        {
            isDead = true;
            activate = false;
            idle = false;
            isMovementProcess = false;
            // The new token stops any running step or fall; with the collider off, no more
            // triggers reach it and casts of others pass through it.
            moveToken++;
            if (parentGroundCollider)
                previousGround = parentGroundCollider;
            ReleaseGround();
            if (boxCollider)
                boxCollider.enabled = false;
        }

        protected void ReleaseGround()
        {
            Release(parentGroundCollider);
            Release(targetGroundCollider);
            parentGroundCollider = null;
            targetGroundCollider = null;
        }

        private void Release(GroundCollider gc)
        {
            // Frees the tile only if this character holds it, so a tile another one has claimed
            // stays theirs.
            if (gc && object.ReferenceEquals(gc.occupant, this))
                gc.SetOccupied(null);
        }

        protected void Face(int h, int v)
        {
            if (h > 0)
                mTrans.rotation = Quaternion.Euler(0, 90, 0);
            else if (h < 0)
                mTrans.rotation = Quaternion.Euler(0, -90, 0);
            else if (v > 0)
                mTrans.rotation = Quaternion.identity;
            else if (v < 0)
                mTrans.rotation = Quaternion.Euler(0, 180, 0);
        }

        protected GroundCollider FindGround(Vector3 pos)
        {
            RaycastHit hit;
            if (Physics.Linecast(pos + gOffset, pos - gOffset, out hit, groundLayerMask))
                return hit.collider.GetComponent<GroundCollider>();
            return null;
        }

        /// <summary>
        /// One tile in (horizontal, vertical): false when a barrier, an occupied tile, a too high
        /// step or (unless allowFall) a missing ground refuses it.
        /// </summary>
        protected bool AttemptMove()
        {
            if (isDead || (horizontal == 0 && vertical == 0))
                return false;

            Face(horizontal, vertical);
            Vector3 dir = new Vector3(horizontal, 0, vertical);
            Vector3 start = mTrans.position;
            // Its own collider is off during the cast; a death during the attempt, as when a step
            // completes within its first frame and finds no ground, keeps it off afterwards.
            bool colliderOn = boxCollider.enabled;
            boxCollider.enabled = false;

            bool moved = false;
            RaycastHit hit;
            // Physics.BoxCast takes half extents, so the default box is 0.8 x 3 x 0.8; raising the
            // centre by its half height plus 0.05 puts its bottom just above the feet.
            Vector3 castCenter = start + Vector3.up * (barrierCheckSize.y + 0.05f);
            if (Physics.BoxCast(castCenter, barrierCheckSize, dir, out hit, Quaternion.identity, PatternSettings.tiledSize, barrierLayerMask))
            {
                OnBarrier(hit);
            }
            else
            {
                Vector3 end = start + dir * PatternSettings.tiledSize;
                GroundCollider gc = FindGround(end);
                if (gc)
                {
                    // With climbTolerance 0.5 and tiledSize 1, a surface 0.3 higher is a plain
                    // step, 0.8 higher a climb with a jump, and 1.5 higher is refused.
                    Vector3 endPos = gc.mTrans.position + Vector3.up * gc.groundHeight;
                    float dy = endPos.y - start.y;
                    bool isClimb = Mathf.Abs(dy) > climbTolerance;
                    bool free = !gc.occupied || object.ReferenceEquals(gc.occupant, this);
                    if (free && (!isClimb || (canClimb && Mathf.Abs(dy) <= PatternSettings.tiledSize + 0.01f)))
                    {
                        Move(start, endPos, gc, isClimb);
                        moved = true;
                    }
                }
                else if (allowFall)
                {
                    // With no ground at the target it steps only when allowFall is set, and the
                    // GroundCheck at the step's end then makes it fall.
                    Move(start, end, null, false);
                    moved = true;
                }
            }

            if (!isDead)
                boxCollider.enabled = colliderOn;
            // A refused attempt also drops a sliding tile's speed, so the next step runs at the
            // normal time.
            if (!moved)
                moveTime = originalMoveTime;
            return moved;
        }

        private void Move(Vector3 start, Vector3 end, GroundCollider gc, bool isClimb)
        {
            // Moving it from the tile's transform to the tile's parent stops a moving tile from
            // carrying it during the step.
            if (mTrans.parent)
                mTrans.SetParent(mTrans.parent.parent);
            targetGroundCollider = gc;
            StartCoroutine(SmoothMovement(start, end, isClimb, ++moveToken));
        }

        private IEnumerator SmoothMovement(Vector3 start, Vector3 end, bool isClimb, int token)
        {
            idle = false;
            isMovementProcess = true;
            if (targetGroundCollider)
                targetGroundCollider.SetOccupied(this);

            bool jump = isClimb || movementStyle == MovementStyle.TILED_JUMP || movementStyle == MovementStyle.CONTINUOS_JUMP;
            Anim(jump ? "Jump" : "Walk");
            prevHorizontal = horizontal;
            prevVertical = vertical;

            float t = 0f;
            while (t < 1f)
            {
                // Max keeps a zero moveTime from dividing by zero; with moveTime 0.25 and 0.02 s
                // frames, t rises by 0.08 a frame (about 13 frames), and the sine arc peaks at
                // jumpHeight when t is 0.5.
                t = Mathf.Min(1f, t + Time.deltaTime / Mathf.Max(0.01f, moveTime));
                Vector3 p = Vector3.Lerp(start, end, t);
                if (jump)
                    p.y += Mathf.Sin(t * Mathf.PI) * jumpHeight;
                mTrans.position = p;

                // The tile left behind is freed only past the halfway point.
                if (t > 0.5f && parentGroundCollider)
                {
                    previousGround = parentGroundCollider;
                    Release(parentGroundCollider);
                    parentGroundCollider = null;
                }

                // The last frame skips the yield, so the step ends in that same frame; the token
                // check after each yield drops a step that was cancelled meanwhile.
                if (t < 1f)
                {
                    yield return null;
                    if (token != moveToken)
                        yield break;
                }
            }

            moveTime = originalMoveTime;
            isMovementProcess = false;
            // GroundCheck is true when a tile chained another step, so OnMoveEnd runs only once it
            // has come to rest.
            if (!GroundCheck() && !isDead)
                OnMoveEnd();
        }

        public void CheckGround()
        {
            GroundCheck();
        }

        /// <summary>
        /// Stands on the tile below and applies its effect; true when the tile drove it into a
        /// further move. No ground below: it falls.
        /// </summary>
        protected bool GroundCheck()
        {
            if (isDead)
                return false;

            bool colliderOn = boxCollider.enabled;
            boxCollider.enabled = false;
            GroundCollider gc = FindGround(mTrans.position);
            boxCollider.enabled = colliderOn;

            if (!gc)
            {
                Falling();
                return false;
            }

            idle = true;
            PlaceOn(gc);

            bool continueMove = false;
            // ChangeDirection sends it back the way it came: arriving with (1, 0), it steps (-1,
            // 0).
            if (gc.CompareTag("ChangeDirection"))
            {
                horizontal = -prevHorizontal;
                vertical = -prevVertical;
                continueMove = true;
            }
            else if (gc.CompareTag("SlidingPlatform"))
            {
                // The tile's IDriveableTile sets direction and move time; the time holds for that
                // one step.
                IDriveableTile drive = gc.levelTile ? gc.levelTile.GetComponent<IDriveableTile>() : null;
                if (drive != null)
                {
                    horizontal = drive.GetHorizontal();
                    vertical = drive.GetVertical();
                    moveTime = drive.GetMoveSpeed();
                    continueMove = true;
                }
            }
            else if (gc.CompareTag("ButtonTile"))
            {
                ISwitchable sw = gc.levelTile ? gc.levelTile.GetComponent<ISwitchable>() : null;
                if (sw != null)
                    sw.SwitchOn();
            }

            // If the chained step is refused, it ends here as at rest, and the caller's OnMoveEnd
            // runs.
            if (continueMove && (horizontal != 0 || vertical != 0))
            {
                forcedMove = true;
                OnForcedMove();
                if (AttemptMove())
                    return true;
            }
            moveTime = originalMoveTime;
            return false;
        }

        /// <summary>Parents it to the tile, stands it on the surface and claims the tile.</summary>
        protected void PlaceOn(GroundCollider gc)
        {
            if (parentGroundCollider && parentGroundCollider != gc)
            {
                previousGround = parentGroundCollider;
                Release(parentGroundCollider);
            }
            if (targetGroundCollider && targetGroundCollider != gc)
                Release(targetGroundCollider);
            targetGroundCollider = null;
            parentGroundCollider = gc;
            if (!previousGround)
                previousGround = gc;

            mTrans.SetParent(gc.mTrans);
            mTrans.position = gc.mTrans.position + Vector3.up * gc.groundHeight;
            if (!gc.occupied)
                gc.SetOccupied(this);
        }

        public void Falling()
        {
            if (isDead)
                return;
            SetDead();
            // SetDead has already incremented moveToken, so IFall gets the fresh value and stops
            // only if a later reset increments it again.
            StartCoroutine(IFall(moveToken));
        }

        private IEnumerator IFall(int token)
        {
            // t counts seconds, so it drops 10 units a second for about one second before
            // Died(true).
            for (float t = 0f; t < 1f; t += Time.deltaTime)
            {
                mTrans.position += Vector3.down * (10f * Time.deltaTime);
                yield return null;
                if (token != moveToken)
                    yield break;
            }
            Died(true);
        }

        public string GetTag()
        {
            return mGo.tag;
        }
    }
}
