/*
 * Switches a set of transforms between two local poses. Awake snapshots each listed transform's
 * startup scale, rotation and position. Flip then alternates between applying the configured
 * OrientedObject values and restoring that snapshot. SetFlip calls Flip only when the requested
 * state differs, so repeated calls with the same value do nothing. Awake must run before the first
 * Flip, because the snapshot array is built there.
 */
using UnityEngine;
using System;

public class GS_Orientation : MonoBehaviour {


	/// <summary>
	/// Serializable so arrays of it can be edited in the Inspector; tf must be assigned, because
	/// Awake reads its local values.
	/// </summary>
	[Serializable]
	public class OrientedObject
	{
		public Transform tf;
		public Vector3 scale = Vector3.one;
		public Vector3 angle = Vector3.zero;
		public Vector3 pos = Vector3.zero;
	}
	public OrientedObject[] orientedObjects;
	OrientedObject[] startupOrientation;

	bool flipped;

	private void Awake()
	{
		startupOrientation = new OrientedObject[orientedObjects.Length];
		for(int i=0; i< orientedObjects.Length; ++i)
		{
			startupOrientation[i] = new OrientedObject();

			startupOrientation[i].tf = orientedObjects[i].tf;
			startupOrientation[i].scale = orientedObjects[i].tf.localScale;
			startupOrientation[i].angle = orientedObjects[i].tf.localEulerAngles;
			startupOrientation[i].pos = orientedObjects[i].tf.localPosition;
		}
	}

	public bool IsFlipped()
	{
		return flipped;
	}

	public void Flip()
	{
		if(flipped)
		{
			for(int i=0; i< orientedObjects.Length; ++i)
			{
				startupOrientation[i].tf.localScale = startupOrientation[i].scale;
				startupOrientation[i].tf.localEulerAngles = startupOrientation[i].angle;
				startupOrientation[i].tf.localPosition = startupOrientation[i].pos;
			}
		}
		else
		{
			for(int i=0; i< orientedObjects.Length; ++i)
			{
				orientedObjects[i].tf.localScale = orientedObjects[i].scale;
				orientedObjects[i].tf.localEulerAngles = orientedObjects[i].angle;
				orientedObjects[i].tf.localPosition = orientedObjects[i].pos;
			}
		}

		// The flag flips after applying, so the first Flip applies the configured values and the
		// second restores the startup ones.
		flipped = !flipped;
	}

	public void SetFlip(bool b)
	{
		if(b == flipped)return;

		Flip();
	}
}
