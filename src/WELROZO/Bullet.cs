/*
 * Each frame the bullet casts a line over its next step against barrierLayerMask before moving, so
 * it stops at a barrier instead of passing through it. It goes back to WELROZOObjectPool on a hit
 * or once it has covered its range, and OnEnable resets that distance for each reuse.
 */
using UnityEngine;

namespace WELROZO
{
    /// <summary>
    /// Flies forward as a damage trigger; back to the pool at the end of its range
    /// (maxDistanceInTiles) or at a barrier.
    /// </summary>
    public class Bullet : MonoBehaviour
    {
        public float maxDistanceInTiles = 3f;
        public float moveSpeed = 10f;
        public LayerMask barrierLayerMask;

        private Transform mTrans;
        private float travelled;

        private void Awake()
        {
            mTrans = transform;
            // An empty mask falls back to the layer named "Barrier" when the project defines one.
            if (barrierLayerMask.value == 0)
            {
                int l = LayerMask.NameToLayer("Barrier");
                if (l >= 0)
                    barrierLayerMask = 1 << l;
            }
        }

        private void OnEnable()
        {
            travelled = 0f;
        }

        private void Update()
        {
            float step = moveSpeed * Time.deltaTime;
            Vector3 from = mTrans.position;
            Vector3 to = from + mTrans.forward * step;
            if (Physics.Linecast(from, to, barrierLayerMask))
            {
                Despawn();
                return;
            }
            mTrans.position = to;
            travelled += step;
            // The range is in world units: with the defaults, 3 tiles × 1.5 gives 4.5.
            if (travelled >= maxDistanceInTiles * PatternSettings.tiledSize)
                Despawn();
        }

        public void Despawn()
        {
            WELROZOObjectPool.instance.Despawn(mTrans);
        }
    }
}
