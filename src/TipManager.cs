/*
 * Keeps at most one tip on screen under this transform and exposes itself through a static main
 * reference. SpawnTip replaces any current tip and remembers a save key. ConfirmKey writes that
 * key into the current user's profile and removes the tip. Any page change removes the tip without
 * saving.
 */
using UnityEngine;
using UnityEngine.UI;

public class TipManager : MonoBehaviour
{
    public static TipManager main;

    private Transform tipRoot;
    private string saveKey;

    private void Awake()
    {
        main = this;

        tipRoot = transform;
        UIAssistant.onShowPage += OnShowPage;
    }

    private void OnDestroy()
    {
        UIAssistant.onShowPage -= OnShowPage;
    }

    private void OnShowPage(string p)
    {
        DestroySpawnedTip();
    }

    private Transform spawnedTip;
    public void SpawnTip(Transform pref, string saveKey)
    {
        DestroySpawnedTip();

        spawnedTip = Instantiate(pref);
        spawnedTip.SetParent(tipRoot);
        spawnedTip.localRotation = Quaternion.identity;
        spawnedTip.localScale = Vector3.one;
        RectTransform rt = spawnedTip.GetComponent<RectTransform>();
        // With zero sizeDelta, the tip takes exactly its anchored area, for example the whole
        // parent when the anchors stretch.
        rt.sizeDelta = Vector2.zero;
        spawnedTip.localPosition = Vector3.zero;
        this.saveKey = saveKey;
    }

    private void DestroySpawnedTip()
    {
        if (spawnedTip)
        {
            Destroy(spawnedTip.gameObject);

        }
        spawnedTip = null;
    }

    public void ConfirmKey()
    {
        // Without a shown tip nothing is saved, so repeated confirmations save only once.
        if (!spawnedTip)
        {
            return;
        }

        if (!string.IsNullOrEmpty(saveKey))
        {
            ProfileAssistant.main.currentUser[saveKey] = 1;
            ProfileAssistant.main.SaveOnDevice();
        }
        DestroySpawnedTip();
    }
}
