/*
 * Plays weapon sounds by name through AudioController, each clip name being a public field that
 * can be changed per weapon. Slide and ChargingHandle take a moving part's current value and
 * compare it with the value from their previous call. Each keeps its own last value and back flag,
 * and turns continuous movement into single back and forward sound events. Every sound goes
 * through PlayAudio.
 */
using UnityEngine;

public class GS_WeaponEffects : MonoBehaviour {



	private float lastSlideVal;
	private bool slideWasBack;

	private float lastChargingHandleVal;
	private bool chargingHandleWasBack;

	public string Sound_Fire = "M9_Fire";
	public string Sound_Bolt_Back = "M9_Slide_Back";
	public string Sound_Bolt_Forward = "M9_Slide_Forward";

	public string Sound_Charging_Handle_Back = "Weapon_Charging_Handle_Back";
	public string Sound_Charging_Handle_Forward = "Weapon_Charging_Handle_Forward";
	
	public string Sound_Trigger = "M9_Trigger";
	public string Sound_Trigger_Reset = "M9_Trigger_Reset";
	
	public string Sound_Magazine_In = "M9_Magazine_In";
	public string Sound_Magazine_Out = "M9_Magazine_Out";
	
	public string Sound_Hammer_Cock = "Weapon_Hammer_Cock";
	public string Sound_Hammer_Decock = "Weapon_Hammer_Decock";
	
	public string Sound_SafetyOn = "Weapon_Safety";
	public string Sound_SafetyOff = "Weapon_Safety";

	public string Sound_Handling = "Weapon_Handling";

	public void Fire()
	{
		// Only the fire sound passes an explicit volume, taken from the game options.
		PlayAudio(Sound_Fire, GameOptions.GetVolumeGunFire());
	}
	
	public void SlideBack()
	{
		PlayAudio(Sound_Bolt_Back);
	}
	
	public void SlideForward()
	{
		PlayAudio(Sound_Bolt_Forward);
	}
	
	public void ChargingHandleBack()
	{
		PlayAudio(Sound_Charging_Handle_Back);
	}
	
	public void ChargingHandleForward()
	{
		PlayAudio(Sound_Charging_Handle_Forward);
	}
	
	public void Trigger()
	{
		PlayAudio(Sound_Trigger);
	}
	
	public void TriggerReset()
	{
		PlayAudio(Sound_Trigger_Reset);
	}
	
	public void MagazineIn()
	{
		PlayAudio(Sound_Magazine_In);
	}
	
	public void MagazineOut()
	{
		PlayAudio(Sound_Magazine_Out);
	}
	
	public void CockHammer()
	{
		PlayAudio(Sound_Hammer_Cock);
	}

	public void DecockHammer()
	{
		PlayAudio(Sound_Hammer_Decock);
	}
	
	public void Safety(bool isOn)
	{
		if (isOn)
		{
			PlayAudio(Sound_SafetyOn);
		}
		else
		{
			PlayAudio(Sound_SafetyOff);
		}
	}

	public void Decocker()
	{
		PlayAudio(Sound_Hammer_Decock);
	}

	public void Handling(GS_Animation anim)
	{
		// The sound plays only when IsNewInteraction reports a new interaction, not on every call
		// during the same one.
		if (anim.IsNewInteraction())
		{
			PlayAudio(Sound_Handling);
		}
	}
	
	public void Slide(GS_Animation slide)
	{
		float dif = slide.GetValue() - lastSlideVal;

		if (dif == 0)
		{
			return;
		}

		if (Mathf.Abs(dif) > Mathf.Epsilon)
		{
			if (dif > 0)
			{
				// The back sound plays once when the value reaches 1 while increasing, and the
				// flag blocks repeats. For example, 0.5 then 1.0 plays it; 1.0 again returns early
				// on a zero difference; 0.6 after that plays nothing.
				if (slide.GetValue() >= 1)
				{
					if (!slideWasBack)
					{
						slideWasBack = true;
						SlideBack();
					}
				}
				else
				{
					// Clearing the flag below 1 lets a later arrival at 1 play the sound again.
					slideWasBack = false;
				}
			}
			else
			{
				// Send Foward Event
				if (slide.GetValue() <= 0)
				{
					// The forward sound plays when a decreasing value reaches 0 or below, and this
					// also resets the back flag.
					slideWasBack = false;
					SlideForward();
				}
			}
		}

		lastSlideVal = slide.GetValue();
	}

	public void ChargingHandle(GS_Animation slide)
	{
		// Uses the same edge detection as Slide, but with separate stored state.
		float dif = slide.GetValue() - lastChargingHandleVal;

		if (dif == 0)
		{
			return;
		}

		if (Mathf.Abs(dif) > Mathf.Epsilon)
		{
			if (dif > 0)
			{
				if (slide.GetValue() >= 1)
				{
					if (!chargingHandleWasBack)
					{
						chargingHandleWasBack = true;
						ChargingHandleBack();
					}
				}
				else
				{
					chargingHandleWasBack = false;
				}
			}
			else
			{
				// Send Foward Event
				if (slide.GetValue() <= 0)
				{
					chargingHandleWasBack = false;
					ChargingHandleForward();
				}
			}
		}

		lastChargingHandleVal = slide.GetValue();
	}
	
	private void PlayAudio(string strAudio, float volume = -1)
	{
		// An empty clip name disables that sound.
		if (strAudio.Length <= 0)
			return;

		AudioObject a;

		// -1 means no volume was given and selects the one-argument Play overload.
		if (volume == -1)
		{
			a = AudioController.Play(strAudio);
		}
		else
		{
			a = AudioController.Play(strAudio, volume, 0, 0);
		}

		if (a != null)
		{
            // Pitch follows the time scale, clamped to 0.25–1; for example, a time scale of 0.1
            // gives 0.25 and a time scale of 2 gives 1.
            a.pitch = Mathf.Clamp(Time.timeScale, 0.25f, 1f);
		}
		else
		{
			Debug.Log("No audio for request '"+strAudio+"'");
		}
	}
}
