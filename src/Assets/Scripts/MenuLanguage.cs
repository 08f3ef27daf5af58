/*
 * Language picker that skips straight to Menu once a language is stored; otherwise it loads the
 * chosen language's text and stores the choice before opening Menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuLanguage : MonoBehaviour {


    // Use this for initialization
    void Awake() {
        if(GameOptions.IsLanguageConfigured())
        {
            SceneManager.LoadScene("Menu");
        }
    }

    public void SetLanguage(string strLang) {
        LocalizationManager.instance.LoadLocalizedText(strLang);
        GameOptions.SetLanguage(strLang);
        SceneManager.LoadScene("Menu");
    }
}
