/*
 * Swaps the Renderer's material among a list of skins, either by index or at random; Randomize
 * gives each entry an equal chance.
 */
using UnityEngine;

public class GS_SkinnedObject : MonoBehaviour {
	public string objName;
	public Material[] skins;
	int curSkin;
	Renderer r;

	private void Awake() {
		r = GetComponent<Renderer>();
	}

	public void SetSkin(int i) {
		r.material = skins[i];
	}

	public void Randomize() {
		r.material = skins[Random.Range(0, skins.Length)];
	}
}
