/*
 * Keeps weapon entries, each an id and a preview texture, and on UpdateInfo shows the selected
 * entry's preview in a UI image.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class MenuWeaponSelection : MonoBehaviour {

    [Serializable]
    public class MenuWeaponEntry {
        public string dlc_id;
        public Texture textPreview;
    }

    public List<MenuWeaponEntry> weaponEntries;
    public RawImage imgPreview;
    public int selectedIndex;

    public List<MenuWeaponEntry> GetAllWeaponEntries() {
        return weaponEntries;
    }

    public void UpdateInfo() {
        // selectedIndex must lie within weaponEntries, or the List indexer throws.
        imgPreview.texture = weaponEntries[selectedIndex].textPreview;
    }
}
