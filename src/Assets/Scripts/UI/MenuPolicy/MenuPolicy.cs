/*
 * Consent screen buttons. An EU agreement is stored, sent to the consent server, and Menu loads
 * only after the request finishes; a non-EU agreement is stored and Menu loads at once, with
 * nothing sent.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.SceneManagement;

public class MenuPolicy : MonoBehaviour {
    public void Agree()
    {
        MenuPolicyHelper.AgreePolicy();

        StartCoroutine(SendAgreementAndLoadLevel());
    }

    public void AgreeNonEU()
    {
        MenuPolicyHelper.AgreeNonEU();

        SceneManager.LoadScene("Menu");
    }

    IEnumerator SendAgreementAndLoadLevel()
    {
        yield return StartCoroutine(MenuPolicyHelper.SendConsentAgreementToServer());
        SceneManager.LoadScene("Menu");
    }
}
