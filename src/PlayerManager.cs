/*
 * Keeps the roster of playable characters, the player's experience and level, and the perks that
 * experience unlocks, and mirrors the selection and the experience into ProfileAssistant's current
 * user. Awake indexes lCharacterInfos by ItemID and by list position. Start then reads the stored
 * position and experience from the profile, fills the perk labels and subscribes to language
 * changes, so ProfileAssistant.main must exist by then. Every experience change goes through the
 * playerExp setter, which saves it and recomputes level and percent, and is followed by
 * CalcuateResultPlayerAbility, which adds newly reached perks into resultPlayerAbility. Other code
 * reads the selection through the static main and SelectedCharacterInfo, and hears of changes
 * through OnChangeCharacter.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using AdvancedInspector;
using UnityEngine.UI;

public class PlayerManager : MonoBehaviour
{
    public static PlayerManager main;
    /// <summary>
    /// Starts as an empty handler, so SelectCharacter can call Invoke without a null check unless a
    /// caller assigns null.
    /// </summary>
    public static Action<MyCharacterInfo> OnChangeCharacter = (a) => { };
    public static MyCharacterInfo SelectedCharacterInfo;

    [System.Serializable]
    public class CharacterAbility : UDictionary<CharacterAbilityType, CharacterAbilityInfo> { }
    public CharacterAbility characterAbilityInfo = new CharacterAbility();

    public List<MyCharacterInfo> lCharacterInfos = new List<MyCharacterInfo>();

    //current player information
    public ItemID selectedCharacterIndex;
    /// <summary>
    /// Experience thresholds read by SetLevel in list order; the last entry is also MaxlevelExp.
    /// </summary>
    public int[] levelExp;
    int _playerExp;
    public int playerExp
    {
        get { return _playerExp; }
        set
        {
            _playerExp = value;
            // Writing the property saves the value to the profile and recalculates playerLevel and
            // curLevelPercent; assigning _playerExp directly skips both.
            ProfileAssistant.main.currentUser[ItemID.playerExp] = value;
            SetLevel(value);
        }
    }
    public float curLevelPercent;
    public int MaxlevelExp { get { return levelExp[levelExp.Length - 1]; } }


    /// <summary>
    /// Both maps are filled together in Awake, so every ItemID in CharacterList has exactly one
    /// list position in dIndexID and the reverse.
    /// </summary>
    Dictionary<ItemID, MyCharacterInfo> CharacterList = new Dictionary<ItemID, MyCharacterInfo>();
    Dictionary<int, ItemID> dIndexID = new Dictionary<int, ItemID>();

    //PlayerAbility
    [System.Serializable]
    public class DPlayerAbility : UDictionary<int, PlayerAbility> { }

    public List<PlayerAbility> lPlayerAbility = new List<PlayerAbility>();
    [HideInInspector]
    public Dictionary<PlayerAbilityType, float> resultPlayerAbility = new Dictionary<PlayerAbilityType, float>();

    [System.Serializable]
    public class PAbliityLocaliation : UDictionary<PlayerAbilityType, string> { }
    public PAbliityLocaliation pAbilityLocalization = new PAbliityLocaliation();

    [System.Serializable]
    public class DPlayerAbilityIcon : UDictionary<PlayerAbilityType, Sprite> { }
    public DPlayerAbilityIcon pAbilityIcon = new DPlayerAbilityIcon();

    public int playerLevel = 1;

    public float GetResultPlayerAbility(PlayerAbilityType ptype)
    {
        // A type with no unlocked entry reads as 0 rather than throwing.
        if (resultPlayerAbility.ContainsKey(ptype) == false)
        {
            return 0;
        }
        return resultPlayerAbility[ptype];
    }
    private void SetLevel(int exp)
    {
        // The level is that of the first threshold above exp, and the percent is measured against
        // that threshold alone. With levelExp {100, 300} and exp 150, this gives level 2 at 50%.
        // If exp reaches the last threshold, the level is the last one (levelExp.Length) at 100
        // percent.
        playerLevel = levelExp.Length;
        curLevelPercent = 100;
        for (int i = 0; i < levelExp.Length; i++)
        {
            if (levelExp[i] > exp)
            {
                playerLevel = i + 1;
                curLevelPercent = (100f * exp) / levelExp[i];
                break;
            }
        }
    }
    // Use this for initialization
    void Awake()
    {
        main = this;
        //Dictionary key값으로 등록[데이터 무결성 보장 검사]
        for (int i = 0; i < lCharacterInfos.Count; i++)
        {
            if (CharacterList.ContainsKey(lCharacterInfos[i].itemID))
            {
                // A repeated itemID ends registration, so that entry and every later entry in the
                // list stay out of both maps.
                return;
            }
            CharacterList.Add(lCharacterInfos[i].itemID, lCharacterInfos[i]);
            dIndexID.Add(i, lCharacterInfos[i].itemID);
            // Gives each store item a reference back to its character entry.
            lCharacterInfos[i].cstoreItem.mi = lCharacterInfos[i];

        }
    }

    void CalcuateResultPlayerAbility()
    {
        //calcuate resultPlayerAbility
        for (int i = 0; i < lPlayerAbility.Count; i++)
        {
            // The isActivate flag makes each entry add its amount at most once, so calling this
            // after every experience change does not count a perk twice. Two entries of the same
            // type add up, for example 0.1 and 0.15 give 0.25.
            if (lPlayerAbility[i].isActivate == false && lPlayerAbility[i].requireExp <= _playerExp)
            {
                if (resultPlayerAbility.ContainsKey(lPlayerAbility[i].paType))
                {
                    resultPlayerAbility[lPlayerAbility[i].paType] += lPlayerAbility[i].abilityAmount;
                }
                else
                {
                    resultPlayerAbility.Add(lPlayerAbility[i].paType, lPlayerAbility[i].abilityAmount);
                }
                lPlayerAbility[i].isActivate = true;
            }
        }

    }

    // Use this for initialization
    void Start()
    {
        // The profile stores the list position of the selected character, not its ItemID, and that
        // position must be a key of dIndexID.
        selectedCharacterIndex = dIndexID[ProfileAssistant.main.currentUser[ItemID.selectedcharacter]];

        SelectedCharacterInfo = GetSelectedMyCharacterInfo();

        playerExp = ProfileAssistant.main.currentUser[ItemID.playerExp];

        // The argument is not read; labels take their text and font from LocalizationAssistant's
        // current state.
        OnChangeLocalization(SystemLanguage.English);

        LocalizationAssistant.OnChangeLanguage += OnChangeLocalization;
        //resultPlayerAbility
        CalcuateResultPlayerAbility();
    }
    void OnDestroy()
    {
        LocalizationAssistant.OnChangeLanguage -= OnChangeLocalization;
    }
    void OnChangeLocalization(SystemLanguage sl)
    {
        for (int i = 0; i < lPlayerAbility.Count; i++)
        {
            lPlayerAbility[i].pAbilityUI.indexLbl.font = LocalizationAssistant.curFont;
            lPlayerAbility[i].pAbilityUI.indexLbl.text = (i + 1).ToString();
            lPlayerAbility[i].pAbilityUI.requireExpLbl.font = LocalizationAssistant.curFont;
            lPlayerAbility[i].pAbilityUI.requireExpLbl.text = string.Format("{0} \n {1}", LocalizationAssistant.main["label_exp"], lPlayerAbility[i].requireExp.ToString());

            string strDescription = string.Empty;
            switch (lPlayerAbility[i].paType)
            {
                case PlayerAbilityType.MinimapAbilityIncrease:
                    // Amounts are shown as percentages, so 0.15 becomes "+15%".
                    strDescription = string.Format("{0} +{1}%", LocalizationAssistant.main[pAbilityLocalization[PlayerAbilityType.MinimapAbilityIncrease]], lPlayerAbility[i].abilityAmount * 100f);
                    break;
                case PlayerAbilityType.LimitationIncreaseMove:
                    // The cast drops the fraction, so 3.7 is shown as "+3".
                    strDescription = string.Format("{0} +{1}", LocalizationAssistant.main[pAbilityLocalization[PlayerAbilityType.LimitationIncreaseMove]], (int)lPlayerAbility[i].abilityAmount);
                    break;
                case PlayerAbilityType.LimitationIncreaseTime:
                    strDescription = string.Format("{0} +{1} {2}", LocalizationAssistant.main[pAbilityLocalization[PlayerAbilityType.LimitationIncreaseTime]], (int)lPlayerAbility[i].abilityAmount, LocalizationAssistant.main["label_second"]);
                    break;
                case PlayerAbilityType.IncreaseHeart:
                    strDescription = string.Format("{0} +{1}", LocalizationAssistant.main[pAbilityLocalization[PlayerAbilityType.IncreaseHeart]], lPlayerAbility[i].abilityAmount);
                    break;
                // Types without a case get an empty description.
                default:
                    break;
            }
            lPlayerAbility[i].pAbilityUI.descriptionLbl.font = LocalizationAssistant.curFont;
            lPlayerAbility[i].pAbilityUI.descriptionLbl.text = strDescription;

            //Image
            lPlayerAbility[i].pAbilityUI.abilityImage.sprite = pAbilityIcon[lPlayerAbility[i].paType];

        }
    }

    int ConverIndex(ItemID id)
    {
        // Searches dIndexID by value; First throws if the id is absent, which SelectCharacter
        // avoids by checking CharacterList first.
        return dIndexID.First(x => x.Value == id).Key;
    }
    ItemID ConverIndex(int index)
    {
        if (dIndexID.ContainsKey(index) == false)
        {
            // An unknown position falls back to the character at position 0.
            return dIndexID[0];
        }
        return dIndexID[index];
    }

    public void SelectCharacter(ItemID id)
    {
        if (CharacterList.ContainsKey(id) == false)
        {
            return;
        }
        selectedCharacterIndex = id;
        SelectedCharacterInfo = GetSelectedMyCharacterInfo();

        // Saves the list position, matching the form Start reads back.
        ProfileAssistant.main.currentUser[ItemID.selectedcharacter] = ConverIndex(id);
        OnChangeCharacter.Invoke(CharacterList[id]);
    }

    public MyCharacterInfo GetSelectedMyCharacterInfo()
    {
        return CharacterList[selectedCharacterIndex];
    }
    public MyCharacterInfo GetMyCharacterInfo(ItemID id)
    {
        if (CharacterList.ContainsKey(id) == false)
        {
            return null;
        }
        return CharacterList[id];
    }
    public MyCharacterInfo GetMyCharacterInfo(int index)
    {
        if (dIndexID.ContainsKey(index) == false)
        {
            return null;
        }
        return CharacterList[dIndexID[index]];
    }
    public Transform GetCharacter(int index, Transform parent, Vector3 localScale, Vector3 localPos, Quaternion localRotation)
    {
        ItemID id = ConverIndex(index);
        return GetCharacter(id, parent, localScale, localPos, localRotation);

    }
    public Transform GetCharacter(ItemID id, Transform parent, Vector3 localScale, Vector3 localPos, Quaternion localRotation)
    {
        Transform tr = null;
        MyCharacterInfo mci = GetMyCharacterInfo(id);
        if (mci == null)
        {
            return null;
        }
        // The prefab comes from the character entry. The local scale, position and rotation are
        // set after SetParent, so they end up exactly as given, relative to parent.
        tr = Instantiate<Transform>(mci.prefab);
        tr.SetParent(parent);
        tr.localScale = localScale;
        tr.localPosition = localPos;
        tr.localRotation = localRotation;
        return tr;
    }

    public bool CheckOpenCharacter(ItemID id)
    {
        if (CharacterList.ContainsKey(id) == false)
        {
            return false;
        }
        // A character counts as open when the profile holds a positive count under its ItemID;
        // unregistered ids are never open.
        return ProfileAssistant.main.currentUser[id] > 0;

    }
    public void IncreaseExp(int inc)
    {
        // The setter saves the new total and updates the level before perks are recalculated.
        playerExp += inc;

        CalcuateResultPlayerAbility();
    }


    public int testSetExp;
    [Inspect]
    public void TestSetExp()
    {
        // Sets experience to testSetExp through the same setter and perk recalculation as
        // IncreaseExp.
        playerExp = testSetExp;
        CalcuateResultPlayerAbility();

        foreach (var item in resultPlayerAbility)
        {

        }
    }
}
