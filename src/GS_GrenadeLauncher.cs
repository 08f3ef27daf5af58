/*
 * Runs a single-shot launcher. While Idle it cocks the trigger group each frame. On a fire signal
 * it detaches the projectile, plays the effects, muzzle flash and full recoil, and starts a
 * coroutine. While Fired the projectile travels forward at 10 units per second. After two seconds,
 * Refill parents it back at the chamber point and returns to Idle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GS_GrenadeLauncher : MonoBehaviour
{

    public enum State
    {
        Idle,
        Fired
    }

    private GS_WeaponEffects effects;
    private GS_TriggerGroup triggerGroup;
    private GS_Recoil recoil;
    private GS_Muzzle muzzle;
    public GameObject projectileChamberPos;
    public GameObject projectile;

    private State currentState;

    void Start()
    {
        effects = GetComponent<GS_WeaponEffects>();
        triggerGroup = GetComponent<GS_TriggerGroup>();
        recoil = GetComponentInParent<GS_Recoil>();
        muzzle = GetComponentInChildren<GS_Muzzle>();
    }
    void Update()
    {
        if (currentState == State.Idle)
        {
            triggerGroup.UpdateHammer(true, true);
            if (triggerGroup.FireSignal())
            {
                projectile.transform.parent = null;
                currentState = State.Fired;
                effects.Fire();
                muzzle.Flash();
                recoil.Recoil(1f);
                StartCoroutine(Fire());
            }
        }
        else if (currentState == State.Fired)
        {
            projectile.transform.position += projectile.transform.forward * Time.deltaTime * 10f;
        }
    }

    IEnumerator Fire()
    {
        // WaitForSeconds uses scaled time, so slow motion lengthens the reload.
        yield return new WaitForSeconds(2f);
        Refill();
    }

    void Refill()
    {
        currentState = State.Idle;
        projectile.transform.parent = projectileChamberPos.transform;
        projectile.transform.localPosition = Vector3.zero;
        projectile.transform.localRotation = Quaternion.identity;  
    }
}
