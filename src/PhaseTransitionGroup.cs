/*
 * Holds the pieces of one phase and forwards the manager's calls to each of them. Inital hides
 * them, TweenReady and StartTween run their drop, and CheckTweening reports whether any is still
 * moving. The manager reads the camera-track fields before an environment group drops, and
 * SetItems, run from the inspector, rebuilds the piece list from the direct children.
 */
using UnityEngine;
using System.Collections.Generic;
using WELROZO;
using AdvancedInspector;

public class PhaseTransitionGroup : MonoBehaviour
{      
    [Inspect]
    [SerializeField]
    public bool useCamTracking;
    [Inspect]
    public List<PhaseTransition> lPhaseItems;
    [Inspect("CheckuseCamTracking")]
    [SerializeField] 
    public List<CamTrackingData> lCamtrack = new List<CamTrackingData>();
  
    bool CheckuseCamTracking
    {
        get { return useCamTracking; }
    }

    public void Inital(InfinityModePhaseManager pManager)
    {
        for (int i = 0; i < lPhaseItems.Count; i++) {
            lPhaseItems [i].mGo.SetActive (false);
            lPhaseItems[i].Inital (pManager);
        }
    }

    public void TweenReady()
    {
        for (int i = 0; i < lPhaseItems.Count; i++) {
            lPhaseItems[i].TweenReady ();
        }
    }

    public void StartTween()
    {
        for (int i = 0; i < lPhaseItems.Count; i++) {
            lPhaseItems [i].Tween ();
        }
    }

    /// <summary>
    /// Returns true as soon as one piece is found still tweening; an empty list gives false.
    /// </summary>
    public bool CheckTweening()
    {
        bool isTweening = false;
        for (int i = 0; i < lPhaseItems.Count; i++) {
            if (lPhaseItems [i].isTweening)
            {
                isTweening = true;
                break;
            }
        }

        return isTweening;
    }

    /// <summary>
    /// Turns each direct child into a piece, adding a PhaseTransition if it lacks one. A LevelTiles
    /// entry tween is set to None so it does not compete with the drop. A second pass links each
    /// ScoreStarItem to its piece so that pickups can reach the manager.
    /// </summary>
    [Inspect]
    public void SetItems()
    {
        lPhaseItems = new List<PhaseTransition> ();
        foreach (Transform item in transform) {
            PhaseTransition phaseItem = item.GetComponent<PhaseTransition> ();
            if (!phaseItem)
                phaseItem = item.gameObject.AddComponent<PhaseTransition> ();
            phaseItem.SetItem ();
            lPhaseItems.Add(phaseItem);
            LevelTiles lTiles = item.GetComponent<LevelTiles> ();
            if (lTiles) {
                lTiles.initalTileMoveTween = LevelTiles.MoveTween.None;
            }
        }
        for (int i = 0; i < lPhaseItems.Count; i++) {
            ScoreStarItem scoreItem = lPhaseItems[i].GetComponent<ScoreStarItem> ();
            if (scoreItem) {
                scoreItem.pTrans = lPhaseItems [i];
            }        
        }
    }
}
