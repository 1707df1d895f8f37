/*
 * Holds a character model's renderers and animators. FindRender, exposed in the inspector, fills
 * renders with every Renderer found by a recursive search under this transform.
 */
using UnityEngine;
using System.Collections.Generic;
using AdvancedInspector;

public class CharacterRenders : MonoBehaviour
{
    [SerializeField]
    public Renderer[] renders;

    public Animator[] animators;
    [SerializeField]
    private string matToPath = "Assets/_My Project/3d model/Little Heroes Mega Pack/Used/Material/";
    [SerializeField]
    private string _textureToPath = "Assets/_My Project/3d model/Little Heroes Mega Pack/Used/Texture/";

    [Inspect]
    public void FindRender()
    {
        List<Renderer> rs = new List<Renderer>();
        MyUtils.FindComponentInChildAllRecursively<Renderer>(this.transform, ref rs);
        renders = rs.ToArray();
    }
}
