/*
 * Holds a static version code of 1 that can be read without an instance.
 */
using UnityEngine;

public class Global : MonoBehaviour {

	public static int VersionCode = 1;
	
}
