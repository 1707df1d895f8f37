/*
 * Acts as a one-shot pickup. When the player touches it, it hides itself, removes its minimap
 * entry, plays a sound and spawns a HUD text that shows "1". The TargetPosition mission gets its
 * credit only when that HUD tween finishes, through OnHudTweenFinish.
 */
using UnityEngine;

[RequireComponent(typeof(MyMinimapItem))]
public class TargetPosition : MonoBehaviour
{
    /// <summary>
    /// Cached transform that the HUD text uses as its anchor.
    /// </summary>
    private Transform mTrans;

    [SerializeField]
    private MyMinimapItem minimapItem;

    private void Awake()
    {
        mTrans = transform;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // An inactive object gets no more trigger events, so the pickup fires only once.
            gameObject.SetActive(false);
            minimapItem.DestroyMinmapItem();
            AudioAssistant.Shot("Coindrop");

            UITransformType uiType = UITransformType.None;
            MissionType mType = MissionType.Coin;

            Sprite sprite = MyGameAssistant.main.GetMissionSprite(MissionType.TargetPosition);
            ItsPoolItem poolItem = MyUIItemPoolManager.main.SpawnObject(MyUIItemType.HudText);

            // If the pool returns another type, no HUD is shown and OnHudTweenFinish never runs,
            // so the mission is not credited.
            if (poolItem is MyHudTextBase)
            {
                MyHudTextBase textBase = (MyHudTextBase)poolItem;
                textBase.SetInfo(mTrans, Vector3.zero, sprite, "1", 0.1f, mType, uiType, OnHudTweenFinish);
            }
        }
    }

    private void OnHudTweenFinish()
    {
        // Adds one unit to the mission after the HUD animation ends.
        LevelManager.main.SetMissionNum(MissionType.TargetPosition, 1f);
        AudioAssistant.Shot("Coindrop");
    }
}
