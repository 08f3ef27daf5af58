/*
 * Supplies the fixed product name sent as the p field of consent requests.
 */
using UnityEngine;

public class MenuPolicySetup : MonoBehaviour
{
    public static string GetProductName() {
        return "Guns Firearms Sim";
    }
}
