/*
 * Static helpers. ProbabilityCheck treats its argument as a percentage: 25 passes when Range(0,
 * 100) is below 25, and 0 never passes. PlayWithPitch sets the pitch only when Play returns an
 * object.
 */
using UnityEngine;
using System;

public class GameUtil : MonoBehaviour {

	public static bool ProbabilityCheck(float probability) {
		return UnityEngine.Random.Range(0f, 100f) < probability;
	}
	
	public static void PlayWithPitch(string snd, float pitch){
		AudioObject obj = AudioController.Play(snd);
		if(obj != null){
			obj.pitch = pitch;
		}
	}

}
