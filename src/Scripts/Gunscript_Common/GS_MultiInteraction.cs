/*
 * Chains several GS_Animation stages behind one interactable. Each interaction event runs the base
 * handling first, then UpdateMulti moves on to the next stage once the current one reaches 1, or
 * back once it reaches 0. Moving swaps the driven anim, the drag direction and the value offset.
 * While a drag is active every stage's interactable is flagged active, and all of them are cleared
 * on stop.
 */
using UnityEngine;

public class GS_MultiInteraction : GS_Interactable {
	public GS_Animation[] anims;
	public Transform baseDir;
	int curAnim;

	public override bool StartInteraction(Vector3 pos, bool translatePositionToWorld = true) {
		bool answer = base.StartInteraction(pos, translatePositionToWorld);
		UpdateMulti(pos);

		// The offset starts from the current stage's value, so the drag carries on from where that
		// stage already sits.
		animValueOffset = anims[curAnim].GetValue();

		ToggleInteraction(true);

		return answer;
	}

	public override bool StayInteraction(Vector3 pos, bool translatePositionToWorld = true) {
		bool answer = base.StayInteraction(pos, translatePositionToWorld);
		UpdateMulti(pos);

		ToggleInteraction(true);

		return answer;
	}

	public override void StopInteraction(Vector3 pos, bool translatePositionToWorld = true) {
		base.StopInteraction(pos, translatePositionToWorld);
		UpdateMulti(pos);

		ToggleInteraction(false);
	}

	void UpdateMulti(Vector3 pos) {

		// Example with three stages: stage 0 reaching 1 switches to stage 1, starting at its
		// minValue with deltaPos zeroed so the old drag distance does not carry over. Stage 1
		// falling to 0 switches back to stage 0, starting at its maxValue.
		if (anims[curAnim].GetValue() >= 1f) {
			if (curAnim < anims.Length - 1) {
				curAnim++;

				if (curAnim == 0) {
					interactionDir = baseDir;
				} else {

					interactionDir = anims[curAnim].GetInteractable().interactionDir;

				}

				animValueOffset = anims[curAnim].minValue;
				deltaPos = Vector3.zero;
			}
		} else if (anims[curAnim].GetValue() <= 0f) {
			if (curAnim > 0) {
				curAnim--;

				if (curAnim == 0) {
					interactionDir = baseDir;
				} else {
					interactionDir = anims[curAnim].GetInteractable().interactionDir;
				}

				animValueOffset = anims[curAnim].maxValue;
				deltaPos = Vector3.zero;
			}
		}


		// The inherited anim field is rebound on every call, so the base class always drives the
		// current stage.
		anim = anims[curAnim];
	}

	void ToggleInteraction(bool b) {
		for (int i = 0;i < anims.Length;i++) {
			anims[i].GetInteractable().SetActiveInteraction(b);
		}
	}
}
