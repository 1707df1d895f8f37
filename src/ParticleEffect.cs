using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParticleEffect : MonoBehaviour {

    private ParticleSystem ps;
    public bool killAfterLifetime = true;

    void Start()
    {

        // All systems share one seed. The cast wraps negative ints to large uint values. A seed
        // can only be set on a stopped system, so one that plays on awake is stopped first.
        uint randomSeed = (uint)Random.Range(int.MinValue, int.MaxValue);
        ParticleSystem[] particleSystems = GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem subPs in particleSystems)
        {
            subPs.Stop(false, ParticleSystemStopBehavior.StopEmittingAndClear);
            subPs.randomSeed = randomSeed;
            subPs.Play();
        }

        ps = GetComponent<ParticleSystem>();
        ps.Play();
        if (killAfterLifetime)
        {
            StartCoroutine("Kill");
        }
    }

    IEnumerator Kill()
    {
        // wait for particle system duration
        yield return new WaitForSeconds(ps.duration + ps.startLifetime);
        Destroy(gameObject);
    }
}
