/*
 * Each frame, maps the selector's active detent to a fire mode on the trigger group and, when a
 * bolt animation is set, to that bolt's maximum value. leverVal and boltMax need an entry for
 * every detent index.
 */
using UnityEngine;

public class GS_LeverAK : MonoBehaviour
{
    private GS_LeverSelector leverSelector;
    public GS_TriggerGroup.FireMode[] leverVal;
    public float[] boltMax;
    public GS_TriggerGroup triggerGroup;
    public GS_Animation animBolt;

    void Start()
    {
        leverSelector = GetComponent<GS_LeverSelector>();
    }

    void Update()
    {
        int val = leverSelector.GetArrestedId();
        triggerGroup.fireMode = leverVal[val];
        if (animBolt != null)
        {
            animBolt.maxValue = boltMax[val];
        }
    }
}
