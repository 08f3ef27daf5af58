/*
 * Simulates arming and detonating a hand grenade as a state machine. In Idle the ring follows the
 * player's hold on the pin, and a fully drawn pin is hidden and replaced by a free-flying copy.
 * After that, every frame the lever is pushed down while its hold is active and otherwise springs
 * open; in PinPulled the lever drives the striker until it hits. Striked plays the strike once and
 * Fuse counts 2.5 unscaled seconds. Expand swells the body to 1.025 and shows the explosion, and
 * ResetGrenade returns everything to Idle two seconds later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GS_Grenade : MonoBehaviour
{
    public string Sound_Grenade_Pin = "Grenade_Mk2_Pin";
    public string Sound_Grenade_Striker = "Grenade_Mk2_Striker";
    public string Sound_Grenade_Lever = "Grenade_Mk2_Lever";
    public string Sound_Grenade_Explosion = "Grenade_Mk2_Explosion";

    public GameObject goGrenadeModel;
    public GS_Animation animRing;
    public GS_Animation animPin;
    public GS_Animation animStriker;
    public GS_Animation animLever;
    public GS_Animation animLeverHold;
    public GameObject goImpact;
    public GameObject goExplosion;
    public GameObject goPin;
    public GameObject goLever;
    private GrenadeState currentState;
    private bool strikerSpringActive;
    private float leverUpForce;
    private float fuseTime;

    /// <summary>
    /// Shared speed multiplier. The lever opens at 0.0525 × 150 ≈ 7.9 per second, and the expand
    /// scale moves at 0.25 × 150 = 37.5 per unscaled second.
    /// </summary>
    private float timeScale = 150;

    private void Update()
    {
        if (currentState != GrenadeState.Idle)
        {
            // Once the lever passes 0.05 the spring is marked active and holding no longer pushes
            // it back, so releasing past that point is final.
            if (!strikerSpringActive && animLeverHold.IsInteracting())
            {
                animLever.SetValue(animLever.GetValue() - Time.deltaTime * timeScale);
            }
            else
            {
                animLever.SetValue(animLever.GetValue() + Time.deltaTime * 0.0525f * timeScale);
            }
            if (animLever.GetValue() > 0.05f)
            {
                strikerSpringActive = true;
            }
            // Past 0.8 the lever leaves the hand: the animated lever is hidden and a loose copy is
            // placed at its pose. The activeSelf check makes the lever sound play only once.
            if (animLever.GetValue() >= 0.8f)
            {
                animLever.animTarget.gameObject.SetActive(false);
                if (!goLever.activeSelf)
                {
                    // A negative value makes the loose lever first rise against gravity in
                    // AnimateMovingFX.
                    leverUpForce = -0.75f;
                    goLever.transform.position = animLever.animTarget.transform.position;
                    goLever.transform.rotation = animLever.animTarget.transform.rotation;
                    goLever.SetActive(true);
                    AudioController.Play(Sound_Grenade_Lever);
                }
            }
            AnimateMovingFX();
        }
        switch (currentState)
        {
            case GrenadeState.Idle:
                // The ring tilts up while the pin is held and falls back when it is released.
                if (animPin.IsInteracting())
                {
                    animRing.SetValue(animRing.GetValue() + Time.deltaTime * 15);
                }
                else
                {
                    animRing.SetValue(animRing.GetValue() - Time.deltaTime * 15);
                }

                if (animPin.GetValue() >= 1)
                {
                    AudioController.Play(Sound_Grenade_Pin, transform.position, null);
                    currentState = GrenadeState.PinPulled;
                    animPin.animTarget.gameObject.SetActive(false);
                    if (!goPin.activeSelf)
                    {
                        goPin.transform.position = animPin.animTarget.transform.position;
                        goPin.transform.rotation = animPin.animTarget.transform.rotation;
                        goPin.gameObject.SetActive(true);
                    }
                }
                break;
            case GrenadeState.PinPulled:
                // The striker follows the lever at double rate, so it reaches 1 when the lever is
                // half open at 0.5.
                animStriker.SetValue(animLever.GetValue()*2);
                if (animStriker.GetValue() >= 1)
                {
                    currentState = GrenadeState.Striked;
                }
                break;
            // Striked lasts a single frame: it shows the impact and plays the strike sound before
            // the fuse starts.
            case GrenadeState.Striked:
                goImpact.SetActive(true);
                AudioController.Play(Sound_Grenade_Striker, transform.position, null);
                currentState = GrenadeState.Fuse;
                break;
            case GrenadeState.Fuse:
                // Unscaled time keeps the 2.5 second fuse at real-time length during slow motion.
                fuseTime += Time.unscaledDeltaTime;
                if (fuseTime >= 2.5f)
                {
                    currentState = GrenadeState.Expand;
                }
                break;
            case GrenadeState.Expand:
                // At 37.5 per unscaled second, the 0.025 swell finishes in about one frame.
                // Exploded has no case, so the switch does nothing until the coroutine resets the
                // state.
                transform.localScale = Vector3.MoveTowards(transform.localScale, Vector3.one*1.025f, Time.unscaledDeltaTime*0.25f*timeScale);
                if (transform.localScale.x >= 1.025f)
                {
                    goExplosion.gameObject.SetActive(true);
                    AudioController.Play(Sound_Grenade_Explosion, transform.position, null);
                    goGrenadeModel.SetActive(false);
                    StartCoroutine(ResetGrenade());
                    currentState = GrenadeState.Exploded;
                }
                break;
        }
    }

    private void AnimateMovingFX()
    {
        if (goPin.activeSelf)
        {
            goPin.transform.position += Physics.gravity * Time.deltaTime * 0.05f;
            goPin.transform.position += transform.forward * Time.deltaTime * UnityEngine.Random.Range(0.25f, 0.5f);
            goPin.transform.Rotate(transform.forward * Time.deltaTime * UnityEngine.Random.Range(50, 100) * 2);
            goPin.transform.Rotate(transform.right * Time.deltaTime * UnityEngine.Random.Range(50, 100) * 3);
        }

        if (goLever.activeSelf)
        {
            // Gravity is scaled by leverUpForce. Starting at -0.75 the lever rises, and as the
            // force moves toward 1 at one unit per second it falls at a fifth of gravity.
            goLever.transform.position += leverUpForce * Physics.gravity * Time.deltaTime * 0.2f;
            goLever.transform.position += transform.right * Time.deltaTime * UnityEngine.Random.Range(1.5f, 3f);
            goLever.transform.Rotate(transform.forward * Time.deltaTime * UnityEngine.Random.Range(50, 100) * 1.25f);
            goLever.transform.Rotate(transform.right * Time.deltaTime * UnityEngine.Random.Range(50, 100) * 1.25f);
            goLever.transform.Rotate(transform.up * Time.deltaTime * UnityEngine.Random.Range(-150, 150));
            leverUpForce = Mathf.MoveTowards(leverUpForce, 1f, Time.deltaTime * 1f);
        }
    }

    /// <summary>
    /// Waits two unscaled seconds so the explosion stays visible. Then it rewinds every animation,
    /// restores the hidden pin and lever parts, hides the loose copies and effects, and restores
    /// the scale before returning to Idle.
    /// </summary>
    private IEnumerator ResetGrenade()
    {
        float waitTime = 0;
        while (waitTime < 2)
        {
            waitTime += Time.unscaledDeltaTime;
            yield return null;
        }
        fuseTime = 0f;
        strikerSpringActive = false;
        animPin.SetValue(0);
        animLever.SetValue(0);
        animStriker.SetValue(0);
        animRing.SetValue(0);
        animPin.animTarget.gameObject.SetActive(true);
        animLever.animTarget.gameObject.SetActive(true);
        goExplosion.SetActive(false);
        goImpact.SetActive(false);
        goPin.SetActive(false);
        goLever.SetActive(false);
        goGrenadeModel.SetActive(true);
        transform.localScale = Vector3.one;
        currentState = GrenadeState.Idle;
        yield break;
    }

    private enum GrenadeState
    {
        Idle,
        PinPulled,
        Striked,
        Fuse,
        Expand,
        Exploded
    }
}
