using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace WELROZO
{
    /// <summary>
    /// Enemy mover: every moveInterval it steps toward its target (the player) over free tiles
    /// with ground, and stays put, facing the player, where eRange says it can attack. A hit from
    /// the player or a damage trigger costs a life; dead or fallen, it is deactivated (EnemyBase
    /// counts that as a kill).
    /// </summary>
    public class TVNTAIController : WELROZOCharacterController, ISmashable
    {
        private static readonly List<TVNTAIController> all = new List<TVNTAIController>();

        public float moveInterval = 1f;
        [SerializeField]
        private float deathDelay = 1f;

        private float nextThink;

        protected override void Awake()
        {
            base.Awake();
            all.Add(this);
        }

        private void Start()
        {
            // Enemies are also kept off what the EnemyProtect layer marks.
            if (MyGameAssistant.main)
                barrierLayerMask |= MyGameAssistant.main.enemyProtectLayer;
            CheckGround();
        }

        private void OnDestroy()
        {
            all.Remove(this);
        }

        public static void SetActiveAll(bool b)
        {
            all.RemoveAll(x => !x);
            foreach (TVNTAIController c in all)
                c.activate = b && !c.isDead;
        }

        protected override void Update()
        {
            base.Update();
            WELROZOPlayerController p = WELROZOPlayerController.main;
            target = p ? p.mTrans : null;
            if (!activate || isDead || !idle || isMovementProcess || !target || !p.activate || Time.time < nextThink)
                return;
            nextThink = Time.time + moveInterval;
            Think();
        }

        private void Think()
        {
            Vector3 pos = mTrans.position;
            Vector3 d = target.position - pos;
            bool aligned = Mathf.Abs(d.x) < 0.1f || Mathf.Abs(d.z) < 0.1f;
            int sx = d.x > 0.1f ? 1 : d.x < -0.1f ? -1 : 0;
            int sz = d.z > 0.1f ? 1 : d.z < -0.1f ? -1 : 0;

            if (eRange != null && eRange.CanAttackRange(d.magnitude))
            {
                if (eRange.CanAttackAngle(pos, true))
                    return;
                if (aligned)
                {
                    Face(sx, sz);
                    return;
                }
            }

            // The longer axis first, unless the other step ends where it can attack.
            bool xFirst = Mathf.Abs(d.x) >= Mathf.Abs(d.z);
            int h1 = xFirst ? sx : 0, v1 = xFirst ? 0 : sz;
            int h2 = xFirst ? 0 : sx, v2 = xFirst ? sz : 0;
            if ((h2 != 0 || v2 != 0) && eRange != null
                && eRange.CanAttackPos(pos + new Vector3(h2, 0, v2) * PatternSettings.tiledSize, false))
            {
                int th = h1, tv = v1;
                h1 = h2; v1 = v2; h2 = th; v2 = tv;
            }
            if (!TryDir(h1, v1) && !TryDir(h2, v2) && aligned)
                Face(sx, sz);
        }

        private bool TryDir(int h, int v)
        {
            if (h == 0 && v == 0)
                return false;
            forcedMove = false;
            horizontal = h;
            vertical = v;
            return AttemptMove();
        }

        public void Hit(float delay)
        {
            Damage();
        }

        protected override void Died(bool fell)
        {
            if (MySpawnPool.main)
                MySpawnPool.main.GetMyItem(MyPoolItem.EnemyDeathEffect, mTrans.position);
            StartCoroutine(IRemove(fell ? 0f : deathDelay));
        }

        private IEnumerator IRemove(float delay)
        {
            yield return new WaitForSeconds(delay);
            mGo.SetActive(false);
        }
    }
}
