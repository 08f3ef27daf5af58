// Stand-in for the Audio Toolkit's AudioController and AudioObject: no sound device here. Each sound played
// is written to standard output and kept, so that a test can see it.
using System.Collections.Generic;
using UnityEngine;

public class AudioObject
{
    public string audioID;
    public float volume = 1;
    public float pitch = 1;
}

public class AudioController
{
    public static readonly List<string> played = new List<string>();

    public static AudioObject Play(string audioID) { return Play(audioID, 1, 0, 0); }

    public static AudioObject Play(string audioID, Vector3 worldPosition, Transform parentObj) { return Play(audioID); }

    public static AudioObject Play(string audioID, float volume, float delay, float startTime)
    {
        if (string.IsNullOrEmpty(audioID)) return null;
        played.Add(audioID);
        Debug.Log("audio: " + audioID);
        return new AudioObject { audioID = audioID, volume = volume };
    }
}
