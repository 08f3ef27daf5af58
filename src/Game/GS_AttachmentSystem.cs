/*
 * Holds the array of attachment mounts assigned in the inspector.
 */
using UnityEngine;

public class GS_AttachmentSystem : MonoBehaviour {

	public GS_AttachmentMount[] mounts;

	public void Toggle(){
		
	}
}
