/*
 * Rotates a selector toward a target point. While its child GS_Animation is being dragged, the
 * target is where the pointer ray hits, or else the pointer converted to world space, flattened to
 * the selector's z. When released, it aims at whichever entry in poses lies nearest arrestPos.
 * Rotation only proceeds while arrestPos is higher than it was in Awake, at up to 750 degrees per
 * second.
 */
using UnityEngine;

public class GS_MultiSelector : MonoBehaviour {
	public GameObject selector;
	public GameObject[] poses;
	GS_Animation anim;
	Quaternion desiredRot;

	public Transform lookUp;
	Quaternion lastValidRot;
	public Transform arrestPos;
	Vector3 arrestPosLimit;

	GameObject sphere;

	void Awake() {
		anim = GetComponentInChildren<GS_Animation>();
		desiredRot = selector.transform.rotation;
		arrestPosLimit = arrestPos.position;
	}

	// Update is called once per frame
	void Update () {
		if (anim.IsInteracting()) {
			// Fallback position used when the ray hits nothing; it is replaced by the hit point
			// otherwise.
			Vector3 pos = Camera.main.ScreenToWorldPoint(anim.GetInteractable().GetInteractionPos()) + anim.GetInteractable().GetDelta();

			Ray ray = Camera.main.ScreenPointToRay(anim.GetInteractable().GetInteractionPos() + anim.GetInteractable().GetDelta());
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit)) {
				pos = hit.point;
			}

			// A small marker sphere is created once and moved to the target each frame; its
			// collider is disabled so later raycasts pass through it.
			if (sphere == null) {
				sphere = GameObject.CreatePrimitive(PrimitiveType.Sphere);
				sphere.transform.localScale = Vector3.one * 0.01f;
				sphere.GetComponent<Collider>().enabled = false;
			}

			sphere.transform.position = pos;

			// Matching z keeps the look direction in the selector's own XY plane.
			pos.z = selector.transform.position.z;

			desiredRot = Quaternion.LookRotation(selector.transform.position - pos, lookUp.forward);
		} else {
			float lastDist = float.MaxValue;
			GameObject nearestPose = null;
			//pozicia kam pashova selector
			for (int i = 0;i < poses.Length;i++) {
				// Squared distances are enough to find the minimum. An empty poses array leaves
				// nearestPose null and desiredRot unchanged.
				float calcDist = (poses[i].transform.position - arrestPos.position).sqrMagnitude;
				if (calcDist < lastDist) {
					lastDist = calcDist;
					nearestPose = poses[i];
				}
			}

			if (nearestPose != null) {
				desiredRot = Quaternion.LookRotation(nearestPose.transform.position - selector.transform.position, lookUp.forward);
			}
		}

		// The comparison is strict, so at exactly the startup height the selector does not turn.
		if (arrestPos.position.y > arrestPosLimit.y) {
			lastValidRot = selector.transform.rotation;
			selector.transform.rotation = Quaternion.RotateTowards(selector.transform.rotation, desiredRot, Time.deltaTime * 750f);
		}


	}
}
