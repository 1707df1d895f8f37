/*
 * A level tile that gives drivers its horizontal and vertical values and a shared move time
 * through IDriveableTile. At Start it applies its inspector-driven update once. Its Awake,
 * InspectorUpdate and Initialize overrides only call the base versions.
 */
using UnityEngine;

namespace WELROZO
{
    public class SlidingGround : LevelTiles, IDriveableTile
    {
        /// <summary>
        /// This is static, so a change applies to every sliding tile. GetMoveSpeed returns this
        /// time, 0.35, as it is.
        /// </summary>
        public static float SLIDING_TILE_MOVETIME = 0.35f;

        /// <summary>
        /// Hidden in the Inspector but still public. GetHorizontal returns it unchanged.
        /// </summary>
        [HideInInspector]
        public int horizontal;

        [HideInInspector]
        public int vertical;

        protected override void Awake()
        {
            base.Awake();
        }

        protected override void Start()
        {
            base.Start();
            // Applies the inspector-driven update once at startup, after base Start has run.
            InspectorUpdate();
        }

        public int GetHorizontal()
        {
            return horizontal;
        }

        public int GetVertical()
        {
            return vertical;
        }

        public float GetMoveSpeed()
        {
            return SLIDING_TILE_MOVETIME;
        }

        public override void InspectorUpdate()
        {
            base.InspectorUpdate();
        }

        public override void Initialize()
        {
            base.Initialize();
        }
    }
}
