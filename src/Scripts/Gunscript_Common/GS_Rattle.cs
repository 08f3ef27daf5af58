/*
 * Jitters an object around its startup local position, moving it each frame toward a fresh random
 * offset of up to 0.01 per axis at 10 units per second.
 */
using UnityEngine;

public class GS_Rattle : MonoBehaviour
{
	Vector3 localPos;

	void Start()
	{
		localPos = transform.localPosition;
	}

	void Update()
	{
		Vector3 pos = localPos;
		float dist_left = -0.01f;
		float dist_right = 0.01f;

		pos.x += Random.Range(dist_left, dist_right);
		pos.y += Random.Range(dist_left, dist_right);
		pos.z += Random.Range(dist_left, dist_right);

		transform.localPosition = Vector3.MoveTowards(transform.localPosition, pos, Time.deltaTime * 10);
	}
}
