/*
 * Keeps at most one of its attachments attached: Attach attaches the one that equals the argument
 * and detaches every other.
 */
using UnityEngine;

public class GS_AttachmentMount : MonoBehaviour {

	public GS_Attachment[] attachments;
	
	public string mountName;
	public string mountDesc;
	
	public void Attach(GS_Attachment att){
		for(int i = 0; i < attachments.Length; i++){
			if(attachments[i].Equals(att)){
				attachments[i].Attach();
			}
			else{
				attachments[i].Deattach();
			}
		}
	}
	
	/// <summary>
	/// The argument is not used; every attachment is detached.
	/// </summary>
	public void Deattach(GS_Attachment att){
		for(int i = 0; i < attachments.Length; i++){
			attachments[i].Deattach();
		}
	}
	
}
