/*
 * Tags a weapon object with its identifier. The enum values are explicit integers from 0 to 16, so
 * a stored number keeps its meaning even if members are reordered.
 */
using UnityEngine;

public class GS_Weapon : MonoBehaviour 
{
    public enum WeaponId
    {
        Unassigned	=	0,
        M9			=	1,
        AKM			=	2,
        MP5			=	3,
        M1911       =   4,
        G22         =   5,
        M590        =   6,
        S85         =   7,
        TT33        =   8,
        Mk18        =   9,
        Famas_F1    =   10,
        AA12        =   11,
        MAC11       =   12,
        PT8         =   13,
        AN94        =   14,
        MG36        =   15,
        M4          =   16
    }

    /// <summary>
    /// Defaults to Unassigned, value 0, until it is set.
    /// </summary>
    public WeaponId weaponId;
}
