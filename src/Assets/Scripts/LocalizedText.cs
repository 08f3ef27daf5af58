/*
 * On start, localizes the attached Text only when key is Weapon_Modifications; any other key
 * leaves the text unchanged.
 */
using UnityEngine;

using UnityEngine.UI;

public class LocalizedText : MonoBehaviour {

    public string key;
    // Use this for initialization
    void Start()
    {
        Text t = GetComponent<Text>();

        if (key == "Weapon_Modifications")
        {
            t.text = LocalizationManager.instance.GetLocalizedValue(key);
        }
    }
	
	
}
