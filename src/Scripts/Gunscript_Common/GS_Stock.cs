/*
 * While the pin animation is held, forwards its pointer position into interStock's start, stay and
 * stop interactions, so one drag moves both the pin and the stock. The pin eases toward 1 while
 * held and back to 0 otherwise, at 15 per second.
 */
using UnityEngine;

public class GS_Stock : MonoBehaviour {
	public GS_Animation animPin;
	public GS_Animation animStock;

	float lastStockValue;
	public GS_Interactable interStock;

	void Update () {
		float d = 0f;
		if (animPin.IsInteracting()) {
			d = 1f;
			if (!interStock.IsInteracting()) {
				interStock.StartInteraction(animPin.GetInteractable().GetInteractionPos());
			} else {
				interStock.StayInteraction(animPin.GetInteractable().GetInteractionPos());
			}
		} else {
			if (interStock.IsInteracting()) {
				interStock.StopInteraction(animPin.GetInteractable().GetInteractionPos());
			}
		}

		if (animPin.IsInteracting()) {
			// lastStockValue only moves once the stock has moved more than 0.35 away from it.
			float b = Mathf.Abs(animStock.GetValue() - lastStockValue);
			if (b > 0.35f) {
				lastStockValue = animStock.GetValue();
			}
		}

		animPin.SetValue(Mathf.MoveTowards(animPin.GetValue(), d, Time.deltaTime * 15f));
	}
}
