/*
 * Models a magazine and its rounds. A detachable magazine creates capacity hidden cartridges in
 * Awake and hands them out in rotation, while an internal one holds only rounds added by
 * InsertCartridge. While inserted, Update moves a detachable magazine toward the manager. After
 * Release it moves out along its orientation until it is below height 0.75, then refills and
 * slides back to its start spot. count decides which filledObjs are shown and whether
 * TakeCartridge returns a round.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GS_Magazine : MonoBehaviour
{
    public GS_Animation animInsert;

    public int count;
    public int capacity;
    public GameObject[] filledObjs;
    public GS_Cartridge cartridge;
    public Transform magazineOrientation;
    public Collider detectionCollider;
    private GS_Cartridge[] pool;
    List<GS_Cartridge> cartridgePool;
    private int curPoolPos;

    public GS_MagazineManager magazineManager;
    public bool internalMagazine;
    public GS_Animation animRotatingMag;
    private bool ejected;
    private bool inserted;

    private Vector3 startPos;
    private Quaternion startRot;

    private int poolCount;
    void Awake()
    {
        startPos = transform.localPosition;
        startRot = transform.localRotation;
        cartridgePool = new List<GS_Cartridge>(capacity);
        if (!internalMagazine)
        {
            for (int i = 0; i < capacity; i++)
            {
                // The clones stay hidden until GetPooledCartridge hands them out.
                var go = Instantiate(cartridge.gameObject);
                var newCartridge = go.GetComponent<GS_Cartridge>();
                newCartridge.gameObject.SetActive(false);
                cartridgePool.Add(newCartridge);
            }
        }

        RefreshState();
    }

    void Start()
    {
        if (internalMagazine)
        {
            // An internal magazine registers itself with the manager at start; Update returns
            // early for it, so it never moves.
            magazineManager.Insert(this);
        }
    }

    void Update()
    {
        if (internalMagazine)
        {
            return;
        }
        // Any change to the insert animation while the magazine is out triggers insertion through
        // the manager, after resetting the value to 0.
        if (!inserted && animInsert.HasValueChanged())
        {
            animInsert.SetValue(0);
            magazineManager.Insert(this);
        }

        if (!inserted)
        {
            if (ejected)
            {
                transform.position -= magazineOrientation.forward * 0.75f * Time.deltaTime;
                // Below height 0.75 the dropped magazine is treated as replaced: its rotation is
                // restored and it is refilled. Refill reinserts it when auto reload is on;
                // otherwise the next frames slide it back to startPos.
                if (transform.position.y < 0.75f)
                {
                    transform.localRotation = startRot;
                    ejected = false;
                    Refill();
                }
                return;
            }
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, startPos, Time.deltaTime * 0.75f);
        }
        else
        {
            transform.position = Vector3.MoveTowards(transform.position, magazineManager.transform.position, Time.deltaTime*0.75f);
            transform.rotation = magazineManager.transform.rotation;
            if (animRotatingMag != null)
            {
                // A rotating magazine turns toward 1 − count/capacity at 2.5 per second. For
                // example, 10 of 30 rounds gives 0.667.
                animRotatingMag.SetValue(Mathf.MoveTowards(animRotatingMag.GetValue(), 1 - (float)count/capacity, Time.deltaTime *2.5f));
            }
        }
    }

    public bool IsEmpty()
    {
        return count <= 0;
    }

    public bool HasCapacity()
    {
        return count < capacity;
    }

    public void Release()
    {
        inserted = false;
        ejected = true;
    }

    public void Insert()
    {
        if (internalMagazine)
        {
            return;
        }
        detectionCollider.enabled = false;
        inserted = true;
        ejected = false;
    }

    private void Refill()
    {
        if (animRotatingMag != null)
        {
            animRotatingMag.SetValue(0f);
        }
        detectionCollider.enabled = true;
        count = capacity;
        RefreshState();
        if (GameOptions.GetAutoReload())
        {
            magazineManager.Insert(this);
        }
    }

    public void RefreshState()
    {
        for (int i = 0; i < capacity; i++)
        {
            // Stops at the last filled object, so with fewer filledObjs than capacity only those
            // are toggled. Slot i is shown when count > i; for example, count 3 shows slots 0–2.
            if (filledObjs.Length-1 < i)
            {
                break;
            }
            filledObjs[i].gameObject.SetActive(count > i);
        }
    }

    public GS_Cartridge TakeCartridge()
    {
        if (IsEmpty())
        {
            return null;
        }
        count--;
        // Unlimited ammo restores the count after each round is taken, but only for detachable
        // magazines.
        if (GameOptions.GetUnlimitedAmmo() && (!internalMagazine))
        {
            count = capacity;
        }
        var cart = GetPooledCartridge();
        RefreshState();
        return cart;
    }

    public void InsertCartridge(GS_Cartridge c)
    {
        // A full magazine ignores the round, which is then neither pooled nor counted.
        if (count >= capacity)
        {
            return;
        }
        cartridgePool.Add(c);
        count++;
        RefreshState();
    }

    private GS_Cartridge GetPooledCartridge()
    {
        if (cartridgePool.Count <= 0)
        {
            return null;
        }
        // Takes the last pooled round. An internal magazine removes it for good, so each inserted
        // round is used once. A detachable one moves it to the front, so its rounds cycle.
        var cart = cartridgePool[cartridgePool.Count-1];
        if (internalMagazine)
        {
            cartridgePool.Remove(cart);
        }
        else
        {
            cartridgePool.Remove(cart);
            cartridgePool.Insert(0, cart);
        }
        // Reset makes the handed-out round unfired and unejected before it is shown.
        cart.Reset();
        cart.gameObject.SetActive(true);
        return cart;
    }
}
