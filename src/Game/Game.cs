/*
 * Turns the mouse into interactions. A press raycasts from the camera, and the hit collider's
 * GS_Interactable becomes active only if StartInteraction accepts it. A held button feeds it the
 * pointer, and a release stops and drops it.
 */
using UnityEngine;

public class Game : MonoBehaviour {

	public static Game instance;

	GS_Interactable activeInteractable;

	void Awake () {
		instance = this;
	}

	void Start () {
		GS_Orientation[] orientations = FindObjectsOfType<GS_Orientation>();
		for(int i = 0; i < orientations.Length; i++){
			// Every GS_Orientation in the scene gets the flip option once, at start.
			orientations[i].SetFlip(IsFlipped());
		}
	}

	void Update () {
		if(Input.GetMouseButtonDown(0)){
			RaycastHit hit;
			if(Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit)){
				activeInteractable = hit.collider.GetComponent<GS_Interactable>();
				if(activeInteractable != null && !activeInteractable.StartInteraction(Input.mousePosition)){
					activeInteractable = null;
				}
			}
		}
		else if(activeInteractable != null && Input.GetMouseButton(0)){
			activeInteractable.StayInteraction(Input.mousePosition);
		}

		if(activeInteractable != null && Input.GetMouseButtonUp(0)){
			activeInteractable.StopInteraction(Input.mousePosition);
			activeInteractable = null;
		}
	}

	public bool IsFlipped(){
		return GameOptions.GetFlip();
	}

	public Vector3 TranslatePositionToWorld(Vector3 pos){
		return Camera.main.ScreenToWorldPoint(pos);
	}
}
