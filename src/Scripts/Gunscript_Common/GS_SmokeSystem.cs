/*
 * Drives firearm smoke. RoundFired plays ejection smoke, adds 0.2 to a smoke budget, stops barrel
 * smoke and records the shot time. Update spends the budget as emission from smokeProduced while
 * the slide is open, and replays barrel smoke 0.5 s after the last shot. All of it is skipped when
 * GameOptions turns smoke effects off.
 */
using UnityEngine;

public class GS_SmokeSystem : MonoBehaviour {
	public ParticleSystem[] smokeBarrel;

	public ParticleSystem[] smokeEjection;


	public ParticleSystem[] smokeProduced;
	float producedSmoke;

	public GS_Animation animSlide;

	float timeLeft;

	void Start () {
		for (int i = 0;i < smokeProduced.Length;i++) {

			var emi = smokeProduced[i].emission;
			emi.enabled = false;

			// The produced systems are played once with emission off, so Update can switch
			// emission per frame without restarting them.
			smokeProduced[i].Play();
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Emission is cleared every frame and turned back on below only while the slide is open
		// and budget remains.
		for (int i = 0;i < smokeProduced.Length;i++) {

			var emi = smokeProduced[i].emission;
			emi.enabled = false;
		}

		if (!GameOptions.GetSmokeEffects())
		{
			return;
		}

		//animslide on = povysuvame produced smoke
		if (animSlide != null) {
			if (animSlide.GetValue() > 0f && producedSmoke > 0f) {
				// The budget drains faster the wider the slide is open: fully open (1), a stored
				// 0.2 lasts 0.2 s at rate 6.
				producedSmoke -= Time.deltaTime * animSlide.GetValue();
				for (int i = 0;i < smokeProduced.Length;i++) {

					var emi = smokeProduced[i].emission;
					emi.rateOverTime = 6f * animSlide.GetValue();
					emi.enabled = true;
				}
			}
		}

		//povysuvame smoke
		if (timeLeft <= 0f) return;

		// timeLeft holds the time of the last shot, not a countdown, and 0 means no replay is
		// pending; each new shot pushes the replay back.
		if (Time.time - timeLeft > 0.5f) {
			for (int i = 0;i < smokeBarrel.Length;i++) {
				smokeBarrel[i].Play();
			}
			timeLeft = 0f;
		}
	}

	public void RoundFired() {
		if (!GameOptions.GetSmokeEffects())
		{
			return;
		}
		for (int i = 0;i < smokeEjection.Length;i++) {
			smokeEjection[i].Play();
		}

		if (producedSmoke < 0f) producedSmoke = 0f;
		producedSmoke += 0.2f;

		for (int i = 0;i < smokeBarrel.Length;i++) {
			smokeBarrel[i].Clear();
			smokeBarrel[i].Stop();
		}
		timeLeft = Time.time;
	}
}
