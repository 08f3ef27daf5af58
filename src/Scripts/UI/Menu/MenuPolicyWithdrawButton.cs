/*
 * Shows the withdraw button only to players aged 16 or over who hold EU consent; the check runs
 * once, in Awake.
 */
using UnityEngine;

using UnityEngine.UI;

public class MenuPolicyWithdrawButton : MonoBehaviour {


    // Use this for initialization
    void Awake () {
        if (MenuPolicyHelper.AgeAllowsPersonalizedAds()
            && MenuPolicyHelper.IsEuConsent()) {
            gameObject.SetActive(true);
        }
        else {
            gameObject.SetActive(false);
        }
	}
}
