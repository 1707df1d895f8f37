/*
 * Tracks key holder tiles in a static list and marks each one active while its ground tile is
 * occupied by an object tagged Smashable. Each occupancy change on the child GroundCollider
 * updates isActivate, fires the static OnChangeActive and reports the active count to the
 * MatchKeyHolder mission. It also tints the minimap icon gray when the holder is active, and back
 * to its starting color otherwise.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using WELROZO;

public class MyKeyHolder : MonoBehaviour {

    [HideInInspector]
    public static List<MyKeyHolder> lMyKeyHolder = new List<MyKeyHolder>();

	public GroundCollider gc;
    public bool isActivate;

	private UnityEngine.Events.UnityEvent ueTriggerEnter;
	private UnityEngine.Events.UnityEvent ueTriggerExit;

	public static System.Action OnChangeActive= delegate { };

	[SerializeField] MyMinimapItem mapItem;

	private Color initalMIconColor = new Color(0.76048f, 0.88984f, 0.3136f);

	/// <summary>
	/// Counts the holders that are not activated. The active count is the list size minus this
	/// number, so 4 holders with 1 inactive report 3.
	/// </summary>
	public static int GetDeActiveKeyHolder
	{
		get {
			int count= 0;
			if (lMyKeyHolder.Count > 0)
			{
				for (int i= 0; i < lMyKeyHolder.Count; i++)
				{
					if (!lMyKeyHolder[i].isActivate)
						count++;
				}
			}

			return count;
		}
	}

	void Awake()
	{
		if (!mapItem)
		{
			mapItem= GetComponent<MyMinimapItem>();
			if (!mapItem)
			{
				mapItem= gameObject.AddComponent<MyMinimapItem>();
			}
		}
		
		mapItem.mIconType= MinimapIconType.KeyHolder;
		mapItem.minfo.Color= initalMIconColor;

		gc = GetComponentInChildren<GroundCollider>(); 

		gc.OnChangeOccupied += OnChangeOccupied;
		
		lMyKeyHolder.Add(this);

		Transform mTrans= transform;

		int exceptMapCamLayer= LayerMask.NameToLayer("ExceptMapCam");

		Transform t;

		t= mTrans.Find("OBJ_Trigger_A_01");
		if (t)
			t.gameObject.layer= exceptMapCamLayer;

		t= mTrans.Find("SI_WineGlassIcon");
		if (t)
			t.gameObject.layer= exceptMapCamLayer;
    }
    
	void OnDestroy()
	{
		lMyKeyHolder.Remove(this);
	}

	void OnChangeOccupied(IMyCharacterBase c)
	{
		// Any other occupant, or no occupant at all, deactivates the holder.
		if (c != null && c.GetTag() == "Smashable")
		{
			isActivate= true;
            OnChangeActive();

            LevelManager.main.SetMissionNum(MissionType.MatchKeyHolder, lMyKeyHolder.Count - GetDeActiveKeyHolder);

			if (mapItem.mItem)
			{
				mapItem.mItem.SetIconColor(Color.gray);
			}
		}
		else
		{
			isActivate= false;
            OnChangeActive();
            
            LevelManager.main.SetMissionNum(MissionType.MatchKeyHolder, lMyKeyHolder.Count - GetDeActiveKeyHolder);

            if (mapItem.mItem)
			{
				mapItem.mItem.SetIconColor(initalMIconColor);
			}
		}
	}
}
