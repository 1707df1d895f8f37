using UnityEngine;

namespace WELROZO
{
    /// <summary>
    /// The walkable top of a tile (a BoxCollider on the ground layer; its transform sits on the
    /// surface). One mover at a time occupies it. Its tag picks the tile's effect: Ground,
    /// MovingPlatform, ChangeDirection, SlidingPlatform or ButtonTile.
    /// </summary>
    public class GroundCollider : MonoBehaviour
    {
        public static readonly string mTag = "Ground";

        public LevelTiles levelTile;
        public BoxCollider bCollider;
        public float groundHeight = PatternSettings.playerYOffset;

        [System.NonSerialized]
        public bool occupied;
        [System.NonSerialized]
        public IMyCharacterBase occupant;

        [System.NonSerialized]
        public System.Action<IMyCharacterBase> OnChangeOccupied = delegate { };

        private Transform _mTrans;

        public Transform mTrans
        {
            get
            {
                if (!_mTrans)
                    _mTrans = transform;
                return _mTrans;
            }
        }

        private void Awake()
        {
            if (!bCollider)
                bCollider = GetComponent<BoxCollider>();
            if (!levelTile)
                levelTile = GetComponentInParent<LevelTiles>();
        }

        public void SetOccupied(IMyCharacterBase c)
        {
            occupant = c;
            occupied = c != null;
            OnChangeOccupied(c);
        }
    }
}
