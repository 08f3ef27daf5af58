/*
 * Passes the recoil offset to every leg found among its children at Start, and reports itself
 * deployed when its toggle animation's value reaches 1.
 */
using UnityEngine;

public class GS_Bipod : MonoBehaviour {

	GS_Bipod_Leg[] legs;
	public GS_Animation animToggle;

	void Start () {
		legs = GetComponentsInChildren<GS_Bipod_Leg>();
	}
	
	public void UpdateLegs(Vector3 recoilPos){
		for(int i = 0; i < legs.Length; i++){
			legs[i].UpdateLeg(recoilPos);
		}
	}
	
	public bool IsDeployed() {
		return animToggle.GetValue() >= 1;
	}
}
