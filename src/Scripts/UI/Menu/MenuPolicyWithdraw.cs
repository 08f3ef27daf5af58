/*
 * Confirmation dialog for withdrawing consent. Show hides the listed objects and opens the dialog,
 * and No reverses that. Yes stores the withdrawal and sends it to the server, then loads the
 * Policy scene once the request finishes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuPolicyWithdraw : MonoBehaviour {

    public GameObject canvas;
    public GameObject[] toggleObjectsOnShow;

    void Awake () {
        canvas.SetActive(false);
    }

    public void Show() {
        foreach(GameObject go in toggleObjectsOnShow) {
            go.SetActive(false);
        }
        canvas.SetActive(true);
    }

    public void No() {
        foreach (GameObject go in toggleObjectsOnShow) {
            go.SetActive(true);
        }
        canvas.SetActive(false);
    }

    public void Yes()
    {
        // The withdrawal is stored before sending so that the request carries the new withdrawal
        // date.
        MenuPolicyHelper.WithdrawConsent();
        canvas.SetActive(false);

        StartCoroutine(SendWithdrawAndLoadLevel());
    }

    IEnumerator SendWithdrawAndLoadLevel()
    {
        yield return StartCoroutine(MenuPolicyHelper.SendConsentWithdrawToServer());
        SceneManager.LoadScene("Policy");
    }
}
