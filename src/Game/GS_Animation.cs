/*
 * Maps one scalar value onto a target transform's local position and/or Euler rotation, and passes
 * that value on to other instances. SetValue inverts the input if asked, clamps it to [minValue,
 * maxValue] and stores it. It sets a change flag that HasValueChanged reads and clears, then
 * narrows the value to the interaction range or the visual range depending on whether a
 * GS_Interactable on the same object reports interaction. Finally it forwards a value to each
 * synced animation and draws the result through ShowValue. IsNewInteraction is an edge detector
 * that only works if it is polled repeatedly.
 */
using UnityEngine;

public class GS_Animation : MonoBehaviour {

	public Transform animTarget;

	public bool animatePosition;
	public float moveSpeed = 1.0f;
	public Vector3 endPos = Vector3.zero;

	public bool animateRotation;
	public float rotSpeed = 1.0f;
	public Vector3 endRot = Vector3.zero;

	public float minValue;
	public float maxValue = 1.0f;

	public float interactionMin;
	public float interactionMax = 1.0f;

	public float visualMin;
	public float visualMax = 1.0f;

	public bool revertInput;

	public GS_Animation[] syncedAnims;
	public enum SyncAnimValueType {
		Raw, //Give Unclamped val
		Clamped, //Give clamped val,
		ActiveValue //Give value for currently selected type,
	}
	public SyncAnimValueType syncValueType;

	bool valueChanged;
	bool freeze;

	GS_Interactable interactable;
	float currentValue;

	float valueOffset;

	bool startedInteracting;

	void Awake(){
		interactable = GetComponent<GS_Interactable>();
	}

	public void SetValue(float val){
		if(revertInput){
			// Inversion happens before the freeze check, and the inverted value is what gets
			// stored; for example, 0.3 is stored as 0.7.
			val = 1.0f - val;
		}
		
		if(freeze){
			return;
		}

		float clampedValue = Mathf.Clamp(val, minValue, maxValue);
		// The flag is set only when the clamped value actually differs, and it stays set until
		// HasValueChanged consumes it.
		if(Mathf.Abs(currentValue - clampedValue) > 0.0f){
			valueChanged = true;
		}
		currentValue = clampedValue;
		
		float interactionValue = currentValue;
		// Only the displayed value is narrowed here; currentValue keeps the wider
		// minValue/maxValue clamp.
		if(IsInteracting()){
			interactionValue = Mathf.Clamp(interactionValue, interactionMin, interactionMax);
		}
		else{
			interactionValue = Mathf.Clamp(interactionValue, visualMin, visualMax);
		}
		
		for(int i = 0; i < syncedAnims.Length; i++) {
			
			// Raw passes the value after inversion but before clamping; a synced animation with
			// revertInput set will invert it again.
			float giveValue = val;
			
			switch(syncValueType){
			case SyncAnimValueType.Clamped:
				giveValue = clampedValue;
				
				break;
				
			case SyncAnimValueType.Raw:
				giveValue = val;
				
				break;
				
			case SyncAnimValueType.ActiveValue:
				giveValue = interactionValue;
				
				break;
			}
			
			syncedAnims[i].SetValue(giveValue);
			
		}
		
		ShowValue(interactionValue);
		
		
	}

	public void ShowValue(float val){
		
		if(animatePosition){
			// The scaled value is clamped by minValue/maxValue a second time, then scales endPos;
			// with val 0.5 and moveSpeed 2 this gives 1.0, so the target sits exactly at endPos.
			animTarget.localPosition = Mathf.Clamp( val * moveSpeed, minValue, maxValue ) * endPos;
		}
		
		if(animateRotation){
			animTarget.localEulerAngles = Mathf.Clamp( val * rotSpeed, minValue, maxValue ) * endRot;
		}
	}
	
	public void SetFreeze(bool b){
		freeze = b;
	}
	
	public void ToggleValue(){
		// The comparison is made in input space: with revertInput set, a stored 0 reads as 1, so
		// SetValue(0) is called, which is inverted to 1 and stored.
		if((revertInput ? 1.0f - currentValue : currentValue) >= 1){
			SetValue(0);
		}
		else{
			SetValue(1);
		}
	}

	public bool HasValueChanged(){
		// Reading clears the flag, so only the first caller after a change sees true.
		bool b = valueChanged;
		valueChanged = false;
		return b;
	}
	
	public float GetValue(){
		
		return currentValue;
	}

	public bool IsNewInteraction(){
		if(interactable == null) return false;

		// This returns true only on the first poll after interaction begins, and rearms once a
		// poll sees that the interaction has ended.
		if(!startedInteracting && interactable.IsInteracting()){
			startedInteracting = true;
			return true;
		}
		else if(startedInteracting && !interactable.IsInteracting()){
			startedInteracting = false;
			return false;
		}

		return false;
	}
	
	public bool IsInteracting(){
		if(interactable == null) return false;
		
		return interactable.IsInteracting();
	}

	public GS_Interactable GetInteractable(){
		return interactable;
	}
}
