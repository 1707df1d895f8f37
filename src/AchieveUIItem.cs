/*
 * Shows one achievement entry as a row with a claim button. SetInfo stores the entry and redraws
 * the row through Refresh, and a reward click records the claim and then redraws the row.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One achievement series' row: the entry's title, text, progress and reward. The reward button
/// is usable once the entry is complete and not yet claimed.
/// </summary>
public class AchieveUIItem : MonoBehaviour
{
    public Button rewardBtn;
    [SerializeField]
    private Text titleLbl;
    [SerializeField]
    private Text contentLbl;
    [SerializeField]
    private Text progressLbl;
    [SerializeField]
    private Text rewardNumLbl;
    [SerializeField]
    private ScrollRectEnsureVisible srv;

    private AAchieveInfo info;

    private void Awake()
    {
        // Added once in Awake, so later SetInfo calls never stack extra listeners.
        rewardBtn.onClick.AddListener(OnClickReward);
    }

    public void SetInfo(AAchieveInfo info)
    {
        this.info = info;
        Refresh();
    }

    public void Refresh()
    {
        if (info == null)
            return;

        titleLbl.text = info.GetTitle();
        contentLbl.text = info.GetContent();
        progressLbl.text = string.Format("{0}/{1}", info.GetCurAchieveNumber(), info.GetAchieveTargetNumber());
        rewardNumLbl.text = info.rewardNum.ToString();
        // Enabled only when the entry is complete and not yet claimed, so progress 3/5 leaves it
        // disabled.
        rewardBtn.interactable = info.GetAchieveComplete() && !info.GetRewardComplete();
    }

    public void CenterItem()
    {
        // Without a scroller assigned, centering does nothing.
        if (srv)
            srv.CenterOnItem(GetComponent<RectTransform>());
    }

    private void OnClickReward()
    {
        AudioAssistant.Shot("UIButton");
        if (info == null)
            return;
        info.SetRewardComplete();
        // Redraws so the button state reflects the claim just recorded.
        Refresh();
    }
}
