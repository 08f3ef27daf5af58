/*
 * Drives a hold-open catch. The catch resets once when the hammer becomes cocked. It rises when
 * the hammer is not cocked, a magazine is present and empty, and the bolt value is at or below 0.
 * While the catch is at 1, it forces the bolt system's lock to 1 every frame.
 */
using UnityEngine;

public class GS_Bolt_Lock_Toggle : MonoBehaviour {

	GS_Animation anim;
	GS_BoltSystem boltSys;
	GS_TriggerGroup triggerGroup;
	GS_MagazineManager magManager;

	bool lockState;
	
	bool cockChange;

	void Start () {
		anim = GetComponent<GS_Animation>();
		boltSys = GetComponentInParent<GS_BoltSystem>();
		triggerGroup = GetComponentInParent<GS_TriggerGroup>();
		magManager = boltSys.GetComponentInChildren<GS_MagazineManager>();
	}
	
	void Update () {
		//INTERACTION
		if(triggerGroup.IsHammerCocked()){
			// cockChange limits the reset to the transition into cocked, so other callers can
			// raise the catch again while the hammer stays cocked.
			if(!cockChange){
				anim.SetValue(0);
				cockChange = true;
			}
			
		}
		else {
			cockChange = false;
		}
		
		if(!triggerGroup.IsHammerCocked() && magManager.GetMagazine() != null && magManager.GetMagazine().IsEmpty() && boltSys.animBolt.GetValue() <= 0 ){
			anim.SetValue(1);
		}

		//FORCE BOLT IF ENGAGED
		if(anim.GetValue() >= 1) {
			boltSys.animBoltLock.SetValue(1);
		}

	}
}
