/*
 * Each inspector update turns currentDirection into the inherited horizontal and vertical steps,
 * each -1, 0 or 1, and turns the optional arrow to match.
 */
using UnityEngine;

namespace WELROZO
{
    /// <summary>A sliding tile that drives movers straight in its current direction.</summary>
    public class SlidingGroundStraight : SlidingGround
    {
        public enum Direction
        {
            BOTTOM_TOP,
            LEFT_RIGHT,
            RIGHT_LEFT,
            TOP_BOTTOM
        }

        public Direction currentDirection;

        [SerializeField]
        private Transform arrow;

        public override void InspectorUpdate()
        {
            base.InspectorUpdate();
            horizontal = currentDirection == Direction.LEFT_RIGHT ? 1 : currentDirection == Direction.RIGHT_LEFT ? -1 : 0;
            vertical = currentDirection == Direction.BOTTOM_TOP ? 1 : currentDirection == Direction.TOP_BOTTOM ? -1 : 0;
            // Yaw from the steps: LEFT_RIGHT (1, 0) gives 90°, RIGHT_LEFT gives -90°, TOP_BOTTOM
            // (0, -1) gives 180°, BOTTOM_TOP gives 0°.
            if (arrow)
                arrow.localRotation = Quaternion.Euler(0f, horizontal * 90f + (vertical < 0 ? 180f : 0f), 0f);
        }
    }
}
