/*
 * Runs the phase progression of an endless mode. Indexed groups of scene pieces drop into place
 * one phase at a time, and each phase ends when the player has collected as many score items as
 * the unlocked item groups hold. Start hides every piece and sets the first target, and each
 * collected item reports through CollectScoreItem, which runs IPhaseTransition when the count
 * reaches zero. That coroutine sends the player back to the start ground, optionally waits for a
 * camera track, drops the next environment group and all unlocked item groups, resets the target,
 * then awards bonus coins and a life. After each wait it stops if the session's startGame flag has
 * been cleared.
 */
using UnityEngine;
using System.Collections;
using WELROZO;
using AdvancedInspector;
using DG.Tweening;
using System;
using System.Collections.Generic;

public class InfinityModePhaseManager : MonoBehaviour
{
    /// <summary>
    /// Maps a phase index to the group of pieces that appears in that phase.
    /// </summary>
    [System.Serializable]
    public class DPGroup : UDictionary<int,PhaseTransitionGroup >{}

    public static InfinityModePhaseManager main;
    [SerializeField]
    private DPGroup lPhaseItemGroup = new DPGroup ();
    [SerializeField]
    private DPGroup lPhaseEnvironmentGroup = new DPGroup ();
    [SerializeField]
    private GroundCollider startGround;

    /// <summary>
    /// Counts the score items still to collect before the next transition, and CollectScoreItem
    /// counts it down.
    /// </summary>
    public int phaseScoreItemNum;
    public int phaseIndex;
    /// <summary>
    /// This takes the group keys to run from 0 upward, so the highest key is the count minus one:
    /// three groups give 2.
    /// </summary>
    public int maxPhaseIndex;
    /// <summary>
    /// The phase number shown to the player starts one ahead of phaseIndex, so the first transition
    /// displays "Phase 2".
    /// </summary>
    public int displayPhaseIndex = 1;
    /// <summary>
    /// This is set while a camera track plays, and IPhaseTransition spins until
    /// CancelWaitTransition clears it.
    /// </summary>
    private bool WaitTransition;
    private int phaseBonusScore = 5;

    void Awake()
    {
        main = this;

        maxPhaseIndex = lPhaseItemGroup.Count - 1;
    }

    void Start()
    {
        foreach (var item in lPhaseItemGroup)
        {
            // Inital hides each piece so that nothing shows before its drop tween.
            item.Value.Inital (this);
        }

        foreach (var item in lPhaseEnvironmentGroup)
        {        
            item.Value.Inital (this);
        }

        phaseScoreItemNum = GetPhaseItemNum (0);
    }

    /// <summary>
    /// Sums the piece counts of every item group from 0 up to pIndex, clamped to the last group and
    /// skipping absent keys. Groups of 3 and 4 pieces give 7 for any pIndex of 1 or higher.
    /// </summary>
    private int GetPhaseItemNum(int pIndex)
    {
        int itemNum = 0;
        pIndex = Mathf.Min (pIndex, lPhaseItemGroup.Count - 1);
        for (int i = 0; i <= pIndex; i++)
        {
            if (lPhaseItemGroup.ContainsKey(i))           
                itemNum += lPhaseItemGroup [i].lPhaseItems.Count;
        }

        return itemNum;
    }

    /// <summary>
    /// Drops every group from phaseStartIndex to phaseEndIndex. It readies all pieces first and
    /// waits a frame so they are active above their spots, then starts their tweens, waits 0.7
    /// seconds, and polls every 0.1 seconds until no group reports a piece still moving. The end
    /// index is clamped by maxPhaseIndex, the item group's bound, for both dictionaries.
    /// </summary>
    IEnumerator IPhaseTween(DPGroup lPTG, int phaseStartIndex, int phaseEndIndex)
    {
        phaseEndIndex = Mathf.Min (phaseEndIndex, maxPhaseIndex);    
        for (int i = phaseStartIndex; i <= phaseEndIndex; i++) {
            if (lPTG.ContainsKey (i))           
                lPTG [i].TweenReady ();
        }

        yield return new WaitForEndOfFrame ();

        for (int i = phaseStartIndex; i <= phaseEndIndex; i++) {
            if (lPTG.ContainsKey (i))           
                lPTG [i].StartTween ();
        }

        // A piece takes at most 1.3 seconds (up to 1 s of travel plus up to 0.3 s of delay), so
        // polling starts only after most pieces have had time to land.
        yield return new WaitForSeconds (0.7f);

        bool wait = true;
        while (wait) {
            yield return new WaitForSeconds (0.1f);
            wait = false;
            for (int i = phaseStartIndex; i <= phaseEndIndex; i++) {
                if (lPTG.ContainsKey (i) && lPTG [i].CheckTweening ()) {
                    wait = true;
                    break;
                }
            }            
        }      
    }

    /// <summary>
    /// At game start this drops only group 0 and then calls onFinish.
    /// </summary>
    public IEnumerator IFirstStart(Action onFinish)
    {   
        yield return StartCoroutine( IPhaseTween (lPhaseItemGroup, 0, 0) );

        onFinish ();
    }      

    public void CancelWaitTransition()
    {
        WaitTransition = false;
    }

    IEnumerator IPhaseTransition()
    {  
        // The index is incremented first because the new value picks environment group phaseIndex
        // - 1 and the item range 0..phaseIndex.
        phaseIndex++;

        MyUIController.main.JoysticVisible (false);
        if (phaseIndex > 0) {
            yield return StartCoroutine (IPlayerMoveToStartPos ());
            if (!SessionManager.main.startGame)
                yield break;
        
            // Past the last group no environment drops, but the item groups are still replayed
            // with the index clamped.
            if (phaseIndex <= maxPhaseIndex) 
            {    
                if (lPhaseEnvironmentGroup [phaseIndex - 1].useCamTracking && lPhaseEnvironmentGroup [phaseIndex - 1].lCamtrack != null && lPhaseEnvironmentGroup [phaseIndex - 1].lCamtrack.Count > 0)
                {
                    WaitTransition = true;
                    MyUIController.main.RegistCamTrack(lPhaseEnvironmentGroup [phaseIndex - 1].lCamtrack);
                }

                // Without a camera track WaitTransition is normally false, so this loop passes at
                // once.
                while (WaitTransition) {
                    yield return 0;
                }

                if (!SessionManager.main.startGame)
                    yield break;

                yield return StartCoroutine (IPhaseTween (lPhaseEnvironmentGroup, phaseIndex - 1, phaseIndex - 1));
                if (!SessionManager.main.startGame)
                    yield break;
            }
        }

        // Re-drops every unlocked item group, which reactivates pieces collected in earlier
        // phases, so the new target below counts all of them again.
        yield return StartCoroutine (IPhaseTween (lPhaseItemGroup, 0, phaseIndex));
        if (!SessionManager.main.startGame)
            yield break;
        phaseScoreItemNum = GetPhaseItemNum (phaseIndex);

        // Waits for any camera tracking still running before the joystick reappears.
        while (MyUIController.main.isTracking)
            yield return 0;
        
        MyUIController.main.JoysticVisible (true);
        displayPhaseIndex++;
        MyGameAssistant.main.StartPhaseTextAni ("Phase " + displayPhaseIndex);     

        var itemHud = MyUIItemPoolManager.main.SpawnObject (MyUIItemType.HudText);
        // The HUD shows ten times the coins credited: with phaseIndex 2 it shows 100, while
        // OnHudTweenFinish credits 10.
        itemHud.GetComponent<MyHudTextBase> ().SetInfo (startGround.mTrans, Vector3.zero, MyGameAssistant.main.GetItemSprite ("InfinityScoreItem"), (phaseBonusScore * phaseIndex * 10).ToString (), 0.1f, MissionType.None, UITransformType.LimitationPanel, OnHudTweenFinish);
      
        // Staggers the heart HUD half a second behind the score HUD.
        yield return new WaitForSeconds (0.5f);


        var heartHud = MyUIItemPoolManager.main.SpawnObject (MyUIItemType.HudText);
        heartHud.GetComponent<MyHudTextBase> ().SetInfo (startGround.mTrans, Vector3.zero, MyGameAssistant.main.GetItemSprite ("Heart"), 1.ToString (), 0.1f, MissionType.None, UITransformType.LimitationPanel, OnHeartTweenFinish);
    }
        
    void OnHudTweenFinish()
    {
        LevelManager.main.SetMissionNum(MissionType.Coin, phaseBonusScore * phaseIndex);
    }

    void OnHeartTweenFinish()
    {
        // Skips the extra life if the session ended while the HUD was animating.
        if (!SessionManager.main.startGame)
            return;
        WELROZOPlayerController.main.IncreaseLife (1);        
    }
       
    /// <summary>
    /// Moves the player to the start ground inside a portal. The player is hidden and parented to a
    /// portal spawned 2 units above them, and the portal tweens over 3 seconds to 3 units above the
    /// start ground. Only then is the player shown again, reparented and placed on that ground.
    /// </summary>
    IEnumerator IPlayerMoveToStartPos()
    {
        var c = WELROZOPlayerController.main;
        AudioAssistant.Shot ("Shield");

        var portal = MySpawnPool.main.GetMyItem (MyPoolItem.PortalIn, c.mTrans.position + Vector3.up * 2f);
        c.SetParentGroundNull ();      
        bool isWait = true;
        c.mTrans.SetParent (portal);
        c.SetVisible (false);
        portal.DOMove (startGround.mTrans.position + Vector3.up * 3, 3f).OnComplete (() => 
                    {
                        isWait = false;
                    });
        // Loops each frame until the DOTween OnComplete callback clears isWait.
        while(isWait)
        {
            yield return 0;
        }
        if (!SessionManager.main.startGame)
            yield break;
        
        c.SetVisible (true);
        c.mTrans.SetParent (startGround.mTrans);
        c.ChangePosition (startGround);     
        portal.gameObject.SetActive (false);
    }

    public void CollectScoreItem()
    {
        // Pickups are ignored after the session has stopped.
        if (!SessionManager.main.startGame)
            return;
        phaseScoreItemNum--;
        // The <= test means a count already at or below zero still triggers a transition.
        if(phaseScoreItemNum <= 0)
        {
            StartCoroutine( IPhaseTransition() );
        }
    }

    public void TestNextPhase()
    {
        // Credits the remaining target as coins, as if the rest had been collected, before forcing
        // a transition.
        LevelManager.main.SetMissionNum (MissionType.Coin, phaseScoreItemNum);
        StartCoroutine( IPhaseTransition() );
    }
}
