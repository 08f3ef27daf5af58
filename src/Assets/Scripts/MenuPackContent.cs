/*
 * Panel listing the preview images of every weapon entry in one content pack, with buy,
 * rewarded-video and error feedback controls. Init opens it: it cancels any pending error,
 * rebuilds the item list from the weapon selection's entries, and keeps that selection so a
 * completed purchase can refresh it.
 */
using UnityEngine;
using System.Collections;

using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuPackContent : MonoBehaviour {
    public Text txtName;
    public Text txtPrice;
    public GameObject content;
    public GameObject prefabItem;

    public GameObject rewardReceived;
    public GameObject rewardNotReceived;
    public GameObject panelError;

    public GameObject buy_Android;
    public GameObject buy_iOS;
    public Button btnRewardedVideo;
    MenuWeaponSelection wepSel;

    string strPack;

    private Coroutine coShowError;

    // Use this for initialization
    void Awake () {

        // iPhone and macOS players get the iOS buy button; every other platform gets the Android
        // one.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer) {
            buy_Android.SetActive(false);
            buy_iOS.SetActive(true);
        } else {
            buy_Android.SetActive(true);
            buy_iOS.SetActive(false);
        }
    }

    public void Init(string strPack, MenuWeaponSelection wepSel) {

        // Stops an error display left over from an earlier purchase attempt, so the reopened panel
        // starts without it.
        if(coShowError != null) {
            StopCoroutine(coShowError);
            coShowError = null;
        }
        panelError.gameObject.SetActive(false);
        this.strPack = strPack;
        this.wepSel = wepSel;

        gameObject.SetActive(true);

        // Removes earlier items but keeps the prefabItem template child that clones are made from.
        for (int i = content.transform.childCount -1; i >= 0; i--) {
            GameObject child = content.transform.GetChild(i).gameObject;
            if(child != content && child != prefabItem) {
                Destroy(child);
            }
        }

        List<MenuWeaponSelection.MenuWeaponEntry> allEntries = wepSel.GetAllWeaponEntries();
        for(int i = 0; i < allEntries.Count; i++) {
            // Entries with an empty dlc_id never match, so a blank strPack lists nothing.
            if(allEntries[i].dlc_id.Length > 0 && allEntries[i].dlc_id == strPack) {
                GameObject go = Instantiate(prefabItem);
                go.GetComponent<RawImage>().texture = allEntries[i].textPreview;
                // SetParent keeps world scale by default, so the local scale is reset to one
                // afterwards. The clone is then activated because it copies the template's active
                // state.
                go.transform.SetParent(content.transform);
                go.transform.localScale = Vector3.one;
                go.gameObject.SetActive(true);
            }
        }
    }

    // Update is called once per frame
    void Update () {
		
	}

    public void Close() {
        AudioController.Play("UI_Click");
        gameObject.SetActive(false);
    }

    public void RewardedAd() {
        AudioController.Play("UI_Click");

        // When a reward is not yet allowed the panel stays open; otherwise it closes.
        if(!CanReceiveReward()) {
            return;
        }

       

        Close();
    }

    public void Buy() {
        AudioController.Play("UI_Click");
    }

    public static bool CanReceiveReward() {
        // A missing or empty last_reward value means no reward has been taken yet, so one is
        // allowed.
        if( !PlayerPrefs.HasKey("last_reward") || PlayerPrefs.GetString("last_reward").Length <= 0 )
            return true;

        // The stored day parses to its midnight, so a reward taken on any day becomes available
        // again from the start of the next day. A value not in exact yyyy-MM-dd form makes
        // ParseExact throw.
        return DateTime.Now > DateTime.ParseExact(PlayerPrefs.GetString("last_reward", "2018-00-00"), "yyyy-MM-dd", CultureInfo.InvariantCulture).AddDays(1);
    }

    public void OnPurchaseDone() {
        wepSel.UpdateInfo();
        Close();

        AudioController.Play("UI_Buy_Success");
    }

    public void OnPurchaseFailed() {
        // The handle is kept so that Init can stop this coroutine.
        coShowError = StartCoroutine(ShowError());
    }

    public void OnPurchaseCancelled() {

    }

    private IEnumerator ShowError()
    {
        panelError.gameObject.SetActive(true);
        yield return new WaitForSeconds(2.5f);
        panelError.gameObject.SetActive(false);
    }
}
