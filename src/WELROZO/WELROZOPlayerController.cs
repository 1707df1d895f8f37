/*
 * Drives the base mover from step input and handles the player's lives, death and respawn. Step
 * stores the direction and steps at once when no step is running, otherwise leaves it queued;
 * OnMoveEnd, called when a step or a smash wait ends at rest, then runs the queued or held step.
 * SetActive, Resurrection, SetParentGroundNull and ChangePosition increment moveToken, so a step,
 * fall or hit wait still running stops.
 */
using System.Collections;
using UnityEngine;

namespace WELROZO
{
    /// <summary>
    /// The player. A step sets a direction and it moves one tile; in the continuous styles it
    /// keeps stepping while the direction holds, until CancelContinuMove. Each step taken counts
    /// a move; a step into a "Smashable" (or "Enemy") barrier hits it instead. It can walk off
    /// the tiles and fall.
    /// </summary>
    public class WELROZOPlayerController : WELROZOCharacterController
    {
        public static WELROZOPlayerController main;

        [SerializeField]
        private float smashDelay = 0.3f;
        [SerializeField]
        private float hitWaitTime = 0.3f;

        private int inputH, inputV;
        private bool holding, queued;

        private bool IsContinuous
        {
            get { return movementStyle == MovementStyle.CONTINUOS_WALK || movementStyle == MovementStyle.CONTINUOS_JUMP; }
        }

        protected override void Awake()
        {
            base.Awake();
            main = this;
            allowFall = true;
        }

        /// <summary>
        /// The ability bonus is truncated and then capped: DefaultLive 3 with a bonus of 1.5 gives
        /// 3 + 1 = 4 lives, unless MaxLifeSlot is lower.
        /// </summary>
        private int StartLives()
        {
            float bonus = PlayerManager.main ? PlayerManager.main.GetResultPlayerAbility(PlayerAbilityType.IncreaseHeart) : 0f;
            return Mathf.Min(Project.main.DefaultLive + (int)bonus, Project.main.MaxLifeSlot);
        }

        /// <summary>Stands it on the start tile with full lives, shown or hidden.</summary>
        public void SetActive(Transform startTile, bool visible)
        {
            main = this;
            moveToken++;
            isDead = false;
            isMovementProcess = false;
            idle = true;
            holding = queued = false;
            // Leaves it inactive and not invincible, with no timed shield; SetVisible below
            // decides activate.
            SetActive(false, false);
            lives = StartLives();
            previousGround = null;
            ReleaseGround();

            // A start tile without a GroundCollider only parents it at the tile's position, with
            // no claim and no previousGround.
            GroundCollider gc = startTile.GetComponentInChildren<GroundCollider>();
            if (gc)
            {
                PlaceOn(gc);
            }
            else
            {
                mTrans.SetParent(startTile);
                mTrans.position = startTile.position;
            }
            SetVisible(visible);
        }

        /// <summary>Shows or hides it; it takes part in play only while shown.</summary>
        public void SetVisible(bool visible)
        {
            activate = visible && !isDead;
            // Inactive children are included; a dead player keeps its colliders off even when
            // shown.
            foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
                r.enabled = visible;
            foreach (Collider c in GetComponentsInChildren<Collider>(true))
                c.enabled = visible && !isDead;
        }

        public void ForwardStep()
        {
            Step(0, 1);
        }

        public void BackStep()
        {
            Step(0, -1);
        }

        public void RightStep()
        {
            Step(1, 0);
        }

        public void LeftStep()
        {
            Step(-1, 0);
        }

        public void CancelContinuMove()
        {
            holding = false;
        }

        private void Step(int h, int v)
        {
            if (!activate || isDead)
                return;
            inputH = h;
            inputV = v;
            // Only the latest press is kept: a second press during a step replaces the first.
            queued = true;
            // In the tiled styles a press gives one step; the continuous styles repeat it.
            holding = IsContinuous;
            if (!isMovementProcess)
                TryStep();
        }

        private void TryStep()
        {
            queued = false;
            forcedMove = false;
            horizontal = inputH;
            vertical = inputV;
            if (AttemptMove())
                SessionManager.main.PlayerMove();
            else
                holding = false;
        }

        protected override void OnMoveEnd()
        {
            // Queued or held steps continue only once SessionManager reports the game started.
            if (activate && (queued || holding) && SessionManager.main.startGame)
                TryStep();
        }

        protected override void OnForcedMove()
        {
            // A tile-driven move drops the held direction; a press made during it still runs
            // afterwards.
            holding = false;
        }

        protected override void OnBarrier(RaycastHit hit)
        {
            Collider c = hit.collider;
            // Only its own steps smash, not tile-driven ones, and only colliders tagged Smashable
            // or Enemy that carry an ISmashable.
            if (forcedMove || !(c.CompareTag("Smashable") || c.CompareTag("Enemy")))
                return;
            ISmashable s = c.GetComponent<ISmashable>();
            if (s == null)
                return;
            Anim("Attack");
            s.Hit(smashDelay);
            // AttemptMove still returns false after a smash, so TryStep clears holding and counts
            // no move; when the wait ends, only a press made during it continues.
            StartCoroutine(IHitWait(++moveToken));
        }

        private IEnumerator IHitWait(int token)
        {
            isMovementProcess = true;
            idle = false;
            yield return new WaitForSeconds(hitWaitTime);
            if (token != moveToken)
                yield break;
            isMovementProcess = false;
            idle = true;
            OnMoveEnd();
        }

        public void IncreaseLife(int count)
        {
            if (!isDead)
                lives = Mathf.Min(lives + count, Project.main.MaxLifeSlot);
        }

        protected override void OnLifeLost()
        {
            SessionManager.main.PlayerLifeLost(lives);
        }

        protected override void Died(bool fell)
        {
            if (MySpawnPool.main)
                MySpawnPool.main.GetMyItem(MyPoolItem.PlayerDeathEffect, mTrans.position);
            SessionManager.main.PlayerDead();
        }

        public bool CanResurrection()
        {
            // After SetActive on a tile with a GroundCollider, PlaceOn makes that start tile
            // previousGround, so this is true from the start.
            return previousGround != null;
        }

        /// <summary>Alive again on the last tile it stood on, with full lives and a shield.</summary>
        public void Resurrection()
        {
            moveToken++;
            isDead = false;
            isMovementProcess = false;
            idle = true;
            holding = queued = false;
            lives = StartLives();
            if (previousGround)
                PlaceOn(previousGround);
            SetVisible(true);
            Anim("Idle");
            SetShield();
            // Applies the respawn tile's effect, as a step ending there would.
            CheckGround();
        }

        public void SetShield()
        {
            Shield(Project.main.defaultShieldTime);
        }

        /// <summary>Its feet touched a ground tile: stand on what is below when at rest.</summary>
        public void BottomCollider(GroundCollider gc)
        {
            if (!activate || isDead || isMovementProcess || !gc || gc == parentGroundCollider)
                return;
            CheckGround();
        }

        /// <summary>Leaves its tile (a portal carries it away).</summary>
        public void SetParentGroundNull()
        {
            // The transform keeps its parent; only the claims go, and the tile becomes
            // previousGround for a resurrection.
            moveToken++;
            isMovementProcess = false;
            holding = queued = false;
            if (parentGroundCollider)
                previousGround = parentGroundCollider;
            ReleaseGround();
        }

        public void ChangePosition(GroundCollider ground)
        {
            moveToken++;
            isMovementProcess = false;
            idle = true;
            PlaceOn(ground);
            CheckGround();
        }
    }
}
