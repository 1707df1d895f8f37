using System.Collections.Generic;
using UnityEngine;

namespace WELROZO
{
    /// <summary>Root of a level prefab; its author lists the level's tiles.</summary>
    public class Pattern : MonoBehaviour
    {
        public List<LevelTiles> levelTiles = new List<LevelTiles>();

        /// <summary>(min x, min z, max x, max z) of the tiles' positions.</summary>
        public Vector4 GetLevelBoundary()
        {
            bool any = false;
            Vector4 b = Vector4.zero;
            foreach (LevelTiles t in levelTiles)
            {
                if (!t)
                    continue;
                Vector3 p = t.transform.position;
                if (!any)
                {
                    b = new Vector4(p.x, p.z, p.x, p.z);
                    any = true;
                    continue;
                }
                b.x = Mathf.Min(b.x, p.x);
                b.y = Mathf.Min(b.y, p.z);
                b.z = Mathf.Max(b.z, p.x);
                b.w = Mathf.Max(b.w, p.z);
            }
            return b;
        }
    }
}
