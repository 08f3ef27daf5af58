/*
 * Pooled bullet visual. It records its starting local pose, and Fire detaches it at the muzzle.
 * Update flies it along -up at 50 units/s while spinning the visual, then deactivates it after one
 * second. Reset returns it to its recorded parent and pose.
 */
using UnityEngine;

public class GS_Bullet : MonoBehaviour {
    public GameObject visualBullet;

    GS_Muzzle muzzle;
    float travelTime;

    Transform startupParent;
    Vector3 startupPos;
    Quaternion startupRot;

    /// <summary>
    /// Lets Reset capture the starting pose even when it runs before Awake.
    /// </summary>
    bool needsInit = true;

    void Awake() {
        Init();
    }

    void Init() {
        if (!needsInit) {
            return;
        }
        startupParent = transform.parent;
        startupPos = transform.localPosition;
        startupRot = transform.localRotation;
        needsInit = false;
    }

    void Update() {
        if (muzzle == null) {
            return;
        }
        travelTime += Time.deltaTime;
        // After one second it has flown about 50 units.
        if (travelTime > 1) {
            gameObject.SetActive(false);
            return;
        }
        transform.position += -transform.up * Time.deltaTime * 50;
        visualBullet.transform.Rotate(Vector3.up * Time.deltaTime * 90 * 5);
    }

    public void Fire(GS_Muzzle sourceMuzzle) {
        gameObject.SetActive(true);
        transform.parent = null;
        muzzle = sourceMuzzle;
        transform.position = sourceMuzzle.transform.position;
        transform.rotation = sourceMuzzle.transform.rotation;
    }

    /// <summary>
    /// Clearing muzzle keeps Update idle, so the reactivated bullet stays at its start pose until
    /// the next Fire.
    /// </summary>
    public void Reset() {
        Init();
        muzzle = null;
        transform.parent = startupParent;
        transform.localPosition = startupPos;
        transform.localRotation = startupRot;
        travelTime = 0;
        gameObject.SetActive(true);
    }
}
