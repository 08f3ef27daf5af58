/*
 * Rotates a leg away from its starting Euler angles by the recoil offset, converted to local space
 * and scaled by movementFactor.
 */
using UnityEngine;

public class GS_Bipod_Leg : MonoBehaviour {

	public float movementFactor = 500;
	GS_Recoil recoil;
	Vector3 oldRot;

	void Start () {
		oldRot = transform.localEulerAngles;
		recoil = GetComponentInParent<GS_Recoil>();
	}
	
	public void UpdateLeg(Vector3 recoilPos){
		// For example, a local x offset of 0.002 with the factor at 500 subtracts 1 degree from
		// the x angle.
		transform.localEulerAngles = oldRot - (transform.InverseTransformDirection(recoilPos) * movementFactor);
	}
	
}
