/*
 * Reacts to any change in the release animation by snapping it back to 0 and clearing the bolt
 * lock. It reports itself engaged during that update, or whenever the bolt is fully forward.
 */
using UnityEngine;

public class GS_BoltRelease : MonoBehaviour {

	GS_BoltSystem boltSystem;
	GS_Animation animBoltRelease;
	
	bool bIsInteracting;
	
	void Awake () {
		boltSystem = GetComponentInParent<GS_BoltSystem>();
		animBoltRelease = GetComponent<GS_Animation>();	
	}
	
	void Update () {
		// The flag is reset every update, so it stays true for only one Update call.
		bIsInteracting = false;
		if( animBoltRelease.HasValueChanged() ){
			//When bolt release is fired, bolt lock must be released
			bIsInteracting = true;
			animBoltRelease.SetValue(0);
			boltSystem.animBoltLock.SetValue(0);
		}
	}
	
	public bool IsEngaged() {
		return bIsInteracting || boltSystem.animBolt.GetValue() <= 0;
	}

}
