/*
 * Picks a random reward among the weapon entries that belong to a content pack, and plays a
 * slot-style animation that cycles their previews before stopping on the winner. Init returns the
 * winner's index in the full entry list, and the animation deactivates the panel when it finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;

public class MenuReward : MonoBehaviour {

    public RawImage imgCurrent;

    List<MenuWeaponSelection.MenuWeaponEntry> rewardCandidates = new List<MenuWeaponSelection.MenuWeaponEntry>();

    public int Init(List<MenuWeaponSelection.MenuWeaponEntry> allEntries) {


        rewardCandidates.Clear();
        for(int i = 0; i < allEntries.Count; i++) {
            if(allEntries[i].dlc_id.Length > 0) {
                rewardCandidates.Add(allEntries[i]);
            }
        }

        // Integer Random.Range excludes its upper bound, giving 0 to Count-1; with no candidates,
        // the index lookup below throws.
        int eligibleWeapon = Random.Range(0, rewardCandidates.Count);

        StartCoroutine(SelectRandomWeapon(eligibleWeapon));

        // The index is found by reference in the full list, which is where the candidate came
        // from.
        return GetIdFor(rewardCandidates[eligibleWeapon], allEntries);
    }

    int GetIdFor(MenuWeaponSelection.MenuWeaponEntry selectedEntry, List<MenuWeaponSelection.MenuWeaponEntry> allEntries) {
        for(int i = 0; i < allEntries.Count; i++) {
            if(allEntries[i] == selectedEntry) {
               return i;
            }
        }

        return 0;
    }

	// Update is called once per frame
	void Update () {

        Color color = imgCurrent.color;
        // Each new preview drops alpha to 0.25, and this brings it back to full at 5 per second,
        // in about 0.15 s.
        color.a = Mathf.MoveTowards(color.a, 1, Time.deltaTime * 5);
        imgCurrent.color = color;
    }

    private IEnumerator SelectRandomWeapon(int selectedId)
    {
        // Because interval*Count is 1, pass i takes 0.35*i seconds in total whatever the count: 0
        // s for the first pass and 1.75 s for the sixth. With 4 candidates, each image waits
        // 0.0875*i s.
        float interval = 1f / rewardCandidates.Count;

        for (int i = 0; i < 6; i++)
        {
            for (int k = 0; k < rewardCandidates.Count; k++)
            {
                AudioController.Play("UI_Click");
                imgCurrent.texture = rewardCandidates[k].textPreview;

                Color c = imgCurrent.color;
                c.a = 0.25f;
                imgCurrent.color = c;


                yield return new WaitForSeconds(0.35f * interval * i);

                // Only the sixth pass can stop, and it does so on reaching the chosen index, which
                // is always below Count.
                if (i >= 5 && k == selectedId)
                {
                    AudioController.Play("UI_Reward");
                    yield return new WaitForSeconds(0.35f);
                    gameObject.SetActive(false);
                    yield break;
                }
            }
        }
    }
}
