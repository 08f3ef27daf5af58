/*
 * Holds the safety state in interSafety (1 means on) and eases visualSafety toward it. IsEngaged
 * reads the visual value, so it reports engaged as soon as the visual lever leaves 0. When
 * maxSlide and animBolt are both set, engaging caps the bolt's travel at maxSlide and disengaging
 * restores the startup maximum. A change is refused, and interSafety forced to 0, if the bolt is
 * already past maxSlide.
 */
using UnityEngine;

public class GS_Safety : MonoBehaviour {

	public GS_Animation visualSafety;

	public GS_Animation interSafety;
	public float maxSlide = -1f;
	public bool decocker;
	public enum TriggerBehaviour
	{
		Normal,
		Disconnected,
		Blocked
	}

	public TriggerBehaviour triggerBehaviour = TriggerBehaviour.Disconnected;
	public bool blockUserHammerCock = false;
	public bool blockUserHammerDecock = false;

	public GS_Animation animBolt;
	float startupBoltMax;

	GS_WeaponEffects weaponEffects;


	void Awake() {
		if (animBolt != null) {
			startupBoltMax = animBolt.maxValue;
		}

		weaponEffects = GetComponent<GS_WeaponEffects>();

		// The weapon starts with the safety on and the bolt limit applied.
		interSafety.SetValue(1f);
		interSafety.HasValueChanged();
		UpdateSafety(true);
	}

	void Update () {
		if (interSafety.HasValueChanged()) {
			bool b = interSafety.GetValue() >= 1f;
			bool valid = UpdateSafety(b);
			if (valid) {
				weaponEffects.Safety(b);
			} else {
				interSafety.SetValue(0f);
			}
		}

		// At 10 per second the visual lever takes 0.1 s to cross its full range.
		visualSafety.SetValue(Mathf.MoveTowards(visualSafety.GetValue(), interSafety.GetValue(), Time.deltaTime * 10f));

	}

	public void Toggle() {
		if (interSafety.GetValue() >= 1f) {
			interSafety.SetValue(0f);
		} else {
			interSafety.SetValue(1f);
		}
	}

	public bool IsEngaged() {
		return visualSafety.GetValue() > 0f;
	}

	bool UpdateSafety(bool isOn) {
		// A maxSlide of -1 means the safety places no limit on the bolt.
		if (maxSlide == -1f || animBolt == null) return true;

		if (animBolt.GetValue() > maxSlide) return false;

		if (isOn) {
			animBolt.maxValue = maxSlide;
		} else {
			animBolt.maxValue = startupBoltMax;
		}
		return true;
	}
}
