/*
 * Pops the dust cover open once the bolt is drawn back at least 0.15 while unlocked. UpdateCover
 * starts a coroutine, guarded by moveDustCover so only one runs at a time. The coroutine steps the
 * cover animation upward at 150 per second, then sets it to exactly 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GS_DustCover : MonoBehaviour
{
    private GS_Animation animCover;
    private Coroutine moveDustCover;

    void Awake()
    {
        animCover = GetComponent<GS_Animation>();
    }

    public void UpdateCover(GS_Animation animBolt, bool boltLocked)
    {
        if (animBolt.GetValue() >= 0.15f && animCover.GetValue() < 1 && boltLocked == false && moveDustCover == null)
        {
            moveDustCover = StartCoroutine(ChangeDustCover(1));
        }
    }

    private IEnumerator ChangeDustCover(float newValue)
    {
        while (Mathf.Abs(animCover.GetValue() - newValue) > 0)
        {
            animCover.SetValue(animCover.GetValue() + Time.deltaTime * 150);
            yield return null;
        }
        animCover.SetValue(newValue);
        moveDustCover = null;
        yield break;
    }
}
