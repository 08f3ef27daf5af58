/*
 * Main menu actions: loading scenes, quitting, and opening the language picker.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour
{

    public GameObject btnRate;

    void Awake() {
        // Resets the time scale so that a slowed or paused previous scene does not carry over.
        Time.timeScale = 1;
    }

    public void LoadScene(string sceneName)
	{
		SceneManager.LoadScene(sceneName);
	}

    public void LanguageSelection()
    {
        // Clearing the language first stops MenuLanguage's Awake from sending the player straight
        // back to Menu.
        GameOptions.ResetLanguage();
        LoadScene("MenuLanguage");
    }

    public void Quit()
	{
		Application.Quit();
	}

    public void Show() {
        AudioController.Play("UI_Click");
        Constant.instance.changeState(2);
    }


    private void HandleRateButton() {
    }

    public void RateApp() {
    }

}
