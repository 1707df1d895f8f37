using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Words of the current language, from Resources/Localization/&lt;Language&gt;.txt ("key=value" lines,
/// "\n" in a value is a line break). The language the player picks is remembered.
/// </summary>
public class LocalizationAssistant : MonoBehaviour
{
    const string PrefKey = "Language";

    public static LocalizationAssistant main;
    public static Action<SystemLanguage> OnChangeLanguage = delegate { };
    public List<SystemLanguage> languages = new List<SystemLanguage> { SystemLanguage.English, SystemLanguage.Korean };
    public SystemLanguage current_language;

    Dictionary<string, string> words = new Dictionary<string, string>();

    // The font of the current language, else the default font.
    public static Font curFont
    {
        get
        {
            MyGameAssistant ga = MyGameAssistant.main;
            if (!ga || !main) return null;
            return ga.fontList.ContainsKey(main.current_language) ? ga.fontList[main.current_language] : ga.defaultFont;
        }
    }

    void Awake()
    {
        main = this;
        SystemLanguage lang = (SystemLanguage)PlayerPrefs.GetInt(PrefKey, (int)Application.systemLanguage);
        Load(languages.Contains(lang) ? lang : languages[0]);
    }

    public void LearnLanguage(SystemLanguage language)
    {
        Load(language);
        PlayerPrefs.SetInt(PrefKey, (int)language);
        PlayerPrefs.Save();
        OnChangeLanguage(language);
    }

    void Load(SystemLanguage language)
    {
        current_language = language;
        words.Clear();
        TextAsset asset = Resources.Load<TextAsset>("Localization/" + language);
        if (!asset) return;
        foreach (string line in asset.text.Split('\n'))
        {
            int i = line.IndexOf('=');
            if (i > 0 && !line.StartsWith("#"))
                words[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim().Replace("\\n", "\n");
        }
    }

    // An unknown key shows as itself.
    public string this[string key]
    {
        get
        {
            string s;
            return key != null && words.TryGetValue(key, out s) ? s : key;
        }
    }
}
