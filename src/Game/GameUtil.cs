using UnityEngine;
using System;

public class GameUtil : MonoBehaviour {

	public static bool ProbabilityCheck(float probability) {
		float i = UnityEngine.Random.Range(0f, 100f);
		bool b = (i < probability);
		return b;
	}
	
	public static void PlayWithPitch(string snd, float pitch){
		AudioObject obj = AudioController.Play(snd);
		if(obj != null){
			obj.pitch = pitch;
		}
	}

}
