// Strings per language: Resources/Loc/<LANGUAGE>.csv (CSVParser rules), header line, then rows "category,key,text" (category empty = no category; text = rest of the line, may hold commas; \n = newline).
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Looks up the localised strings of the current language by category and key.
/// Created on first use and kept across scenes.
/// </summary>
public class LocManager : MonoBehaviour
{
    public enum Languages
    {
        ENGLISH,
    }

    public enum Categories
    {
        Overworld,
        Achievements,
    }

    [Serializable]
    private class LanguageFont
    {
        public Languages language;
        public TMP_FontAsset font;
    }

    private const string kResourcesPath = "Loc/";

    private static LocManager instance;
    public static LocManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("LocManager").AddComponent<LocManager>();
            }
            return instance;
        }
    }

    [SerializeField]
    private LanguageFont[] fonts = new LanguageFont[0];                 //fonts of the languages that do not use the labels' default font.

    public Languages CurrentLanguage { get; private set; }

    private readonly Dictionary<string, string> uncategorised = new Dictionary<string, string>();
    private readonly Dictionary<Categories, Dictionary<string, string>> strings = new Dictionary<Categories, Dictionary<string, string>>();

    private void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);

        //the system language when there are strings for it, else english.
        Languages language;
        if (!Enum.TryParse(Application.systemLanguage.ToString().ToUpperInvariant(), out language)
            || Resources.Load<TextAsset>(kResourcesPath + language) == null)
        {
            language = Languages.ENGLISH;
        }
        CurrentLanguage = language;
        Load(language);
    }

    private void Start()
    {
        //strings are ready; tell listeners once everything created with us has woken up.
        Observers.system.Dispatch(new SystemObserver.RefreshLocales());
    }

    private void Load(Languages language)
    {
        uncategorised.Clear();
        foreach (Categories category in Enum.GetValues(typeof(Categories)))
        {
            strings[category] = new Dictionary<string, string>();
        }

        CSVParser.ParseFromResources(kResourcesPath + language, (CSVParser.CSVFile file, CSVParser.CSVRow row) =>
        {
            if (row.data.Length < 3)
            {
                if (row.data.Length > 1 || row.data[0].Length > 0)
                {
                    Debug.LogError(string.Format("locale row {0} of '{1}' needs category,key,text", row.index, language));
                }
                return;
            }

            Dictionary<string, string> table = uncategorised;
            if (row.data[0].Length > 0)
            {
                Categories category;
                if (!Enum.TryParse(row.data[0], out category))
                {
                    Debug.LogError(string.Format("unknown locale category '{0}' in '{1}'", row.data[0], language));
                    return;
                }
                table = strings[category];
            }

            string key = row.data[1];
            if (table.ContainsKey(key))
            {
                Debug.LogError(string.Format("duplicate locale key '{0}' in category '{1}' of '{2}'", key, row.data[0], language));
            }
            table[key] = string.Join(",", row.data, 2, row.data.Length - 2);
        });
    }

    public bool Contains(Categories category, string key)
    {
        return strings[category].ContainsKey(key);
    }

    /// <summary>
    /// Text of a key, formatted with the arguments; the key itself when missing.
    /// </summary>
    public string Get(Categories category, string key, params object[] args)
    {
        string text;
        if (!strings[category].TryGetValue(key, out text))
        {
            Debug.LogWarning(string.Format("missing locale '{0}' in category ({1})", key, category));
            return key;
        }
        return Format(text, args);
    }

    /// <summary>
    /// Text of a key without a category: the uncategorised rows first, then every category.
    /// </summary>
    public string Get(string key, params object[] args)
    {
        string text;
        if (!uncategorised.TryGetValue(key, out text))
        {
            foreach (Categories category in Enum.GetValues(typeof(Categories)))
            {
                if (strings[category].TryGetValue(key, out text))
                {
                    return Format(text, args);
                }
            }
            Debug.LogWarning(string.Format("missing locale '{0}'", key));
            return key;
        }
        return Format(text, args);
    }

    /// <summary>
    /// Text of a label's key. A label's key is its english text, so in english a missing row is the key itself.
    /// </summary>
    public bool Get(Categories category, string key, out string text)
    {
        if (strings[category].TryGetValue(key, out text))
        {
            return true;
        }
        if (CurrentLanguage == Languages.ENGLISH)
        {
            text = key;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Writes the text of the key into the label in the font of the current language.
    /// The label scales its size and curve per language afterwards.
    /// </summary>
    public void SetText(UILocTextMeshLabel label, Categories category, string key)
    {
        string text;
        Get(category, key, out text);
        label.TextMesh.text = string.IsNullOrEmpty(text) ? "[MISSING!]" : text;

        TMP_FontAsset font = label.DefaultFont;
        for (int i = 0; i < fonts.Length; i++)
        {
            if (fonts[i].language == CurrentLanguage)
            {
                font = fonts[i].font;
            }
        }
        label.TextMesh.font = font;
    }

    private static string Format(string text, object[] args)
    {
        if (args == null || args.Length == 0)
        {
            return text;
        }
        return string.Format(text, args);
    }
}
