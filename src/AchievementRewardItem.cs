/*
 * Shows a reward by putting the given text in the label and the given sprite in the image.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementRewardItem : MonoBehaviour
{
    [SerializeField]
    private Text text;

    [SerializeField]
    private Image rewardImage;

    public void SetInfo(string t, Sprite s)
    {
        text.text = t;
        rewardImage.sprite = s;
    }
}
