/*
 * Shows the age panel until a birth year is stored. On acceptance it routes to the agreement panel
 * or the next panel, depending on whether the player appears to be in the EU. Start asks a web
 * lookup for that in the background, and until it answers, isEU stays true.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuPolicyAge : MonoBehaviour {
    public GameObject thisPanel;
    public GameObject nextPanel;
    public GameObject agreementPanel;

    public Text txtAge;
    public Button btnOk;
    int currentAge = 0;

    bool isEU = true;

    void Awake ()
    {
        thisPanel.SetActive(true);
        nextPanel.SetActive(false);
        agreementPanel.SetActive(false);

        // Age 0 shows "0 years old" and keeps OK disabled until a positive value arrives.
        ValidateAge(0);

        if (!ShouldShowAgeSelection())
        {
            ShowNextPanel();
        }
    }

    IEnumerator Start()
    {
        WWW www = new WWW("https://api.ipdata.co/");

        yield return www;

        string mod_txt = string.Empty;
        // Whitespace is stripped so that an answer written as "is_eu": true still matches the
        // compact search text.
        for (int i = 0; i < www.text.Length; i ++)
        {
            if(www.text[i] != ' ' && www.text[i] != '\r' && www.text[i] != '\n' && www.text[i] != '\t')
            {
                mod_txt += www.text[i];
            }
        }

        // Only a successful answer lacking the EU flag clears isEU; a failed request, such as one
        // with no network, keeps the EU path.
        if(string.IsNullOrEmpty(www.error) && !mod_txt.Contains("is_eu\":true"))
        {
            isEU = false;
        }
        www.Dispose();



    }

    public void ValidateAge(float val)
    {
        currentAge = (int)val;

        btnOk.interactable = currentAge > 0;

        if (currentAge <= 0)
        {
            txtAge.text = "0 years old";
        }
        else if (currentAge == 1)
        {
            txtAge.text = "1 year old";
        }
        else
        {
            txtAge.text = currentAge + " years old";
        }
    }

    public void AcceptAge()
    {
        MenuPolicyHelper.SetBirthyear(currentAge);

        if(!isEU)
        {
            thisPanel.SetActive(false);
            agreementPanel.SetActive(true);
        }
        else
        {
            ShowNextPanel();

            // Ages that disallow personalized ads skip the next panel and agree at once through
            // the scene's MenuPolicy.
            if (!MenuPolicyHelper.AgeAllowsPersonalizedAds())
            {
                nextPanel.SetActive(false);
                FindObjectOfType<MenuPolicy>().Agree();
            }
        }
    }

    void ShowNextPanel()
    {
        thisPanel.SetActive(false);
        nextPanel.SetActive(true);
    }

    bool ShouldShowAgeSelection()
    {
        return !MenuPolicyHelper.IsBirthyearKnown();
    }
}
