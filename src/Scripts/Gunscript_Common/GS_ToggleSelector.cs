/*
 * Cycles a fire-mode selector. Toggle advances curFireMode and wraps it back to 0. UpdateFireMode
 * writes the chosen mode to the parent GS_TriggerGroup and sets the selector animation to the
 * matching value. A change on animModifier switches between fireModes and modifierFireModes at the
 * same index. fireModeAnimValues needs an entry for each mode, and so does modifierFireModes when
 * a modifier is used.
 */
using UnityEngine;

public class GS_ToggleSelector : MonoBehaviour {
	public GS_Animation animSelector;
	GS_TriggerGroup triggerGroup;
	GS_Animation anim;


	public GS_TriggerGroup.FireMode[] fireModes;
	public float[] fireModeAnimValues;
	
	public GS_Animation animModifier;
	public GS_TriggerGroup.FireMode[] modifierFireModes;
	bool modifierActive;

	int curFireMode;
	public string Sound_Toggle	= "MP5_Lever";


	void Start () {
		triggerGroup = GetComponentInParent<GS_TriggerGroup>();
		anim = GetComponent<GS_Animation>();

		UpdateFireMode();
	}

	public void Toggle() {
		curFireMode++;
		if(curFireMode > fireModes.Length - 1) {
			curFireMode = 0;
		}

		UpdateFireMode();
		
		PlayToggleSound();
	}

	private void PlayToggleSound()
	{
		AudioController.Play (Sound_Toggle);
	}

	void Update () {
		// Reaching 1 counts as one press and is reset at once; with three modes, presses go 0, 1,
		// 2, then back to 0.
		if(anim.GetValue() >= 1f) {
			anim.SetValue(0f);
			Toggle();
		}

		if(animModifier != null) {
			if (animModifier.HasValueChanged()) {
				modifierActive = !modifierActive;
				UpdateFireMode();

				PlayToggleSound();
			}
		}

	}

	void UpdateFireMode() {
		GS_TriggerGroup.FireMode m = fireModes[curFireMode];

		if (modifierActive) {
			m = modifierFireModes[curFireMode];
		}

		triggerGroup.fireMode = m;
		animSelector.SetValue(fireModeAnimValues[curFireMode]);
	}
}
