/*
 * Applies one skin index to every GS_SkinnedObject found in the scene at Awake; objects created
 * later are not included.
 */
using UnityEngine;

public class GS_SkinManager : MonoBehaviour {
	public string[] skinNames;
	GS_SkinnedObject[] allSkins;


	private void Awake() {
		allSkins = GameObject.FindObjectsOfType<GS_SkinnedObject>();
	}

	public void SetSkin(int id) {
		for (int i = 0;i < allSkins.Length;i++) {
			allSkins[i].SetSkin(id);
		}
	}
}
