/*
 * Snaps a selector lever to detents. While the player drags it nothing is enforced. On release,
 * the nearest value in arrestValues becomes the active detent and a click plays, even if the
 * detent is unchanged. The lever then eases toward that detent at 10 per unscaled second.
 */
using UnityEngine;

public class GS_LeverSelector : MonoBehaviour
{
    public string Sound_Lever = "AK_Lever";
    
    public GS_Animation animLever;
    public float[] arrestValues;
    public int activeArrestId;
    /// <summary>
    /// -1 means a detent is still to be chosen. It is set on every interacting frame, so the
    /// nearest-detent search runs once per release.
    /// </summary>
    private int arrestId = -1;
    private GameObject sphere;

    void Awake()
    {
        animLever.SetValue(arrestValues[activeArrestId]);
        arrestId = activeArrestId;
    }
    void LateUpdate()
    {
        if (!animLever.IsInteracting())
        {
            if (arrestId == -1)
            {
                float minDist = float.MaxValue;
                for (int i = 0; i < arrestValues.Length; i++)
                {
                    float dist = Mathf.Abs(animLever.GetValue() - arrestValues[i]);
                    // Strict less-than keeps the lower index when two detents are equally close.
                    if (dist < minDist)
                    {
                        minDist = dist;
                        arrestId = i;
                    }
                }
                SetActiveId(arrestId);
            }
            animLever.SetValue(Mathf.MoveTowards(animLever.GetValue(), arrestValues[activeArrestId], Time.unscaledDeltaTime * 10));
        }
        else
        {
            arrestId = -1;
        }
    }

    public void SetActiveId(int newActiveId)
    {
        GameUtil.PlayWithPitch(Sound_Lever, Mathf.Clamp(Time.timeScale, 0.25f, 1f));
        activeArrestId = newActiveId;
    }

    public int GetArrestedId()
    {
        return activeArrestId;
    }
}
