/*
 * Shakes the camera rig. Shake stores an offset amplitude, and each RefreshVisuals call eases that
 * amplitude toward zero while oscillating the position around the one captured in Awake. Reset
 * restores that position and zeroes the child camera's local pose.
 */
using UnityEngine;

public class GS_Camera : MonoBehaviour
{
    public Camera cam;
    public static GS_Camera instance;
    private Vector3 shakePower;
    private Vector3 startupPos;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        startupPos = transform.localPosition;
    }

    public void Shake(Vector3 power)
    {
        shakePower = power;
    }

    public void RefreshVisuals()
    {
        // The lerp factor of deltaTime × 5 gives a roughly exponential decay. One cosine scales
        // all three axes, so the shake runs back and forth along a single line.
        shakePower = Vector3.Lerp(shakePower, Vector3.zero, Time.deltaTime * 5);
        transform.position = startupPos + new Vector3(
            Mathf.Cos(Time.time * 80) * shakePower.x,
            Mathf.Cos(Time.time * 80) * shakePower.y,
            Mathf.Cos(Time.time * 80) * shakePower.z);
    }

    public void Reset()
    {
        cam.transform.localPosition = Vector3.zero;
        cam.transform.localRotation = Quaternion.identity;
        transform.localPosition = startupPos;
    }
}
