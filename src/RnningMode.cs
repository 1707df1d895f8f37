/*
 * Keeps the spawn settings for a running mode; its one coroutine resets them and then idles.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WELROZO;

public class RnningMode : MonoBehaviour
{
    private int maxCube = 20;
    private bool canSpawnObstacle = false;
    private int distanceCount = 1;
    private int obstacleInterval;
    private int positionIndex;
    private int positionIndex2;
    private int nextDummySpawnDist;
    private int dummyCubeNum;
    private int dummyPosIndex;
    private int startDumyDist;
    private bool dummyRightDirection;

    private List<int> lSpawnPosIndex = new List<int>();

    public int nextDummyRandomMin = 20;
    public int nextDummyRandomMax = 30;
    public int startDumyDistMin = 30;
    public int startDumyDistMax = 60;

    /// <summary>
    /// Clears the spawn positions and picks random distances. The int Random.Range excludes its
    /// maximum, so the defaults give startDumyDist 30–59 and nextDummySpawnDist 20–29. It then
    /// yields every frame without end, until it is stopped or its GameObject is deactivated or
    /// destroyed.
    /// </summary>
    IEnumerator CoroutSpawnCube()
    {
        lSpawnPosIndex.Clear ();

        int rMin = nextDummyRandomMin;
        int rMax = nextDummyRandomMax;

        canSpawnObstacle = true;
        dummyCubeNum = 0;
        startDumyDist = 0;
        startDumyDist = UnityEngine.Random.Range(startDumyDistMin, startDumyDistMax);
        nextDummySpawnDist = UnityEngine.Random.Range(rMin, rMax);
        maxCube = 20;
        while (true) {   
            yield return null;
        }
    }
}
