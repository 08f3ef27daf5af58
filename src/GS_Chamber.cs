/*
 * Holds the round currently in the chamber. PlaceInChamber records it, snaps it to the origin of
 * chamberPos (or chamberEndPos when endPos is true) and activates it. The remaining fields are
 * bolt positions, an animation speed and flags kept as settings.
 */
using UnityEngine;

public class GS_Chamber : MonoBehaviour
{
    public float chamberBoltPos = 1;
    public float chamberBoltJamPos = 1;
    public float chamberAnimSpeed = 1;
    public float chamberBoltEndPos = 1;
    public bool useUnscaledTimeForChamberAnim = true;
    public GS_Cartridge cartridge;
    public Transform chamberPos;
    public Transform chamberPosJam;
    public GS_Animation chamberAnim;
    public Transform chamberEndPos;
    public bool hideOnChambering;

    public void PlaceInChamber(GS_Cartridge newCartridge, bool endPos)
    {
        cartridge = newCartridge;

        if (endPos)
        {
            cartridge.transform.parent = chamberEndPos;
        }
        else
        {
            cartridge.transform.parent = chamberPos;
        }
        
        cartridge.transform.localPosition = Vector3.zero;
        cartridge.transform.localRotation = Quaternion.identity;
        cartridge.gameObject.SetActive(true);
    }
}
