/*
 * Models one round of ammunition. Fire either fires it through FireNow or, by the light-strike
 * probability from the game options, fails and leaves it unfired. FireNow fires the bullet,
 * flashes the muzzle and swaps the unfired model for the fired one. After Eject, Update flies the
 * round and spins it until it drops below world height zero. At that point it plays a drop sound
 * chosen by whether it was fired, hides itself and reports IsDone. Reset, also run from Awake,
 * returns every flag and the bullet to the unfired state.
 */
using System;
using UnityEngine;

public class GS_Cartridge : MonoBehaviour
{

    public enum CartridgeType
    {
        None,
        Cartridge_9mm,
        Cartridge_7_62x39mm,
        Cartridge_Cal_40,
        Cartridge_Gauge_12,
        Cartridge_Cal_308,
        Cartridge_Cal_45,
        Cartridge_7_62x25mm_Tokarev,
        Cartridge_5_56,
        Cartridge_5_45,
    }

    public string Sound_Drop_Fired = "Casing_Drop";
    public string Sound_Drop_Unfired = "Bullet_Drop";

    public CartridgeType type;
    public GameObject unfiredGo;
    public GameObject firedGo;
    public GS_Bullet bullet;

    
    private float energy = 0.2f;
    private bool fired;
    private bool ejected;
    private bool done;
    private GS_Muzzle muzzle;
    private float hangFire;

    void Awake()
    {
        Reset();
    }

    void Update()
    {
        if (ejected)
        {
            transform.position += Vector3.up * Time.deltaTime * energy;
            transform.position += transform.up * Time.deltaTime * 1f;
            // Energy drops by 8 per second, so the 0.01–0.02 upward speed set by Eject turns
            // negative within a few milliseconds and the round sinks. The steady transform.up
            // drift carries it along its tilted axis.
            energy -= Time.deltaTime * 2 * 4;
            transform.Rotate(Vector3.up * 1000 * Time.deltaTime);
            if (transform.position.y < 0)
            {
                // Pitch follows the time scale, clamped to 0.25–1, so slow motion lowers it but
                // never below a quarter.
                if (fired)
                    GameUtil.PlayWithPitch(Sound_Drop_Fired, Mathf.Clamp(Time.timeScale, 0.25f, 1f));
                else
                    GameUtil.PlayWithPitch(Sound_Drop_Unfired, Mathf.Clamp(Time.timeScale, 0.25f, 1f));
                this.gameObject.SetActive(false);
                done = true;
            }

        }
        else if (muzzle != null)
        {
            if (hangFire > 0)
            {
                hangFire -= Time.deltaTime;
            }
        }
    }

    public bool IsDone()
    {
        return done;
    }

    public void Eject()
    {
        muzzle = null;
        energy = UnityEngine.Random.Range(0.01f, 0.02f);
        transform.parent = null;
        // A random tilt of 5 to 54 degrees about x varies the throw, since Update moves the round
        // along transform.up. The int overload of Random.Range excludes its upper bound.
        transform.Rotate(Vector3.right * UnityEngine.Random.Range(5, 55));
        ejected = true;
        
    }

    public bool Fire(GS_Muzzle sourceMuzzle)
    {
        if (fired)
        {
            return false;
        }
        muzzle = null;
        // GetLightStrikes is used as a probability. When it is positive and the check passes, the
        // round stays unfired and Fire returns false.
        if (GameOptions.GetLightStrikes(false) > 0)
        {
            if (GameUtil.ProbabilityCheck(GameOptions.GetLightStrikes(false)))
            {
                return false;
            }
        }

        FireNow(sourceMuzzle);
        return true;
    }

    public bool HangFiring()
    {
        // Fires only when the round is unfired, a muzzle is stored and the hangFire countdown is
        // below zero.
        if (fired == true)
        {
            return false;
        }
        if (muzzle == null)
        {
            return false;
        }
        if (hangFire < 0)
        {
            FireNow(muzzle);
            return true;
        }
        return false;
    }

    private void FireNow(GS_Muzzle sourceMuzzle)
    {
        bullet.Fire(sourceMuzzle);
        sourceMuzzle.Flash();

        fired = true;
        // Models whose fired and unfired states share one GameObject skip the swap, because
        // toggling would hide the only model.
        if ((!firedGo.Equals(unfiredGo)))
        {
            unfiredGo.SetActive(false);
            firedGo.SetActive(true);
        }
    }

    public void Reset()
    {
        muzzle = null;
        hangFire = 0;
        fired = false;
        ejected = false;
        done = false;
        if (!firedGo.Equals(unfiredGo))
        {
            unfiredGo.SetActive(true);
            firedGo.SetActive(false);
        }
        bullet.Reset(); 
    }
}
