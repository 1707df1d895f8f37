/*
 * While enabled, repeatedly plays a sound and spawns a pooled effect at a random offset around
 * spawnCenter. It waits whenever CPanel.uiAnimation is positive and pauses a random interval
 * between spawns; disabling stops the loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MyFireWork : MonoBehaviour
{
    [SerializeField]
    Transform spawnCenter;
    [SerializeField]
    float spawnRandomX;
    [SerializeField]
    float spawnRandomY;
    [SerializeField]
    MyPoolItem effectType = MyPoolItem.FireWork;
    [SerializeField]
    float spawnTimeMin = 1;
    [SerializeField]
    float spawnTimeMax = 2.5f;
    private void OnEnable()
    {
        StartCoroutine(ILoop());
    }
    private void OnDisable()
    {
        StopAllCoroutines();
    }
    IEnumerator ILoop()
    {
        while (true)
        {
            while (CPanel.uiAnimation > 0)
                yield return 0;
            // Each axis gets a random sign times a magnitude in [0, spawnRandom], so offsets span
            // ±spawnRandomX and ±spawnRandomY.
            Vector3 sp = spawnCenter.position+new Vector3((Random.value>0.5?1:-1)*Random.Range(0,spawnRandomX), (Random.value > 0.5 ? 1 : -1) * Random.Range(0, spawnRandomY),0) ;
            AudioAssistant.Shot("FireWork");
            MySpawnPool.main.GetMyItem(effectType, sp);
            yield return new WaitForSeconds(Random.Range(spawnTimeMin,spawnTimeMax));
        }
    }
}
