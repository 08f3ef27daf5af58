/*
 * Pins this lever's animation to 1 while it is held and to 0 otherwise. If it is held while the
 * charging handle is fully back, it also pins the handle and the bolt system's lock at 1.
 */
using UnityEngine;

public class GS_BoltLock : MonoBehaviour {

	GS_BoltSystem boltSystem;
	GS_Animation animBoltLock;
	
	void Awake () {
		boltSystem = GetComponentInParent<GS_BoltSystem>();
		animBoltLock = GetComponent<GS_Animation>();	
	}
	
	void Update () {
		if( animBoltLock.IsInteracting() ){
			animBoltLock.SetValue(1);
			
			//BOLTLOCK SYSTEM
			if(boltSystem.animBoltChargingHandle.GetValue() >= 1){
				boltSystem.animBoltChargingHandle.SetValue(1);
				boltSystem.animBoltLock.SetValue(1);
			}
			
		}
		else {
			animBoltLock.SetValue(0);
		}
		
	}
	
	public bool IsEngaged() {
		// The lock counts as engaged while it is held, or while its value is at or above 1.
		return (animBoltLock.IsInteracting() || animBoltLock.GetValue() >= 1);
	}
}
