using UnityEngine;

public class GS_TriggerGroup : MonoBehaviour {
	//related to the weapon's mechanocal operation (how close the trigger is to the point of firing and how the trigger can interact with the hammer)

	public enum FireMode {
		Safety,
		Semi,
		FullAuto,
		Burst,
		SemiOverdrive
	}

	public enum TriggerType {
		SingleAction,
		DoubleAction,
		DoubleActionOnly,
		StrikerFired
	}

	public enum TriggerState {
		Safety,
		Fire
	}

	public FireMode				fireMode = FireMode.Semi;
	public TriggerType			triggerType;

	public bool					triggerDependsOnHammer = true;

	public bool					interruptibleBurst = true;
	public bool					allowHammerOffset = true;

	public GS_Animation			animHammer;
	public GS_Animation			animTrigger;

	public bool					overdriveMode = false;

	/// <summary>
	/// The trigger fires once its animation reaches 0.8. The hammer counts as cocked from 0.7.
	/// </summary>
	float						triggerMax = 0.8f;
	float						hammerOffset;
	float						hammerMax = 0.7f;
	float						strikerOffset;

	/// <summary>
	/// Set after a shot, and cleared only once the user's trigger value returns to 0.
	/// </summary>
	bool						needsRelax;
	//for burst
	int maxBurstRounds = 3;
	bool						isOverdriving;
	int roundsFired;
	GS_WeaponEffects				weaponEffects;
	GS_Safety						safety;
	GS_UserInput					userInput;

	void Awake() {
		weaponEffects = GetComponent<GS_WeaponEffects>();
		safety = GetComponent<GS_Safety>();
		userInput = GetComponent<GS_UserInput>();
	}

	public TriggerState GetState() {
		if (safety != null) {
			if (safety.IsEngaged()) {
				return TriggerState.Safety;
			}
		}

		return TriggerState.Fire;
	}

	public void ToggleHammer() {
		// Cocks an uncocked hammer and otherwise decocks it. An engaged safety blocks this only
		// when the matching block flag is set.
		if (hammerOffset <= 0f) {
			if (safety == null || !safety.IsEngaged() || !safety.blockUserHammerCock) {
				hammerOffset = hammerMax;
				weaponEffects.CockHammer();
			}
			return;
		}

		if (safety == null || !safety.IsEngaged() || !safety.blockUserHammerDecock) {
			hammerOffset = 0f;
			weaponEffects.DecockHammer();
		}
	}

	public bool IsHammerCocked() {
		return hammerOffset >= hammerMax;
	}

	void Update () {

		//translate animTrigger hammer and user trigger into each other
		float targetHammer = Mathf.Clamp(hammerOffset, 0f, hammerMax);
		//+ animValue = cocked hammer
		float targetTrigger = Mathf.MoveTowards(animTrigger.GetValue(), targetHammer + userInput.GetTriggerValue(), Time.deltaTime * 28f);
		// For example, a cocked hammer at 0.7 plus a 0.2 press targets 0.9, which is clamped to
		// 0.8.
		targetTrigger = Mathf.Clamp(targetTrigger, 0f, triggerMax);

		if (triggerType != TriggerType.StrikerFired) {
			//simply move the trigger to the user position 
			//(if we can, i.e. not recently fired or not strikerfired

			if (!needsRelax)
			{
				animTrigger.SetValue(targetTrigger);
			}
			else
			{
				//needsRelax, can't fire, so we cant move the trigger AT ALL
				//this forces the player to release the trigger on each semi shot

				if(!userInput.IsTriggerInteracting())
				{
					animTrigger.SetValue(targetTrigger);
				}
			}

			//continue trigger reset
			if (userInput.GetTriggerValue() <= 0f) {
				if (needsRelax) {
					weaponEffects.TriggerReset();
					// On reset the trigger snaps to the hammer position.
					animTrigger.SetValue(targetHammer);
				}

				if (interruptibleBurst || needsRelax) { //only reset the burstcounter if the user caneled the press
					roundsFired = 0;
				}

				needsRelax = false;
			}

			if (!triggerDependsOnHammer) {
				// This overrides the values set above.
				animTrigger.SetValue(userInput.GetTriggerValue());
			}
			// Trigger types other than striker-fired stop here. The rest of Update applies only to
			// striker-fired triggers.
			return;
		} else {
			//do not move trigger in any case ( since there is no need for this visual animation )
			if (userInput.GetTriggerValue() <= 0f) {
				if (needsRelax) {
					// A striker plays the reset effect only if it is already cocked.
					if (hammerOffset >= hammerMax)
					{
						weaponEffects.TriggerReset();
					}
				}

				if (interruptibleBurst || needsRelax) { //only reset the burstcounter if the user caneled the press
					roundsFired = 0;
				}

				needsRelax = false;
			}
		}

		if (needsRelax) {
			animTrigger.SetValue(1f);
			return;
		}

		if (hammerOffset <= 0f) { //can't fire, no hammer prepared
			animTrigger.SetValue(1f);
			return;
		}

		if (hammerOffset >= hammerMax) { //hammer used, show counter animation
			if (strikerOffset > 0f) {
				animTrigger.SetValue(userInput.GetTriggerValue() + hammerMax);
				// Shows the trigger pulled further the less the striker has been prepared.
				animTrigger.ShowValue(1f - strikerOffset);

			}
		}
	}

	public bool FireSignal() {
		if (fireMode == FireMode.Safety) {
			return false;
		}

		if (fireMode == FireMode.Semi || fireMode == FireMode.SemiOverdrive) {
			if (needsRelax) {
				return false;
			}
		}

		if (safety != null) {
			if (safety.IsEngaged() && safety.triggerBehaviour == GS_Safety.TriggerBehaviour.Disconnected) {
				return false;
			}
		}

		float animValue = animTrigger.GetValue();
		// With a cocked hammer, any press counts as a full pull.
		if (hammerOffset >= hammerMax && userInput.GetTriggerValue() > 0f) {
			//cocked based on trigger
			animValue = triggerMax;
		}

		// In a non-interruptible burst, rounds after the first fire without further pull until the
		// count reaches 3. The count restarts whenever the hammer is down.
		if (fireMode == FireMode.Burst && !interruptibleBurst) {
			if (hammerOffset <= 0f) {
				roundsFired = 0;
			}

			if (roundsFired > 0 && roundsFired != maxBurstRounds) {
				animValue = triggerMax;
			}
		}

		if (animValue >= triggerMax) {
			//triggerAnim is done, we can surprise fire
			bool b = true;
			// Single action cannot fire from the trigger alone. The hammer check below overrides
			// this.
			if (triggerType == TriggerType.SingleAction) {
				b = false;
			}

			if (hammerOffset >= hammerMax) {
				b = true; //even singleaction can be fired with cocked hammer
			}

			if (triggerType == TriggerType.StrikerFired) {
				if (strikerOffset <= 0f) {
					b = false; //striker needs to be at least a little prepared
				}
			}


			if (fireMode == FireMode.Burst) {
				if (roundsFired >= maxBurstRounds) {
					b = false;
				}
			}


			if (b) {
				//hammer offset upon fire triggering
				hammerOffset = 0f;
				strikerOffset = 0f;

				//hammer anim condition

				bool hammerFiring = animHammer.GetValue() >= hammerMax / 2f;

				//fire ready, check if we can firer hammer and striker
				if (hammerFiring) {
					roundsFired++;
				}

				// Overdrive applies only to the first round of modes other than Semi.
				if (fireMode != FireMode.Semi && roundsFired <= 1) {
					isOverdriving = true;
				} else {
					isOverdriving = false;
				}

				// A non-interruptible burst skips the relax requirement until its last round.
				if (fireMode == FireMode.Burst && !interruptibleBurst && roundsFired != maxBurstRounds) {
					needsRelax = false;
				} else {
					needsRelax = true;
				}

				return hammerFiring;
			}
		}
		return false;
	}

	public bool Hammer() {
		// The hammer falls at 125 per second, so from 0.7 it lands after about 5.6 ms. The method
		// returns true once it is down.
		animHammer.SetValue(Mathf.MoveTowards(animHammer.GetValue(), 0f, Time.deltaTime * 125f));

		if(animHammer.GetValue() <= 0f) {
			return true;
		}

		return false;
	}

	public void UpdateHammer(bool ignoreSafety, bool smooth = false) {

		float finalHammer = hammerOffset;

		// On types other than single action, an uncocked hammer follows the trigger press unless
		// relax is pending or the safety is engaged.
		if(triggerType != TriggerType.SingleAction) {
			if(finalHammer <= 0f) {
				if(!needsRelax) {
					if (safety == null || !safety.IsEngaged()) {
						finalHammer += userInput.GetTriggerValue();
					}
				}
			}
		}

		if (smooth) {
			animHammer.SetValue(Mathf.MoveTowards(animHammer.GetValue(), finalHammer, Time.deltaTime * 10f));
		} else {
			animHammer.SetValue(finalHammer);
		}
	}

	public void UpdateBolt(GS_Animation animBolt, GS_BoltSystem.BoltState boltState) {

		// With the safety engaged and the bolt short of 0.7, a closed bolt drops the hammer only
		// when there is a decocker. Otherwise the hammer follows the bolt until it is cocked.
		if (animBolt.GetValue() < hammerMax && safety != null && safety.IsEngaged()) {
			if (animBolt.GetValue() <= 0f) {
				if (safety.decocker) {
					if (hammerOffset != 0f) {
						weaponEffects.Decocker();
					}
					hammerOffset = 0f;
				}
			} else {
				if (hammerOffset < hammerMax) {
					hammerOffset = animBolt.GetValue();                            
				}
			}
		} else {
			// In all other cases the hammer rides the bolt, and once cocked it never falls below
			// hammerMax here.
			if (hammerOffset >= hammerMax) {
				if (animBolt.GetValue() >= hammerMax) {
					hammerOffset = animBolt.GetValue();
				} else {
					hammerOffset = hammerMax;
				}
			} else {
				hammerOffset = animBolt.GetValue();
			}
		}

		if(hammerOffset >= hammerMax) {
			if(strikerOffset < 1f) {
				if (animBolt.GetValue() < hammerMax) {
					// The striker is prepared by the amount the bolt has closed. For example, a
					// bolt at 0.2 gives 0.8.
					strikerOffset = Mathf.Clamp(1f - animBolt.GetValue(), 0f, 1f);
				} else {
					strikerOffset = 0f;
				}
			}
		}

		if (!allowHammerOffset) {
			// Without an offset, the hammer always tracks the bolt exactly.
			hammerOffset = animBolt.GetValue();
		}

		// Hammer movement is smoothed only while the bolt is Idle.
		UpdateHammer(true, boltState == GS_BoltSystem.BoltState.Idle);
	}

	public bool ShouldOverdrive() {
		return overdriveMode && isOverdriving;
	}
}
