using System.Collections;
using WELROZO;
using UnityEngine;

/// <summary>
/// Drives the direction of a sliding tile, either randomly or through a fixed list that repeats
/// forever.
/// </summary>
[RequireComponent(typeof(SlidingGroundStraight))]
public class SlidingGroundModifier : MonoBehaviour, IActionBase
{
    [SerializeField]
    private SlidingGroundStraight target;

    [SerializeField]
    private float initalDelay = 0;

    /// <summary>
    /// Set Random to active that this becomes empty.
    /// </summary>
    [AdvancedInspector.Inspect("IsRandom", false)]
    [SerializeField]
    private MDirection[] lDirection;

    private bool isPauseUpdate;

    /// <summary>
    /// When you want this to random do check this.
    /// </summary>
    [SerializeField]
    private bool isRandom = false;

    /// <summary>
    /// Accessor to the random state
    /// </summary>
    public bool IsRandom => isRandom;

    /// <summary>
    /// Set it's value to random
    /// </summary>
    [AdvancedInspector.Inspect("IsRandom")]
    [SerializeField]
    private float waitRndMin = 2f;

    /// <summary>
    /// Set it's value to random
    /// </summary>
    [AdvancedInspector.Inspect("IsRandom")]
    [SerializeField]
    private float waitRndMax = 4f;

    /// <summary>
    /// On awake.
    /// </summary>
    private void Awake()
    {
        //Get reference to sliding ground.
        if (!target)
        {
            target = GetComponent<WELROZO.SlidingGroundStraight>();
        }
    }

    /// <summary>
    /// On start.
    /// </summary>
    private void Start()
    {
        //Check if we need to instatiate it.
        if (!IsRandom && (lDirection == null || lDirection.Length == 0))
        {
            // With no random mode and no list there is nothing to drive, so no coroutine is
            // started.
            return;
        }

        StartCoroutine(ILoop());
    }

    /// <summary>
    /// Loop infinitly
    /// </summary>
    /// <returns></returns>
    private IEnumerator ILoop()
    {
        // Nothing changes before the game starts. The initial delay counts from that moment, not
        // from scene load.
        while (!SessionManager.main.startGame)
        {
            yield return 0;
        }

        yield return new WaitForSeconds(initalDelay);

        //Loop infinitly
        while (true)
        {
            //Random it's moving.
            if (IsRandom)
            {
                SlidingGroundStraight.Direction dir = SlidingGroundStraight.Direction.BOTTOM_TOP;
                // The integer overload excludes the max, so this gives 0 to 3. Each value maps to
                // one of the four directions.
                switch (Random.Range(0, 4))
                {
                    case 0x00:
                        dir = SlidingGroundStraight.Direction.BOTTOM_TOP;
                        break;
                    case 0x01:
                        dir = SlidingGroundStraight.Direction.LEFT_RIGHT;
                        break;
                    case 0x02:
                        dir = SlidingGroundStraight.Direction.RIGHT_LEFT;
                        break;
                    case 0x03:
                        dir = SlidingGroundStraight.Direction.TOP_BOTTOM;
                        break;
                }

                target.currentDirection = dir;
                target.InspectorUpdate();
                AudioAssistant.Shot("Keymatch");

                // The float overload includes both ends, so with the defaults the wait is between
                // 2 and 4 seconds.
                yield return new WaitForSeconds(Random.Range(waitRndMin, waitRndMax));

                // Pause is only checked after the wait has elapsed. A change that is already
                // waiting still completes first.
                while (isPauseUpdate)
                    yield return 0;
            }
            else //Follow the editor movement direction.
            {
                // The list restarts from index 0 after the last entry. A zero duration still
                // yields one frame, so the loop never spins without yielding.
                for (int idx = 0; idx < lDirection.Length; idx++)
                {
                    target.currentDirection = lDirection[idx].direction;

                    //Call inspector update to make a transition.
                    target.InspectorUpdate();
                    AudioAssistant.Shot("Keymatch");
                    yield return new WaitForSeconds(lDirection[idx].during);

                    while (isPauseUpdate)
                    {
                        yield return 0;
                    }
                }
            }
        }
    }

    public void PauseAction()
    {
        isPauseUpdate = true;
    }

    public void ResumeAction()
    {
        isPauseUpdate = false;
    }

    /// <summary>
    /// These action members are left empty, so only pause and resume affect this component.
    /// </summary>
    public void DeActiveAction() { }
    public void ActiveAction() { }
    public void SwitchAction() { }

    /// <summary>
    /// Size of array.
    /// </summary>
    [System.Serializable]
    public struct MDirection
    {
        public float during; //Movement duration
        public SlidingGroundStraight.Direction direction; //Movement direction
    }
}
