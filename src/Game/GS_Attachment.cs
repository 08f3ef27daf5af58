/*
 * Slides an attachment between its authored mounted pose and a park point, and deactivates it once
 * it is parked. Awake caches the pose and starts the attachment parked. Each time animToggle
 * reports a change, toggleGo is flipped and a matching sound plays.
 */
using UnityEngine;

public class GS_Attachment : MonoBehaviour {

	public GS_AttachmentInfo info;
	
	public GS_Animation animToggle;
	public GameObject toggleGo;

	Vector3 startPos;
	Quaternion startRot;
	
	Vector3 parkPos;
	
	bool attached;
	
	void Awake(){
		info = GetComponent<GS_AttachmentInfo>();
		
		startPos = transform.localPosition;
		startRot = transform.localRotation;
		
		// The park point is 0.2 local units along forward from the mounted position.
		parkPos = startPos + ( Vector3.forward * 0.2f );
		transform.localPosition = parkPos;
	}
	
	void Update(){
		if(attached){
			// Time.deltaTime is the maximum step, so movement is 1 unit per second and rotation is
			// 1 degree per second.
			transform.localPosition = Vector3.MoveTowards(transform.localPosition, startPos, Time.deltaTime);
			transform.localRotation = Quaternion.RotateTowards(transform.localRotation, startRot, Time.deltaTime);
		}
		else {
			// The check runs before the move, so the object hides once it is within 0.1 units
			// (sqrMagnitude 0.01), and Update then stops running.
			if( (transform.localPosition - parkPos).sqrMagnitude < 0.01f) {
				gameObject.SetActive(false);
			}
			transform.localPosition = Vector3.MoveTowards(transform.localPosition, parkPos, Time.deltaTime);
			transform.localRotation = Quaternion.RotateTowards(transform.localRotation, startRot, Time.deltaTime);
		}
		
		
		//Toggle
		if(animToggle != null){
			if(animToggle.HasValueChanged()){
				// The sound is chosen from the state before the flip.
				if(!toggleGo.activeSelf){
					AudioController.Play("Attachment_Toggle_On");
				}
				else{
					AudioController.Play("Attachment_Toggle_Off");
				}
				
				toggleGo.gameObject.SetActive(!toggleGo.gameObject.activeSelf);
				
			}
		}	
		
		
		
	}
	
	public void Attach() {
		if(attached){
			return;
		}
		AudioController.Play("Attachment_Attach");
		// Reactivation is needed because a parked attachment disables itself and no longer
		// updates.
		gameObject.SetActive(true);
		attached = true;
	}
	
	public void Deattach() {
		if(!attached) {
			return;
		}
		AudioController.Play("Attachment_Deattach");
		attached = false;
		
		// The toggled part is hidden on detach so it does not stay on after the attachment parks.
		if(toggleGo != null){
			toggleGo.gameObject.SetActive(false);
		}
	}

	public void Toggle(){
		if(attached){
			Deattach();
		}
		else{
			Attach();
		}
	}
}
