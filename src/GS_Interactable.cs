/*
 * Turns pointer input into animation values. Start, Stay and StopInteraction are called in
 * sequence with a position, which Game can optionally convert to world space. Toggle objects flip
 * their animation on start. Drag objects remember the animation value at start and, on each stay
 * or stop, project the movement onto interactionDir and add it to that value. Hold objects only
 * track whether an interaction is active.
 */
using UnityEngine;

public class GS_Interactable : MonoBehaviour
{
    public enum InteractionType
    {
        Drag,
        Toggle,
        Hold
    }

    public InteractionType interactionType;

    public Transform interactionDir;
    protected GS_Animation anim;
    protected float animValueOffset;

    private Collider interactionCollider;
    protected Vector3 lastRawPos;
    protected Vector3 lastPos;
    protected Vector3 deltaPos;
    protected bool activeInteraction;

    void Awake()
    {
        anim = GetComponent<GS_Animation>();
        interactionCollider = GetComponent<Collider>();
    }

    private void CalcPos()
    {
        if (interactionType == InteractionType.Drag)
        {
            Vector3 posDelta = GetDelta();
            // deltaPos is measured from the start position, so this projects the local position
            // plus the whole drag so far onto the axis, scaled so one endPos length equals 1.
            // Example: endPos length 0.1, no local offset along the axis and a 0.05 drag give the
            // start value + 0.5.
            float value = Vector3.Dot(this.transform.localPosition + posDelta, interactionDir.forward);
            value /= anim.endPos.magnitude;
            anim.SetValue(value+animValueOffset);
        }
    }

    public void SetActiveInteraction(bool b)
    {
        activeInteraction = b;
    }

    public virtual bool StartInteraction(Vector3 pos, bool translatePositionToWorld = true)
    {
        lastRawPos = pos;
        if (translatePositionToWorld)
            pos = Game.instance.TranslatePositionToWorld(pos);
        if (interactionType == InteractionType.Toggle)
        {
            // Toggle returns false and leaves activeInteraction unset, so no drag follows.
            anim.ToggleValue();
            return false;
        }
        lastPos = pos;
        activeInteraction = true;
        deltaPos = Vector3.zero;
        animValueOffset = anim.GetValue();
        return true;
    }

    public virtual bool StayInteraction(Vector3 pos, bool translatePositionToWorld = true)
    {
        lastRawPos = pos;
        if (translatePositionToWorld)
            pos = Game.instance.TranslatePositionToWorld(pos);
        activeInteraction = true;
        deltaPos = pos - lastPos;
        CalcPos();
        return true;
    }

    public virtual void StopInteraction(Vector3 pos, bool translatePositionToWorld = true)
    {
        lastRawPos = pos;
        if (translatePositionToWorld)
            pos = Game.instance.TranslatePositionToWorld(pos);
        deltaPos = pos - lastPos;
        CalcPos();
        activeInteraction = false;
    }

    public Vector3 GetDelta()
    {
        if (!activeInteraction)
        {
            return Vector3.zero;
        }
        // Deltas shorter than about 0.003 units (a squared length below 0.00001) are stored as
        // zero, which suppresses jitter.
        if (deltaPos.sqrMagnitude < 0.00001f)
        {
            deltaPos = Vector3.zero;
        }
        return deltaPos;
    }

    public bool IsInteracting()
    {
        return activeInteraction;
    }

    /// <summary>
    /// Switches only the collider; activeInteraction is left unchanged.
    /// </summary>
    public void SetInteraction(bool b)
    {
        interactionCollider.enabled = b;
    }

    /// <summary>
    /// Returns the last raw position, before any world translation.
    /// </summary>
    public Vector3 GetInteractionPos()
    {
        return lastRawPos;
    }
}
