/*
 * Drives a hold-type trigger each frame. If an engaged safety is set to block, the trigger value
 * is pinned at zero. Otherwise the value rises while the trigger is held, directly or through
 * SetTrigger, and falls back toward zero on release.
 */
using UnityEngine;

public class GS_UserInput : MonoBehaviour {

	public GS_Animation interTrigger;
	public GS_Safety safety;

	private bool exTriggerInput;

	void Start()
	{
		// This replaces any safety assigned in the inspector with the component on this object;
		// when it is null, the safety check is skipped.
		safety = GetComponent<GS_Safety>();
	}

	void Update()
	{
		if (safety != null && safety.IsEngaged() && safety.triggerBehaviour == GS_Safety.TriggerBehaviour.Blocked)
		{
			interTrigger.SetValue(0);
			return;
		}

		if (interTrigger.GetInteractable().interactionType == GS_Interactable.InteractionType.Hold)
		{
			float target = 0;

			if (interTrigger.IsInteracting() || exTriggerInput)
			{
				// Aiming just past the current value makes MoveTowards add exactly deltaTime*10
				// per frame, which is 0.2 at a 0.02 s frame, because the 125 step limit is larger.
				target = interTrigger.GetValue() + Time.deltaTime * 10;
			}

			// With no input the target is 0, so the value drops by up to deltaTime*125 per frame,
			// which is 2.5 at a 0.02 s frame.
			interTrigger.SetValue(Mathf.MoveTowards(interTrigger.GetValue(), target, Time.deltaTime * 125));
		}
	}

	public void SetTrigger(bool b)
	{
		exTriggerInput = b;
	}

	public float GetTriggerValue()
	{
		return interTrigger.GetValue();
	}

	public bool IsTriggerInteracting()
	{
		return interTrigger.IsInteracting();
	}
}
