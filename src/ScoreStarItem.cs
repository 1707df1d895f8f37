/*
 * Acts as a collectible score item on a phase piece. When the player enters its trigger it hides
 * itself and shows a floating score. When that animation ends it credits coins and tells the phase
 * manager that one item was collected.
 */
using UnityEngine;
using WELROZO;

[RequireComponent(typeof(PhaseTransition))]
public class ScoreStarItem : MonoBehaviour
{
    private Transform mTrans;
    [HideInInspector]
    public GameObject mGo;
    [SerializeField]
    private Vector3 hudOffset = new Vector3 (0, 100, 0);
    public PhaseTransition pTrans;

    public int itemCount = 1;

    void Awake()
    {
        mTrans = transform;
        mGo = gameObject;
    }

    void OnTriggerEnter(Collider other)
    {  
        if (other.CompareTag ("Player")) {
            AudioAssistant.Shot ("Coin");
            // Hiding the object first stops further trigger events while the HUD plays.
            mGo.SetActive (false);
            var itemHud = MyUIItemPoolManager.main.SpawnObject (MyUIItemType.HudText);     
            // The HUD shows ten times itemCount, while the callback credits itemCount itself.
            itemHud.GetComponent<MyHudTextBase> ().SetInfo (mTrans, Vector3.zero, MyGameAssistant.main.GetItemSprite ("InfinityScoreItem"), (itemCount * 10).ToString (), 0.1f, MissionType.None, UITransformType.LimitationPanel, OnHudTweenFinish);
        }
    }

    void OnHudTweenFinish()
    {
        LevelManager.main.SetMissionNum(MissionType.Coin, itemCount);   
        // pTrans is linked by the group's SetItems, and its pManager is set by the group's Inital.
        pTrans.pManager.CollectScoreItem ();    
    }
}
