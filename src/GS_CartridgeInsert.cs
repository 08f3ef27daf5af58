/*
 * Drives hand-loading of single rounds. When the anim value reaches 1, the child cartridge goes
 * into an empty chamber if the bolt animation is fully open. Otherwise it goes into the magazine,
 * provided the bolt is closed and there is room, and PlaceIt glides it there. Once that round
 * later reports IsDone after being ejected, LateUpdate resets it and parents it under content
 * below its start spot. It then slides back up, ready for the next load.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class GS_CartridgeInsert : MonoBehaviour
{
    public string Sound_Cartridge_Insert_Chamber = string.Empty;
    public string Sound_Cartridge_Insert_Magazine = string.Empty;
    
    public GS_Animation anim;
    public GS_Animation animBolt;
    public GameObject content;

    private GS_Magazine magazine;
    private GS_Chamber chamber;
    private GS_Cartridge cartridge;
    private Vector3 startPos;
    private Quaternion startRot;
    private bool inserted;

    void Start()
    {
        magazine = FindObjectOfType<GS_Magazine>();
        chamber = FindObjectOfType<GS_Chamber>();
        cartridge = GetComponentInChildren<GS_Cartridge>();
        startPos = cartridge.transform.localPosition;
        startRot = cartridge.transform.localRotation;
    }

    void LateUpdate()
    {
        if (cartridge.IsDone())
        {
            cartridge.Reset();
            cartridge.transform.parent = content.transform;
            cartridge.transform.localRotation = startRot;
            // Starting half a unit down the round's up axis lets the MoveTowards in later frames
            // slide a fresh round into view.
            cartridge.transform.localPosition = startPos - cartridge.transform.up * 0.5f;
            cartridge.gameObject.SetActive(true);
            content.SetActive(true);
            inserted = false;
            return;
        }

        if (!inserted)
        {
            cartridge.transform.localPosition = Vector3.MoveTowards(cartridge.transform.localPosition, startPos, Time.deltaTime * 5);
        }

        if (anim.GetValue() >= 1)
        {
            anim.SetValue(0);

            if (chamber.cartridge == null && animBolt.GetValue() >= 1)
            {
                chamber.PlaceInChamber(cartridge, false);
                StartCoroutine(PlaceIt(cartridge, chamber.chamberPos));
                GameUtil.PlayWithPitch(Sound_Cartridge_Insert_Chamber, Mathf.Clamp(Time.timeScale, 0.25f, 1f));
            }
            else
            {
                // Loading the magazine needs the bolt fully closed (value 0) and a free slot.
                if (animBolt.GetValue() > 0 || (!magazine.HasCapacity()))
                {
                    return;
                }
                magazine.InsertCartridge(cartridge);
                StartCoroutine(PlaceIt(cartridge, magazine.magazineManager.transform));
                GameUtil.PlayWithPitch(Sound_Cartridge_Insert_Magazine, Mathf.Clamp(Time.timeScale, 0.25f, 1f));
            }
            content.SetActive(false);
            inserted = true;
        }
    }

    /// <summary>
    /// Finds the start spot's world pose by briefly parenting under content, then detaches and
    /// interpolates to placePos. At 5 per unscaled second the move takes about 0.2 s, and slow
    /// motion does not stretch it. Afterwards it restores the parent the round had on entry, which
    /// is chamberPos after PlaceInChamber, and snaps to that parent's origin.
    /// </summary>
    private IEnumerator PlaceIt(GS_Cartridge c, Transform placePos)
    {
        Transform oldParent = c.transform.parent;
        c.transform.parent = content.transform;
        c.transform.localPosition = startPos;
        c.transform.localRotation = startRot;
        Vector3 absPos = c.transform.position;
        Quaternion absRot = c.transform.rotation;
        c.transform.parent = null;
        // The active state on entry is saved and put back, so the round shows during the glide
        // without changing its final visibility.
        bool b = c.gameObject.activeSelf;
        c.gameObject.SetActive(true);
        float lerpVal = 0;
        while (lerpVal < 1)
        {
            c.transform.position = Vector3.Lerp(absPos, placePos.position, lerpVal);
            c.transform.rotation = Quaternion.Lerp(absRot, placePos.rotation, lerpVal);
            lerpVal += Time.unscaledDeltaTime * 5;
            yield return null;
        }
        c.gameObject.SetActive(b);
        c.transform.parent = oldParent;
        c.transform.localPosition = Vector3.zero;
        c.transform.localRotation = Quaternion.identity;
        yield break;
    }
}
