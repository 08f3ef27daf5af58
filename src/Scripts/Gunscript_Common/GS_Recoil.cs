/*
 * Animates weapon kick on this transform. Recoil raises a target recoil and adds a random sideways
 * wave. Update eases activeRecoil toward that target while the target decays to zero, and turns
 * the result into a backward pitch and a rearward offset scaled by the per-weapon factors and
 * GameOptions. A child GS_Bipod, if deployed, damps pitch and yaw and receives the current
 * position for its legs.
 */
using UnityEngine;

public class GS_Recoil : MonoBehaviour 
{
	GS_Bipod					bipod;

	public GS_Animation[] 		anims;
	public float				rotationalRecoil = 1f;
	public float				linearRecoil = 1f;

	public float				activeRecoil;
	float						desiredRecoil;

	float 						animsEnergy;

	float		activeWaveRecoil;
	float		waveRecoil = 0.5f;

	void Start()
	{
		bipod = GetComponentInChildren<GS_Bipod>();
	}

	void Update () 
	{
		//recoil
		activeRecoil = Mathf.MoveTowards(activeRecoil, desiredRecoil, Time.deltaTime * 100);
		// activeRecoil chases the target at 100 per second while the target decays at 20, so one
		// default shot (target 5) peaks almost at once and fades over about 0.25 s.
		desiredRecoil = Mathf.MoveTowards(desiredRecoil, 0f, Time.deltaTime * 20);

		Vector3 localEuler = transform.localEulerAngles;
		localEuler.x = -activeRecoil * rotationalRecoil * GameOptions.GetRotationalRecoil();

		//zigzag effect
		activeWaveRecoil = Mathf.MoveTowards(activeWaveRecoil, 0f, Time.deltaTime * 5);

		localEuler.y = activeWaveRecoil;

		//bipod active
		if(bipod != null)
		{
			if(bipod.IsDeployed())
			{
				localEuler.x *= 0.5f;
				localEuler.y *= 0.25f;

				bipod.UpdateLegs(transform.localPosition);
			}
			else
			{
				bipod.UpdateLegs(Vector3.zero);
			}
		}

		transform.localEulerAngles = localEuler;

		// With both factors and options at 1, an activeRecoil of 5 moves the object 0.0125 back
		// along local z.
		transform.localPosition = Vector3.forward * -activeRecoil * 0.0025f * linearRecoil * GameOptions.GetLinearRecoil();
	}

	public void Recoil(float v = 1f)
	{
		desiredRecoil += 5f * v;

		// Kicks with v up to 1 stack only to ±5; a larger v can push the target past that.
		if(v <= 1f)desiredRecoil = Mathf.Clamp(desiredRecoil, -5f, 5f);

		Vector3 localEuler = transform.localEulerAngles;

		if (Random.Range(0, 2) == 0)
		{
			activeWaveRecoil += waveRecoil;
		}

		else
		{
			activeWaveRecoil -= waveRecoil;
		}

		transform.localEulerAngles = localEuler;
	}

	[ContextMenu("Test Recoil")]
	void TestRecoil()
	{
		Recoil();
	}
}
