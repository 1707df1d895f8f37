using System.Collections;
using UnityEngine;

/// <summary>
/// On a damage item spawned from MySpawnPool: after the given time it goes back to the pool
/// (parented under it and deactivated, as MySpawnPool.RecalMyItem does).
/// </summary>
public class MyAutoDespawn : MonoBehaviour
{
    public void SetData(float time)
    {
        StopAllCoroutines();
        StartCoroutine(IDespawn(time));
    }

    private IEnumerator IDespawn(float time)
    {
        yield return new WaitForSeconds(time);
        if (MySpawnPool.main)
            transform.SetParent(MySpawnPool.main.mTrans);
        gameObject.SetActive(false);
    }
}
