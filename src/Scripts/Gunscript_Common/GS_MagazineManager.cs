/*
 * Tracks the one magazine seated in the weapon and routes insert and release requests to it,
 * either from three GS_Animation controls polled each frame or from ToggleMagazine. Inserting
 * calls the magazine's own Insert, and for a non-internal magazine notifies the GS_WeaponEffects
 * found on a parent; every release notifies it too. ReceiveCartridge draws rounds from whatever
 * magazine is current. With no magazine held, insert paths use whichever GS_Magazine
 * FindObjectOfType returns.
 */
using UnityEngine;

public class GS_MagazineManager : MonoBehaviour {
	public Transform magSpawnPos;
	public GS_Animation animRelease;
	public GS_Animation swipeInsert;
	public GS_Animation swipeRelease;
	GS_Magazine currentMagazine;
	GS_WeaponEffects weaponEffects;

	private void Awake() {
		weaponEffects = GetComponentInParent<GS_WeaponEffects>();
	}

	void Update () {
		if (animRelease != null) {
			if (animRelease.HasValueChanged()) {
				// A press reaching 1 acts as a toggle: it releases the held magazine, or inserts
				// one if none is held.
				if (animRelease.GetValue() >= 1f) {
					if (currentMagazine != null) {
						Release();
					} else {
						Insert(GameObject.FindObjectOfType<GS_Magazine>());
					}
				}
			}

			// Springs the release control back toward 0 at 5 units per second, so the next full
			// press is seen as a new change.
			animRelease.SetValue(Mathf.MoveTowards(animRelease.GetValue(), 0f, Time.deltaTime * 5f));
		}

		if (swipeInsert != null) {
			// Resetting to 0 as soon as the swipe completes makes it fire once instead of on every
			// frame it stays at 1.
			if (swipeInsert.GetValue() >= 1f) {
				swipeInsert.SetValue(0f);
				Insert(GameObject.FindObjectOfType<GS_Magazine>());
			}

			if(!swipeInsert.IsInteracting()){
				swipeInsert.SetValue(0f);
			}
		}

		if (swipeRelease != null) {
			if (swipeRelease.GetValue() >= 1f) {
				swipeRelease.SetValue(0f);
				Release();
			}

			if(!swipeRelease.IsInteracting()){
				swipeRelease.SetValue(0f);
			}
		}
	}

	public GS_Cartridge ReceiveCartridge() {
		if(currentMagazine == null) {
			return null;
		}

		return currentMagazine.TakeCartridge();
	}

	public void Insert(GS_Magazine mag) {
		// An external magazine is accepted only while its detection collider is enabled; internal
		// magazines skip this check.
		if(!mag.internalMagazine && !mag.detectionCollider.enabled) {
			return;
		}
		
		currentMagazine = mag;
		currentMagazine.Insert();

		if(!mag.internalMagazine) {
			weaponEffects.MagazineIn();
		}
	}

	public void Release() {
		if (currentMagazine == null) {
			return;
		}
		
		currentMagazine.Release();
		weaponEffects.MagazineOut();

		currentMagazine = null;
	}

	public void ToggleMagazine() {
		if (currentMagazine == null) {
			Insert(GameObject.FindObjectOfType<GS_Magazine>());
			return;
		}

		Release();
	}

	public GS_Magazine GetMagazine() {
		return currentMagazine;
	}
}
