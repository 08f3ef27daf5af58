/*
 * Holds a display name and description that GS_Attachment reads from the same object in Awake.
 */
using UnityEngine;

public class GS_AttachmentInfo : MonoBehaviour {


	public string attachmentName;
	public string attachmentDesc;

}
