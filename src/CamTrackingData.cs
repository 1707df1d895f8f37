/*
 * Serializable settings for one camera move: target transform, event, index, field of view, delays
 * and travel time.
 */
using AdvancedInspector;
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class CamTrackingData
{    
    public Transform targetPos;
    public UnityEvent action;
    public int camDataIndex = -1;
    public float fieldOfView = 30f;
    public float startDelay;
    public float movingTime = 2f;
    public float endDelay = 2f;
}
