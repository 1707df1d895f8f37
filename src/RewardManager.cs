/*
 * Runs the reward screen. SetReward stores the reward, shows the "Reward" page, closes the chest,
 * clears any old character and fills the labels, then starts CheckPageTween. That coroutine waits
 * for panel animations to finish, opens the chest and grants the reward by type. Gold and diamond
 * go through ISpawnRewardItem, which credits the profile first and then flies pooled icons to the
 * matching counter label. Characters and items are credited and shown directly.
 * UIAssistant.ProtectChangePage is set true while the sequence runs and set false when it ends.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class RewardManager : MonoBehaviour {

    #region Statics

    /// <summary>
    /// Set in Awake, so the most recently awakened instance replaces any earlier one.
    /// </summary>
    public static RewardManager main;

    #endregion

    private void Awake()
    {
        main = this;
    }

    #region Variables

    [SerializeField]
    Transform coinSpawnCenterPos;
    [SerializeField]
    float coinRangeX, coinRangeY;
    [SerializeField]
    float coinStartDelayRandom = 2f;
    [SerializeField]
    float coinTweenTime = 1f;

    [SerializeField]
    Transform characterSpawnPos;
    [SerializeField]
    Transform getCharacterEffectPos;

    [SerializeField]
    Text goldCountLbl;
    [SerializeField]
    Text diamondCountLbl;

    [SerializeField]
    Image rewatdItemImage;
    [SerializeField]
    Text rewardItemLbl;

    Transform spawnedCharacter;

    [SerializeField]
    Animation chestAni;
    [SerializeField]
    string chestOpenAni;
    [SerializeField]
    string chestCloseAni;

    [SerializeField]
    Transform windowRoot;

    [SerializeField]
    GameObject expRoot;

    #endregion

    #region Unitys

    /// <summary>
    /// Copied in by SetReward and read later by CheckPageTween, which runs after SetReward has
    /// returned.
    /// </summary>
    MissionRewardType mtype;
    ItemID itemID;
    int rewardcount;
    bool isLevelComplete;

    public void SetReward(MissionRewardType mtype, ItemID itemID, int rewardcount, bool isLevelComplete)
    {
        this.mtype = mtype;
        this.itemID = itemID;
        this.rewardcount = rewardcount;
        expRoot.SetActive(isLevelComplete);
        UIAssistant.main.ShowPage("Reward");
        this.isLevelComplete = isLevelComplete;

        // Halts any reward sequence still running from an earlier SetReward call before the screen
        // is reset.
        StopAllCoroutines();

        if (spawnedCharacter)
            Destroy(spawnedCharacter.gameObject);

        spawnedCharacter = null;

        // Plays the close clip, jumps to its end and samples it, so the chest shows closed at once
        // without animating, then stops it.
        chestAni.Stop();
        chestAni.Play(chestCloseAni);
        chestAni[chestCloseAni].time = chestAni[chestCloseAni].length;
        chestAni.Sample();
        chestAni.Stop();

        rewardItemLbl.text = string.Empty;
        rewatdItemImage.sprite = MyGameAssistant.main.GetItemSprite("questionmark");

        // These show balances from before the reward; ISpawnRewardItem counts up from here as
        // icons land.
        goldCountLbl.text = ProfileAssistant.main.currentUser[ItemID.gold].ToString();
        diamondCountLbl.text = ProfileAssistant.main.currentUser[ItemID.diamond].ToString();

        StartCoroutine(CheckPageTween());
    }

    public void BackBtn()
    {
        // After a level win, going back leads to the win page instead of whatever page came
        // before.
        if (isLevelComplete)
            UIAssistant.main.ShowPage("YouWin");
        else
            UIAssistant.main.ShowPreviousPage();
    }

    IEnumerator CheckPageTween()
    {
        // Yields one frame before polling, so animations started by ShowPage in SetReward can
        // register in CPanel.uiAnimation.
        yield return 0;

        while (CPanel.uiAnimation > 0)
            yield return 0;

        UIAssistant.ProtectChangePage = true;

        yield return new WaitForSeconds(1f);

        chestAni.Play(chestOpenAni);

        yield return new WaitForSeconds(0.5f);

        switch(mtype)
        {
            case MissionRewardType.None:
                break;
            case MissionRewardType.Gold:
            case MissionRewardType.Diamond:
                // Nested coroutine; this case finishes only after every flying icon has landed.
                yield return StartCoroutine(ISpawnRewardItem(mtype));
                break;
            case MissionRewardType.Character:
                AchievementManager.main.CheckCharacterCollect();

                rewatdItemImage.sprite = MyGameAssistant.main.GetItemSprite(itemID);

                AudioAssistant.Shot("Popexplosion");
                MySpawnPool.main.GetMyItem(MyPoolItem.GetCharacter, getCharacterEffectPos.position);

                yield return new WaitForSeconds(0.5f);

                spawnedCharacter = PlayerManager.main.GetCharacter(itemID, characterSpawnPos, Vector3.one, Vector3.zero, Quaternion.identity);
                MyUtils.ChangeLayersRecursively(spawnedCharacter, "UI");

                // Ownership is set to 1, not added to, so getting the same character again leaves
                // the count unchanged.
                ProfileAssistant.main.currentUser[itemID] = 1;
                ProfileAssistant.main.SaveOnDevice();

                rewardItemLbl.text = LocalizationAssistant.main[MyGameAssistant.main.GetItemInfo(itemID).itemNameKey];

                yield return new WaitForSeconds(1f);
                break;

            case MissionRewardType.Item:

                rewatdItemImage.sprite = MyGameAssistant.main.GetItemSprite(itemID);

                // Items stack: rewardcount is added to the stored amount.
                ProfileAssistant.main.currentUser[itemID] += rewardcount;
                ProfileAssistant.main.SaveOnDevice();

                rewardItemLbl.text = LocalizationAssistant.main[MyGameAssistant.main.GetItemInfo(itemID).itemNameKey] + " " + rewardcount.ToString();
            
                break;
        }

        UIAssistant.ProtectChangePage = false;

        // Refreshes other counters after the profile values changed above.
        ItemCounter.RefreshAll();
    }

    /// <summary>
    /// curCount is the running value shown in rLbl, and waitCount is the number of icons still in
    /// flight.
    /// </summary>
    public int curCount;
    public int waitCount;

    IEnumerator ISpawnRewardItem(MissionRewardType itype)
    {
        int rItemNum = 0;

        Text rLbl = null;

        // Applies the selected character's bonus rate and truncates. For example, rewardcount 25
        // with rate 0.2 gives 30, so bonusCount is 5.
        rItemNum = (int)(rewardcount * (1f + PlayerManager.SelectedCharacterInfo.GetAbility(CharacterAbilityType.BonusRewardGold_DiamondRate)));
        int bonusCount = rItemNum - rewardcount;

        Sprite rIcon = null;

        Vector3 tPos = Vector3.zero;

        // rLbl, rIcon and tPos are set only for Gold and Diamond, the only types CheckPageTween
        // passes here.
        switch (itype)
        {
            case MissionRewardType.Gold:
                rewatdItemImage.sprite = MyGameAssistant.main.GetItemSprite("Gold");
                curCount = ProfileAssistant.main.currentUser[ItemID.gold];
                rLbl = goldCountLbl;

                rewardItemLbl.text = string.Format("{0} {1} {2}", LocalizationAssistant.main[MyGameAssistant.main.GetItemInfo(ItemID.gold).itemNameKey], rItemNum.ToString()
                    , string.Format("(<size=30>{0}:{1}</size>)"
                    , LocalizationAssistant.main["label_bonus"], bonusCount.ToString()));

                // The full total is credited and saved before any icon moves, so the label
                // animation is only a display of it.
                ProfileAssistant.main.currentUser[ItemID.gold] += rItemNum;
                rIcon = MyGameAssistant.main.GetItemSprite(ItemID.gold);

                tPos = goldCountLbl.transform.position;
                break;
            case MissionRewardType.Diamond:
                rewatdItemImage.sprite = MyGameAssistant.main.GetItemSprite("Diamond");
                curCount = ProfileAssistant.main.currentUser[ItemID.diamond];
                rLbl = diamondCountLbl;

                rewardItemLbl.text = string.Format("{0} {1} {2}", LocalizationAssistant.main[MyGameAssistant.main.GetItemInfo(ItemID.diamond).itemNameKey], rItemNum.ToString()
                    , string.Format("(<size=30>{0}:{1}</size>)"
                    , LocalizationAssistant.main["label_bonus"], bonusCount.ToString()));

                ProfileAssistant.main.currentUser[ItemID.diamond] += rItemNum;
                rIcon = MyGameAssistant.main.GetItemSprite(ItemID.diamond);

                tPos = diamondCountLbl.transform.position;

                break;
        }

        ProfileAssistant.main.SaveOnDevice();

        // Splits the total into icons worth 10 and icons worth 1. For example, 37 gives 3 tens and
        // 7 ones, so waitCount starts at 10.
        int count10 = rItemNum / 10;
        int count1 = rItemNum % 10;

        waitCount = count10 + count1;

        UIAssistant.ProtectChangePage = true;

        while (count10 > 0)
        {
            // Spawns one icon per frame.
            yield return 0;
            count10--;

            var rc = MySpawnPool.main.GetRewardItem(windowRoot);

            // Start point is the spawn center plus a random offset: each axis gets a coin-flip
            // sign and a size up to coinRangeX or coinRangeY. Delay is 0 to coinStartDelayRandom,
            // and duration is half to the full coinTweenTime.
            rc.StartTween(10, rIcon, coinSpawnCenterPos.localPosition + new Vector3(((UnityEngine.Random.value > 0.5f ? 1f : -1f) * (UnityEngine.Random.Range(0f, coinRangeX))),
                ((UnityEngine.Random.value > 0.5f ? 1f : -1f) * (UnityEngine.Random.Range(0f, coinRangeY)))), tPos, UnityEngine.Random.Range(0f, coinStartDelayRandom), UnityEngine.Random.Range(coinTweenTime * 0.5f, coinTweenTime), Ease.InBack, () =>
                {
                    // On landing, the label grows by rc.rewardCount and one pending icon is
                    // checked off.
                    waitCount--;
                    curCount += rc.rewardCount;
                    rLbl.text = curCount.ToString();
                    AudioAssistant.Shot("Coindrop");
                });
        }

        while (count1 > 0)
        {
            yield return 0;
            count1--;

            var rc = MySpawnPool.main.GetRewardItem(windowRoot);

            rc.StartTween(1, rIcon, coinSpawnCenterPos.localPosition + new Vector3(((UnityEngine.Random.value > 0.5f ? 1f : -1f) * (UnityEngine.Random.Range(0f, coinRangeX))),
                ((UnityEngine.Random.value > 0.5f ? 1f : -1f) * (UnityEngine.Random.Range(0f, coinRangeY)))), tPos, UnityEngine.Random.Range(0f, coinStartDelayRandom), UnityEngine.Random.Range(coinTweenTime * 0.5f, coinTweenTime), Ease.InBack, () =>
                {
                    waitCount--;
                    curCount += rc.rewardCount;
                    rLbl.text = curCount.ToString();
                    AudioAssistant.Shot("Coindrop");
                });
        }

        // Waits for every landing callback, so the label reaches the final total before page
        // changes are allowed again.
        while (waitCount > 0)
            yield return 0;

        UIAssistant.ProtectChangePage = false;
    }

    #endregion
}
