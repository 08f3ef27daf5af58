/*
 * Loads a language's key–value text from an XML resource into a dictionary held by one persistent
 * singleton, and answers lookups from it. The first instance loads the language stored in
 * GameOptions, and any later duplicate destroys its own object.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;


[System.Serializable]
public class LocalizationData
{
    public LocalizationItem[] items;
}

[System.Serializable]
public class LocalizationItem
{
    public string key;
    public string value;
}

public class LocalizationManager : MonoBehaviour
{
    public static LocalizationManager instance;
    /// <summary>
    /// The dictionary is replaced, not cleared, on every load.
    /// </summary>
    private Dictionary<string, string> localizedText;
    private bool isReady;
    private bool isRTL = false;

    private string missingTextString = "Localized text not found";

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            LoadLocalizedText(GameOptions.GetLanguage());
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
    }

    public bool IsRTL()
    {
        return isRTL;
    }

    public void LoadLocalizedText(string fileName)
    {
        // Only the exact name loc_ar marks the language as right-to-left.
        if (fileName == "loc_ar")
        {
            isRTL = true;
        }
        else
        {
            isRTL = false;
        }

        localizedText = new Dictionary<string, string>();

        TextAsset ta = Resources.Load<TextAsset>(fileName);
        // A missing resource leaves an empty dictionary and leaves isReady unchanged, so every
        // lookup then returns the missing-text string.
        if (ta == null)
        {
            Debug.Log("ta null");
            return;
        }

        string data = ta.text;

        XmlDocument xmlDoc = new XmlDocument();
        // With no resolver set, external entities and DTDs referenced by the file are not fetched.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(ta.text);
        XmlElement root = xmlDoc.DocumentElement;

        // The document element must contain a Language element whose children are all elements
        // carrying a name attribute. Add throws on a repeated name, and the loop's cast expects no
        // non-element children such as comments.
        XmlElement files = root["Language"];
        if (files != null)
        {
            foreach (XmlElement item in files)
            {
                localizedText.Add(item.GetAttribute("name"), item.InnerText);
            }
        }

        Debug.Log("Data loaded, dictionary contains: " + localizedText.Count + " entries");
        isReady = true;
    }


    public string GetLocalizedValue(string key)
    {
        // When nothing is loaded or the key is absent, the fixed placeholder text is returned.
        string result = missingTextString;
        if (localizedText != null && localizedText.ContainsKey(key))
        {
            result = localizedText[key];
        }

        return result;
    }

    public bool GetIsReady()
    {
        return isReady;
    }
}  
