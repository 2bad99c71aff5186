// A working replacement of NGUI's Localization written for this project.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The translated texts of one language at a time. A language is a TextAsset named after it (taken
/// from `languages`, else loaded with Resources.Load by its name) of "key = value" lines; empty lines
/// and lines starting with "//" are skipped and "\n" in a key or value is a line break. The choice is kept
/// in PlayerPrefs "Language"; at the start the saved language is loaded, else startingLanguage, else
/// the first of `languages`. A language with no TextAsset leaves no texts, so Localize answers the
/// keys (or the fallbacks).
/// </summary>
public class Localization : MonoBehaviour
{
    private const string PrefsKey = "Language";

    private static Localization mInstance;

    /// <summary>The language TextAssets known; one loaded from Resources is added.</summary>
    public TextAsset[] languages = new TextAsset[0];

    [SerializeField] private string startingLanguage = "en";

    [NonSerialized] private string mLanguage;
    [NonSerialized] private Dictionary<string, string> mDictionary = new Dictionary<string, string>();

    /// <summary>The one Localization: the one in the scene, or a new one on its own object.</summary>
    public static Localization instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = FindObjectOfType<Localization>();
                if (mInstance == null)
                {
                    GameObject go = new GameObject("_Localization");
                    DontDestroyOnLoad(go);
                    mInstance = go.AddComponent<Localization>();
                }
            }
            return mInstance;
        }
    }

    /// <summary>The language in use; setting it loads that language and saves the choice.</summary>
    public string currentLanguage
    {
        get { return mLanguage; }
        set
        {
            if (string.IsNullOrEmpty(value))
            {
                mLanguage = null;
                mDictionary = new Dictionary<string, string>();
                PlayerPrefs.DeleteKey(PrefsKey);
                return;
            }
            if (value == mLanguage)
            {
                return;
            }
            TextAsset asset = FindLanguage(value);
            mLanguage = value;
            mDictionary = asset != null ? Read(asset.text) : new Dictionary<string, string>();
            PlayerPrefs.SetString(PrefsKey, value);
        }
    }

    private void Awake()
    {
        if (mInstance != null && mInstance != this)
        {
            Destroy(this);
            return;
        }
        mInstance = this;
        DontDestroyOnLoad(gameObject);
        string language = PlayerPrefs.GetString(PrefsKey, startingLanguage);
        if (string.IsNullOrEmpty(language) && languages != null && languages.Length > 0 && languages[0] != null)
        {
            language = languages[0].name;
        }
        currentLanguage = language;
    }

    private void OnDestroy()
    {
        if (mInstance == this)
        {
            mInstance = null;
        }
    }

    /// <summary>The text for the key in the current language, or the key itself when there is none.</summary>
    public static string Localize(string key)
    {
        return Localize(key, key);
    }

    /// <summary>The text for the key in the current language, or the fallback when there is none.</summary>
    public static string Localize(string key, string fallback)
    {
        string value;
        Localization loc = instance;
        if (key != null && loc != null && loc.mDictionary.TryGetValue(key, out value))
        {
            return value;
        }
        return fallback;
    }

    private TextAsset FindLanguage(string name)
    {
        if (languages != null)
        {
            foreach (TextAsset asset in languages)
            {
                if (asset != null && asset.name == name)
                {
                    return asset;
                }
            }
        }
        TextAsset loaded = Resources.Load(name, typeof(TextAsset)) as TextAsset;
        if (loaded != null)
        {
            List<TextAsset> known = new List<TextAsset>(languages ?? new TextAsset[0]);
            known.Add(loaded);
            languages = known.ToArray();
        }
        return loaded;
    }

    private static Dictionary<string, string> Read(string text)
    {
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        foreach (string raw in text.Split('\n'))
        {
            string line = raw.Trim();
            if (line.Length == 0 || line.StartsWith("//"))
            {
                continue;
            }
            int equals = line.IndexOf('=');
            if (equals <= 0)
            {
                continue;
            }
            string key = line.Substring(0, equals).Trim().Replace("\\n", "\n");
            string value = line.Substring(equals + 1).Trim().Replace("\\n", "\n");
            dictionary[key] = value;
        }
        return dictionary;
    }
}
