/*
 * Two inspectable toggles act on every GroundCollider under this transform, including its own. One
 * switches their colliders to triggers, and the other adds or removes kinematic rigidbodies. Each
 * setter stores the flag, then searches the hierarchy again to apply it.
 */
using System.Collections.Generic;
using WELROZO;
using UnityEngine;
using AdvancedInspector;

public class TestGroundColliderSet : MonoBehaviour
{
    private bool _triggerOn;
    [Inspect]
    public bool triggerOn
    {
        get
        {
            return _triggerOn;
        }
        set
        {
            _triggerOn = value;
            SetTrigger(value);
        }
    }

    private bool _attachgravity;
    [Inspect]
    public bool attachgravity
    {
        get
        {
            return _attachgravity;
        }
        set
        {
            _attachgravity = value;
            AttachRigidbody(value);
        }
    }

    private void SetTrigger(bool isOn)
    {
        List<GroundCollider> groundColList = new List<GroundCollider>();
        MyUtils.FindComponentInChildAllRecursively<GroundCollider>(transform, ref groundColList); //get all the ground collider in transform childs and itself(recursively)
        foreach (GroundCollider gc in groundColList)
        {            
            // Each GroundCollider's object must also carry a Collider, whose trigger flag is set
            // here.
            gc.GetComponent<Collider>().isTrigger = isOn;            
        }
    }

    private void AttachRigidbody(bool b)
    {
        List<GroundCollider> groundColList = new List<GroundCollider>();
        MyUtils.FindComponentInChildAllRecursively<GroundCollider>(transform, ref groundColList); //get all the ground collider in transform childs and itself(recursively)
        foreach (GroundCollider gc in groundColList)
        {
            if (b)
            {
                Rigidbody rb;
                // rb takes the existing Rigidbody, and Unity's bool conversion tests that it
                // exists.
                if (rb = gc.GetComponent<Rigidbody>())
                {
                    rb.useGravity = false;
                    rb.isKinematic = true;
                }
                else
                {
                    // A new Rigidbody only gets isKinematic, since a kinematic body ignores
                    // gravity anyway.
                    rb = gc.gameObject.AddComponent<Rigidbody>();
                    rb.isKinematic = true;
                }
            }
            else
            {
                Rigidbody rb;
                if (rb = gc.GetComponent<Rigidbody>())
                {
                    // DestroyImmediate removes the component at once, even in edit mode; true also
                    // permits destroying asset components.
                    DestroyImmediate(rb, true);
                }
            }
        }
    }
}
