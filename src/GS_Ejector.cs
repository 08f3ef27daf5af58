/*
 * Throws a round out of the action by snapping it to this transform's origin and then calling its
 * Eject.
 */
using UnityEngine;

public class GS_Ejector : MonoBehaviour
{
    public float boltEjectPos = 1;

    public void Eject(GS_Cartridge cartridge)
    {
        cartridge.transform.parent = this.transform;
        cartridge.transform.localPosition = Vector3.zero;
        cartridge.transform.localRotation = Quaternion.identity;
        cartridge.Eject();
    }
}
