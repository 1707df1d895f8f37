/*
 * Turns shadow casting and receiving on or off for every MeshRenderer under this transform,
 * including its own, whenever the inspectable isActive property is set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using AdvancedInspector;

public class MyMeshRenderSetShadow : MonoBehaviour
{
    private bool _isActive;
    [Inspect]
    public bool isActive
    {
        get
        {
            return _isActive;
        }
        set
        {
            _isActive = value;
            // Renderers are searched afresh on each set, so ones added later get the setting only
            // when the property is set again.
            SetMaterial(value);
        }
    }

    private void SetMaterial(bool isActive)
    {
        List<MeshRenderer> meshRenderList = new List<MeshRenderer>();  
        MyUtils.FindComponentInChildAllRecursively<MeshRenderer>(transform, ref meshRenderList); //get all the mesh render in transform childs and itself(recursively)
        foreach (MeshRenderer mr in meshRenderList)
        {
            mr.shadowCastingMode = isActive ? ShadowCastingMode.On : ShadowCastingMode.Off;
            mr.receiveShadows = isActive?true:false;
        }
    }
}
