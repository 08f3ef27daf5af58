/*
 * Plays the muzzle effects for a shot: Flash restarts the smoke object by switching it off and on,
 * then clears and replays the flash particles.
 */
using UnityEngine;

public class GS_Muzzle : MonoBehaviour {
	//muzzle flash

	public GameObject	smokeExplosion;
	public ParticleSystem	flash;
	public GameObject	owner;	// Wielder of the player's weapon

	ParticleSystem[] particleSystem;

	private void Awake() {
		particleSystem = GetComponentsInChildren<ParticleSystem>();
	}

	public void Flash() {
		smokeExplosion.SetActive(false);
		smokeExplosion.SetActive(true);

		flash.Clear();
		flash.Play();
	}
}
