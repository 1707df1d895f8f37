// Stand-in for the minimap package's bl_MiniMapItem: one icon on the minimap; it is in its map's
// item list while enabled and leaves it when disabled or destroyed.
using UnityEngine;

public class bl_MiniMapItem : MonoBehaviour
{
    internal bl_MiniMap map;
    public Transform Target;
    public Sprite Icon;
    public Vector3 Position;

    internal void SetInfo(bl_MiniMap owner, bl_MMItemInfo info)
    {
        Target = info.Target;
        Icon = info._Sprite;
        Position = info.Position;
        map = owner;
        OnEnable();
    }

    void OnEnable()
    {
        if (map && !map.Items.Contains(this))
            map.Items.Add(this);
    }

    void OnDisable()
    {
        if (map)
            map.Items.Remove(this);
    }

    void OnDestroy()
    {
        OnDisable();
    }

    public void SetIconColor(Color color) { }

    public void DestroyIt()
    {
        OnDisable();
        map = null;
        Destroy(gameObject);
    }
}
