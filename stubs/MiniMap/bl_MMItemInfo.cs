// Stand-in for the minimap package's bl_MMItemInfo: what an icon shows (target, sprite, color, position).
using System;
using UnityEngine;

[Serializable]
public class bl_MMItemInfo
{
    public Transform Target;
    public Sprite _Sprite;
    public Color Color = Color.white;
    public Vector3 Position;
}
