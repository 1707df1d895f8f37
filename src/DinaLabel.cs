/*
 * Fills a text component from either a localization key or a literal string, then swaps each
 * {name} placeholder listed in masks for the output of a named generator in a shared static table.
 * Initialize builds that table once, when the first instance wakes. Each generator reads live game
 * state, such as level, score, lives and timers, each time it is called. The label refreshes when
 * it is enabled, on ItemCounter.refresh, and, if update is set, every delay seconds of unscaled
 * time. A language change only swaps the font on whichever of Text, TextMesh or TextFxUGUI is
 * present.
 */
using UnityEngine.UI;
using UnityEngine;
using System;
using System.Collections.Generic;

public class DinaLabel: MonoBehaviour
{
    /// <summary>
    /// Generators take no input and are called again on every refresh, so each returns a fresh
    /// string built from current state.
    /// </summary>
    public delegate string Word();
    public static Dictionary<string, Word> words = new Dictionary<string, Word>();
    /// <summary>
    /// Guards Initialize, because Dictionary.Add throws on a duplicate key and a second run would
    /// fail on its first entry.
    /// </summary>
    public static bool initialized = false;

    /// <summary>
    /// Pairs a placeholder name (key, written as {key} in the text) with the name of a generator in
    /// words (value). It is Serializable so lists of masks can be edited on the component.
    /// </summary>
    [Serializable]
    public class Mask
    {
        public string key = string.Empty;
        public string value = string.Empty;

        public Mask(string _key)
        {
            key = _key;
        }
    }

    /// <summary>
    /// Any of these three may be missing. Each is null-checked before use, so one label can drive
    /// one or several of them.
    /// </summary>
    Text label;
    TextMesh textMesh;
    TextFx.TextFxUGUI textFx;

    public bool localized;
    public bool richText;
    public string key;
    public string text;
    public bool update;

    float lastTime;

    /// <summary>
    /// Minimum unscaled seconds between timed refreshes. With .2 and a lastTime of 3.0, the next
    /// refresh happens once Time.unscaledTime reaches 3.2.
    /// </summary>
    public float delay = .2f;

    public List<Mask> masks = new List<Mask>();

    void Awake()
    {
        // The table is static and shared, so only the first instance to wake builds it.
        if (!initialized) {
            Initialize();
        }

        ItemCounter.refresh += UpdateLabel;
        // Targets must be found here because Unity calls Awake before OnEnable, and OnEnable's
        // UpdateLabel writes through them.
        GetTargets();
    }

    void Start()
    {
        LocalizationAssistant.OnChangeLanguage += OnChangeLocalization;
        // Applies the current font at once, so the label matches the active language even if no
        // change event fires.
        OnChangeLocalization(LocalizationAssistant.main.current_language);
    }

    void OnDestroy()
    {
        LocalizationAssistant.OnChangeLanguage -= OnChangeLocalization;
        ItemCounter.refresh -= UpdateLabel;
    }

	/// <summary>
	/// Only the font is replaced here. The text itself is not read again.
	/// </summary>
	void OnChangeLocalization(SystemLanguage sl)
    {
        var font = LocalizationAssistant.curFont;

        if (label) {
            label.font = font;
        }
        if (textMesh) {
            textMesh.font = font;
        }
        if (textFx) {
            textFx.font = font;
        }
    }

	public void GetTargets()
    {
        label = GetComponent<Text>();
        textMesh = GetComponent<TextMesh>();
        textFx = GetComponent<TextFx.TextFxUGUI>();
    }

    #region init
    public static void Initialize()
    {
        #region PlaySceme

        // in case in level complete
        words.Add("CurrentLevelComplete", () => {
            // Levels other than Episode show the level type name followed by Mode. Episode levels
            // show a one-based level number between two localized labels, so a curLevel of 4 reads
            // as level 5.
            string output = LevelManager.main.curLevelType.ToString() + " Mode";

            switch (LevelManager.main.curLevelType) {
            case LevelType.Episode:
                output = LocalizationAssistant.main["label_level"] + " " + (SessionManager.main.curLevel + 1) + " " 
                + LocalizationAssistant.main["label_Complete"];
                    break;
            }

            return output;
        });

        words.Add("Congratulation", () => {
            string output = string.Empty;

            switch (LevelManager.main.curLevelType) {
            case LevelType.Episode:
                output = "! Congratulation !";
                break;

            default:
                // Random.Range with int arguments excludes the upper bound, so exactly one of
                // cases 0 to 3 is picked.
                switch (UnityEngine.Random.Range(0, 4)) {
                case 0: output = "! Well Done !";
                    break;

                case 1: output = "! Good Job !";
                    break;

                case 2: output = "! Great Work !";
                    break;

                case 3: output = "! Excellent !";
                    break;
                }
                break;
            }

            return output;

        });

        words.Add("CurrentLevel", () => {

            string output = string.Empty;

            switch (LevelManager.main.curLevelType) {
            case LevelType.Episode:
                
                // The level word and the number sit on two lines. The number is one-based, as in
                // CurrentLevelComplete.
                output = LocalizationAssistant.main["label_level"] + "\n" + (SessionManager.main.curLevel + 1);
                break;

            default:
                output = "Mode" + "\n" + LevelManager.main.curLevelType;
                break;
            }

            return output;

        });

        words.Add("PlaySessionTime", () => {
            return SessionManager.main.sessionTime.ToString();
        });

        words.Add("CurScore", () => {
            string output = string.Empty;

            switch (LevelManager.main.curLevelType) {
            case LevelType.Episode:
                output = SessionManager.main.sessionTime.ToString();
                break;

            default:
                output = LevelManager.main.GetCurLevelScore().ToString();
                break;
            }
            return output;
        });

        // same for all level types
        words.Add("CurLevelType BestScore", () => {
            string output = string.Empty;

            switch (LevelManager.main.curLevelType) {
            case LevelType.Episode:
                output = ProfileAssistant.main.currentUser.GetEpisodeScore(SessionManager.main.curLevel).ToString();
                break;
                
            default:
                output = ProfileAssistant.main.currentUser.GetLevelScore(LevelManager.main.curLevelType).ToString();
                break;
            }
            return output;
        });

        words.Add("BestScore Episode", () => {
            return ProfileAssistant.main.currentUser.GetEpisodeScore(SessionManager.main.curLevel).ToString();
		});
		words.Add("BestScore A", () => {
			return ProfileAssistant.main.currentUser.GetLevelScore(LevelType.A).ToString();
		});
		words.Add("BestScore B", () => {
			return ProfileAssistant.main.currentUser.GetLevelScore(LevelType.B).ToString();
		});
		words.Add("BestScore C", () => {
			return ProfileAssistant.main.currentUser.GetLevelScore(LevelType.C).ToString();
		});
		words.Add("BestScore D", () => {
			return ProfileAssistant.main.currentUser.GetLevelScore(LevelType.D).ToString();
		});

        words.Add("LifesCount", () => {
            return ProfileAssistant.main.currentUser[ItemID.life].ToString();
        });

        words.Add("ExtraLifesCount", () => {
            // Negative stored values are shown as 0.
            return System.Math.Max(Reference.Get("ExtraLifes"), 0).ToString();
        });

        words.Add("NextLifeTimer", () => {
            // Shows zeros when no refill is pending or when lives already fill every slot, so a
            // leftover next_life_time is not counted down.
            if (!ProfileAssistant.main.currentUser.next_life_time.HasValue ||
                ProfileAssistant.main.currentUser[ItemID.life] >= ProfileAssistant.main.currentUser[ItemID.lifeslot]) {
                return "00:00:00";
            }

            TimeSpan remeinTime = ProfileAssistant.main.currentUser.next_life_time.Value - DateTime.UtcNow;

            // A refill time already in the past would give negative fields, so it also shows
            // zeros.
            if (remeinTime.TotalSeconds <= 0) {
                return "00:00:00";
            }

            return string.Format("{0:00}:{1:00}:{2:00}", remeinTime.Hours, remeinTime.Minutes, remeinTime.Seconds);
        });

        words.Add("NextRewardAdTimer", () => {
            TimeSpan remeinTime = AdAssistant.main.GetRemainTime();

            if (remeinTime.TotalSeconds <= 0) {
                // An empty string is returned once the remaining time has run out, so no countdown
                // is shown.
                return string.Empty;
            }

            return string.Format("{0}:{1}", remeinTime.Minutes, remeinTime.Seconds);
        });


        words.Add("UnlimitedLifeTimer", () => {
            if (!ProfileAssistant.main.currentUser.unlimited_lifes.HasValue) {
                return "00:00:00";
            }

            TimeSpan remeinTime = ProfileAssistant.main.currentUser.unlimited_lifes.Value - DateTime.UtcNow;

            if (remeinTime.TotalSeconds <= 0) {
                return "00:00:00";
            }

            // Unlike NextLifeTimer, this format adds a leading days field.
            return string.Format("{0:00}:{1:00}:{2:00}:{3:00}", remeinTime.Days, remeinTime.Hours, remeinTime.Minutes, remeinTime.Seconds);
        });

        words.Add("SpinRefillTime", () => {
            TimeSpan remeinTime = ServiceAssistant.main.spin_raward_time - DateTime.UtcNow;

            if (remeinTime.TotalSeconds <= 0) {
                // Once the spin reward time is reached, the countdown is replaced by a ready
                // message.
                return "Free Spin";
            }

            return string.Format("{0:00}:{1:00}:{2:00}", remeinTime.Hours, remeinTime.Minutes, remeinTime.Seconds);
        });

        words.Add("InfinityModeScore", () => {
            return LevelManager.main.GetCurLevelScore().ToString();
        });

        words.Add("Curent User Level", () => {
            return ProfileAssistant.main.currentUser.level.ToString();
        });

        words.Add("Cur Limitation Type", () => {
            string output = string.Empty;

            switch (LevelManager.CurLevelInfo.limitationtype) {
            // No limitation yields an empty string.
            case LimitationType.None:
                break;

            case LimitationType.Move:
                output = LocalizationAssistant.main["label_extramoves"];
                break;

            case LimitationType.Time:
                output = LocalizationAssistant.main["label_extratime"];
                break;
            }

            return output;
        });
		words.Add("No More Limitation Title", () => {
			switch (LevelManager.CurLevelInfo.limitationtype) {
            case LimitationType.None:
	                return string.Empty;
			case LimitationType.Move:
					return LocalizationAssistant.main["label_nomove_title"];
			case LimitationType.Time:
					return LocalizationAssistant.main["label_notime_title"];
			default:
				return string.Empty;
			}
		});

        words.Add("Gold", () => {
            return ProfileAssistant.main.currentUser[ItemID.gold].ToString();
        });

        words.Add("AddLimitation", () => {
            // Any type other than Move, including None, reports the time increase.
            return (LevelManager.CurLevelInfo.limitationtype == LimitationType.Move) 
                ? Project.main.ResurrectionIncreaseLimitationMove.ToString() 
                : Project.main.ResurrectionIncreaseLimitationTime.ToString();
        });

        words.Add("PlayerLevel", () => {
            return PlayerManager.main.playerLevel.ToString();
        });

        words.Add("HintCost", () => {
            return Project.main.Hint_Cost.ToString();
        });

        words.Add("SheildCost", () => {
            return Project.main.ShieldCost.ToString();
        });

        words.Add("ResurrectionCost", () => {
            return Project.main.ResurrectionCost.ToString();
        });

        #endregion

        initialized = true;
    }
    #endregion

    /// <summary>
    /// Writes the same string to every target component that exists.
    /// </summary>
    public void Set(string text)
    {
        if (label) {
            label.text = text;
        }
        if (textMesh) {
            textMesh.text = text;
        }
        if (textFx) {
            textFx.text = text;
        }
    }

    void OnEnable()
    {
        UpdateLabel();
    }

    void Update()
    {
        if (!update) {
            return;
        }

        // Unscaled time keeps this timer running independently of Time.timeScale. Because lastTime
        // starts at 0, the first timed refresh comes once unscaled time passes delay.
        if (lastTime + delay > Time.unscaledTime) {
            return;
        }

        lastTime = Time.unscaledTime;

        UpdateLabel();

    }

    void UpdateLabel()
    {
        string label_text = GetText();

        foreach (Mask mask in masks) {
            // Masks are applied in list order, and each one replaces every occurrence of its
            // {key}. A value that is not in words makes the dictionary indexer throw
            // KeyNotFoundException.
            label_text = label_text.Replace("{" + mask.key + "}", words[mask.value]());
        }

        Set(label_text);
    }

    /// <summary>
    /// Fills the positional placeholders {0}, {1} and so on in a localized string from the array.
    /// For a text of Get {0} coins and masks of {"50"}, it returns Get 50 coins.
    /// </summary>
    public static string GetUnMaskedText(string localizedKey, string[] masks)
    {
        string label_text = LocalizationAssistant.main[localizedKey];

        for (int i = 0; i < masks.Length; i++) {
            label_text = label_text.Replace("{" + i + "}", masks[i]);
        }

        return label_text;
    }

    public string GetText()
    {
        // localized chooses between looking up key in the localization assistant and returning the
        // raw text field.
        return localized ? LocalizationAssistant.main[key] : text;
    }
}
