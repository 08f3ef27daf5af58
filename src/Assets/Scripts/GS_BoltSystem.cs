/*
 * Runs a weapon's bolt as a per-frame state machine. It moves the bolt animation value between 0
 * (closed) and 1 (fully back) and coordinates chambering, firing, ejection, jams and the bolt lock
 * with sibling components. LateUpdate first tilts the weapon while the bolt is held at full
 * travel, then runs either the open-bolt or the closed-bolt loop. Both loops share
 * currentBoltState, boltWasBack and freshChambered. CheckChamber ties bolt position to the
 * chamber: past the eject position it ejects and arms boltWasBack, and on closing below the
 * chamber position it feeds one round. Reload drives the handle through a scripted pull and
 * release over a few frames.
 */
using System.Collections;
using UnityEngine;

public class GS_BoltSystem : MonoBehaviour {
    /// <summary>
    /// OpenBolt fires in the Forward state when the bolt reaches 0. ClosedBolt fires from the
    /// Hammer state while the bolt rests closed.
    /// </summary>
    public enum BoltType {
        OpenBolt,
        ClosedBolt
    }

    /// <summary>
    /// Hammer, the two Overdrive states and BoltJam are only entered by ClosedBoltSystem;
    /// OpenBoltSystem uses the rest.
    /// </summary>
    public enum BoltState {
        Idle,
        Hammer,
        Forward,
        Backward,
        ForwardOverdrive,
        BackwardOverdrive,
        BackwardLocked,
        CartridgeJam,
        BoltJam
    }

    public BoltType boltType = BoltType.ClosedBolt;
    public GS_Animation animBolt;
    public GS_Animation animBoltChargingHandle;
    public GS_Animation animBoltForwardAssist;
    public GS_Animation animBoltLock;
    public GS_Animation animHammer;

    /// <summary>
    /// When set, the tilt pivot created in BoltInteractionMovement copies the weapon's rotation as
    /// well as its position.
    /// </summary>
    public bool boltInteractionMovementApplyRot;
    public Vector3 boltInteractionMovementDir = Vector3.forward;
    public bool manualSlide;
    /// <summary>
    /// Read by CheckChamber: with an empty magazine the bolt lock engages once the bolt passes the
    /// eject position.
    /// </summary>
    public bool engageBoltLockOnEmptyMagazine = true;
    /// <summary>
    /// Animation units per second before the position-based factor. For example, 150 * 0.02 s * 0.2
    /// = 0.6 of travel in one frame at the slowest end of a stroke.
    /// </summary>
    public float slideSpeed = 150;

    /// <summary>
    /// Starts as Idle, the enum's default.
    /// </summary>
    BoltState currentBoltState;
    GS_Weapon weapon;
    GS_Recoil recoil;
    GS_Muzzle muzzle;
    GS_TriggerGroup triggerGroup;
    GS_Chamber chamber;
    GS_MagazineManager magazineManager;
    GS_Ejector ejector;
    GS_SmokeSystem smokeSystem;
    GS_WeaponEffects weaponEffects;
    GS_DustCover dustCover;
    GS_BoltLock boltLock;
    GS_BoltRelease boltRelease;

    /// <summary>
    /// Pivot inserted between the weapon and its parent on first use, so tilting it moves the whole
    /// weapon.
    /// </summary>
    GameObject goBoltMovement;

    /// <summary>
    /// Set once the bolt has gone far enough back; CheckChamber consumes it to feed exactly one
    /// round on the way forward.
    /// </summary>
    bool boltWasBack;
    /// <summary>
    /// True after Chamber feeds a round. It is cleared when the bolt rests at 0 in DropSlideForward
    /// or when a cartridge is ejected. While true, grabbing the charging handle in closed-bolt Idle
    /// can cause a BoltJam.
    /// </summary>
    bool freshChambered;

    public bool IsJammed() {
        return currentBoltState == BoltState.CartridgeJam || currentBoltState == BoltState.BoltJam;
    }

    /// <summary>
    /// weapon, chamber, triggerGroup, weaponEffects, smokeSystem, recoil, magazineManager and
    /// ejector are dereferenced later without null checks, so they must exist. dustCover, boltLock
    /// and boltRelease are checked before use.
    /// </summary>
    void Awake() {
        weapon = GetComponentInChildren<GS_Weapon>();
        recoil = GetComponentInChildren<GS_Recoil>();
        muzzle = FindMuzzle();
        triggerGroup = GetComponent<GS_TriggerGroup>();
        chamber = GetComponent<GS_Chamber>();
        magazineManager = GetComponentInChildren<GS_MagazineManager>();
        ejector = GetComponentInChildren<GS_Ejector>();
        smokeSystem = GetComponent<GS_SmokeSystem>();
        weaponEffects = GetComponent<GS_WeaponEffects>();
        dustCover = GetComponentInChildren<GS_DustCover>();
        boltLock = GetComponentInChildren<GS_BoltLock>();
        boltRelease = GetComponentInChildren<GS_BoltRelease>();
    }

    /*
     * The muzzle that isn't the one on the silencer is not guaranteed to be the last one in the children array,
     * so search for the one without an owner.
     */
    GS_Muzzle FindMuzzle() {
        // Returns the first muzzle whose owner is null, or null if there are none or all of them
        // have owners.
        GS_Muzzle[] muzzles = GetComponentsInChildren<GS_Muzzle>();
        for (int i = 0; i < muzzles.Length; i++) {
            if (muzzles[i].owner == null) {
                return muzzles[i];
            }
        }
        return null;
    }

    /// <summary>
    /// On first call, a new pivot is placed at the weapon's position and reparented in its place.
    /// Each frame the pivot then rotates toward boltInteractionMovementDir * 0.75 degrees while the
    /// bolt or handle is held at full travel, and back to zero otherwise. With the default forward
    /// direction that target is 0.75 degrees about z; at 3 degrees per second it takes 0.25 s to
    /// reach.
    /// </summary>
    void BoltInteractionMovement() {
        if (goBoltMovement == null) {
            goBoltMovement = new GameObject("Bolt Movement");
            goBoltMovement.transform.position = weapon.transform.position;
            if (boltInteractionMovementApplyRot) {
                goBoltMovement.transform.rotation = weapon.transform.rotation;
            }
            goBoltMovement.transform.parent = weapon.transform.parent;
            weapon.transform.parent = goBoltMovement.transform;
        }
        Vector3 targetRot = Vector3.zero;
        float rotationSpeed = 4;
        // && binds tighter than ||, so either the bolt or the charging handle alone being held at
        // full travel triggers the tilt.
        if (animBolt.IsInteracting() && animBolt.GetValue() >= 1 || animBoltChargingHandle != null && animBoltChargingHandle.IsInteracting() && animBoltChargingHandle.GetValue() >= 1) {
            targetRot = boltInteractionMovementDir * 0.75f;
            // Mirrors the tilt when the game view is flipped.
            if (Game.instance.IsFlipped()) {
                targetRot = -targetRot;
            }
            rotationSpeed *= 0.75f;
        }
        goBoltMovement.transform.localRotation = Quaternion.RotateTowards(goBoltMovement.transform.localRotation, Quaternion.Euler(targetRot), Time.deltaTime * rotationSpeed);
    }

    /// <summary>
    /// The tilt runs before the bolt logic every frame, whatever the bolt type.
    /// </summary>
    void LateUpdate() {
        BoltInteractionMovement();
        switch (boltType) {
            case BoltType.ClosedBolt: ClosedBoltSystem(); break;
            case BoltType.OpenBolt: OpenBoltSystem(); break;
        }
    }

    /// <summary>
    /// Takes a cartridge only when a magazine with rounds is attached, and starts the bolt forward
    /// either way.
    /// </summary>
    void ChamberRoundAndMoveForward() {
        GS_Magazine mag = magazineManager.GetMagazine();
        if (mag != null && !mag.IsEmpty()) {
            chamber.PlaceInChamber(mag.TakeCartridge(), false);
        }
        ChangeBoltState(BoltState.Forward);
    }

    /// <summary>
    /// Open-bolt cycle: the bolt rests locked back, and a fire signal sends it forward. Closing
    /// fires the round, and a successful shot drives it back again.
    /// </summary>
    void OpenBoltSystem() {
        // A bolt released partway back starts forward. It arms chambering only from at least 0.8
        // with an empty chamber, or from at least 0.3 with a cartridge present; shorter pulls just
        // close it.
        if (currentBoltState == BoltState.Idle && animBolt.GetValue() < 1 && !animBolt.IsInteracting()) {
            if (animBoltChargingHandle == null || !animBoltChargingHandle.IsInteracting()) {
                if (animBolt.GetValue() >= 0.8f && chamber.cartridge == null) {
                    boltWasBack = true;
                    ChangeBoltState(BoltState.Forward);
                } else if (animBolt.GetValue() >= 0.3f && chamber.cartridge != null) {
                    boltWasBack = true;
                    ChangeBoltState(BoltState.Forward);
                } else if (animBolt.GetValue() > 0) {
                    ChangeBoltState(BoltState.Forward);
                }
            }
        }
        // A released charging handle springs forward at half slide speed.
        if (animBoltChargingHandle != null && animBoltChargingHandle.GetValue() > 0 && !animBoltChargingHandle.IsInteracting()) {
            animBoltChargingHandle.SetValue(animBoltChargingHandle.GetValue() - (Time.deltaTime * slideSpeed * 0.5f));
        }
        // In these states the bolt follows the charging handle position directly.
        if (currentBoltState == BoltState.Idle || currentBoltState == BoltState.CartridgeJam || currentBoltState == BoltState.BackwardLocked) {
            if (animBoltChargingHandle != null) {
                animBolt.SetValue(animBoltChargingHandle.GetValue());
                weaponEffects.ChargingHandle(animBoltChargingHandle);
            }
        }
        if (animBoltChargingHandle != null) {
            weaponEffects.Handling(animBoltChargingHandle);
        }
        weaponEffects.Handling(animBolt);
        switch (currentBoltState) {
            case BoltState.Idle: {
                CheckChamber();
                if (animBolt.GetValue() <= 0 && magazineManager.GetMagazine() != null) {
                    magazineManager.GetMagazine().RefreshState();
                }
                // Pulled fully back while idle, the open bolt stays locked back, ready to fire.
                if (animBolt.GetValue() >= 1) {
                    weaponEffects.SlideBack();
                    ChangeBoltState(BoltState.BackwardLocked);
                }
                break;
            }
            case BoltState.Forward: {
                // The speed factor clamp(1 - v, 0.2, 1) makes the bolt start slowly and
                // accelerate. From v = 1 at 150 and 0.02 s, the step is 0.6 (to 0.4); the next
                // step is 1.8, which reaches 0.
                animBolt.SetValue(Mathf.MoveTowards(animBolt.GetValue(), 0, Time.deltaTime * slideSpeed * Mathf.Clamp(1 - animBolt.GetValue(), 0.2f, 1)));
                CheckChamber();
                UpdateChamberAnim();
                if (animBolt.GetValue() <= 0) {
                    if (magazineManager.GetMagazine() != null) {
                        magazineManager.GetMagazine().RefreshState();
                    }
                    // The open bolt fires as it closes. A successful shot sends it back under
                    // recoil; a dud or empty chamber only clicks and rests idle.
                    if (chamber.cartridge != null && chamber.cartridge.Fire(muzzle)) {
                        weaponEffects.Fire();
                        smokeSystem.RoundFired();
                        recoil.Recoil();
                        ChangeBoltState(BoltState.Backward);
                    } else {
                        weaponEffects.Trigger();
                        ChangeBoltState(BoltState.Idle);
                    }
                    weaponEffects.SlideForward();
                }
                triggerGroup.UpdateBolt(animBolt, currentBoltState);
                break;
            }
            case BoltState.Backward: {
                // Mirror of the forward stroke: slow near 0 and faster toward 1.
                animBolt.SetValue(Mathf.MoveTowards(animBolt.GetValue(), 1, Time.deltaTime * slideSpeed * Mathf.Clamp(animBolt.GetValue(), 0.2f, 1)));
                // The jam roll repeats on every frame the bolt is between chamberBoltJamPos and
                // full travel, so the odds stack over the stroke.
                if (chamber.cartridge != null && animBolt.GetValue() >= chamber.chamberBoltJamPos && GameOptions.GetJams(false) > 0 && GameUtil.ProbabilityCheck(GameOptions.GetJams(false))) {
                    animBolt.SetValue(chamber.chamberBoltJamPos);
                    // Raising minValue pins the bolt at the jam position until a later ejection
                    // resets it to 0.
                    animBolt.minValue = chamber.chamberBoltJamPos;
                    ChangeBoltState(BoltState.CartridgeJam);
                    chamber.cartridge.transform.parent = chamber.chamberPosJam;
                    // Skips CheckChamber this frame so the jammed cartridge is not handled before
                    // it is reparented.
                    return;
                }
                CheckChamber();
                // At full travel the fired case is ejected and the bolt locks back, which waits
                // for the next fire signal.
                if (animBolt.GetValue() >= 1) {
                    if (chamber.cartridge != null) {
                        ejector.Eject(chamber.cartridge);
                        chamber.cartridge = null;
                    }
                    ChangeBoltState(BoltState.BackwardLocked);
                }
                break;
            }
            // The bolt is held at full travel; the trigger group's fire signal releases it.
            case BoltState.BackwardLocked: {
                boltWasBack = true;
                if (animBolt.GetValue() < 1) {
                    animBolt.SetValue(1);
                } else if (!animBolt.IsInteracting()) {
                    if (animBoltChargingHandle == null || animBoltChargingHandle.IsInteracting()) {
                        animBolt.SetValue(Mathf.MoveTowards(animBolt.GetValue(), 1, Time.deltaTime * 10));
                    }
                }
                triggerGroup.UpdateBolt(animBolt, currentBoltState);
                if (triggerGroup.FireSignal()) {
                    ChangeBoltState(BoltState.Forward);
                }
                break;
            }
            // The cartridge eases toward its jam transform's origin in unscaled time (25 units/s,
            // 500 degrees/s). The state ends when CheckChamber ejects it once the bolt is pulled
            // past the eject position.
            case BoltState.CartridgeJam: {
                CheckChamber();
                DropSlideForward();
                if (chamber.cartridge == null) {
                    ChangeBoltState(BoltState.Idle);
                } else {
                    chamber.cartridge.transform.localPosition = Vector3.MoveTowards(chamber.cartridge.transform.localPosition, Vector3.zero, Time.unscaledDeltaTime * 25);
                    chamber.cartridge.transform.localRotation = Quaternion.RotateTowards(chamber.cartridge.transform.localRotation, Quaternion.identity, Time.unscaledDeltaTime * 500);
                }
                triggerGroup.UpdateBolt(animBolt, currentBoltState);
                break;
            }
        }
    }

    /// <summary>
    /// Closed-bolt cycle: the bolt rests closed and a fire signal drops the hammer. A fired round
    /// drives the bolt back, then it returns and chambers the next round. An overdrive cycle adds a
    /// second shot fired as the bolt closes.
    /// </summary>
    void ClosedBoltSystem() {
        if (GameOptions.GetAccelerometer()) {
            if (animBoltLock != null && !animBoltLock.IsInteracting()) {
                // A shake above 4 in Input.acceleration units drops the bolt lock, unless the lock
                // is being handled.
                if (Input.acceleration.magnitude > 4) {
                    animBoltLock.SetValue(0);
                }
            }
        }
        if (animBoltChargingHandle != null && animBoltLock != null && animBoltLock.GetValue() >= 1) {
            weaponEffects.ChargingHandle(animBoltChargingHandle);
        }
        if (animBoltChargingHandle != null) {
            weaponEffects.Handling(animBoltChargingHandle);
        }
        weaponEffects.Handling(animBolt);
        if (dustCover != null) {
            // The dust cover is told both the bolt position and whether the lock is up.
            dustCover.UpdateCover(animBolt, animBoltLock != null && animBoltLock.GetValue() >= 1);
        }
        // A lowered lock lever restores free bolt travel (minValue 0), except during a cartridge
        // jam.
        if (animBoltLock != null && animBoltLock.GetValue() <= 0) {
            DisengageBoltLock();
        }
        // With the lock up and the bolt fully back, minValue 1 holds the bolt there.
        if (animBoltLock != null && animBoltLock.GetValue() > 0 && animBolt.GetValue() >= 1) {
            animBolt.minValue = 1;
        }
        // While pressed during a BoltJam, the forward assist lifts the 0.25 floor and pushes the
        // bolt closed at 5 per second. It returns early each frame until the bolt reaches 0; from
        // 0.3 that takes 0.06 s. Then the state becomes Idle and the lever springs back at the
        // same rate.
        if (animBoltForwardAssist != null) {
            const float forwardAssistSpeed = 5;
            if (animBoltForwardAssist.GetValue() > 0 && currentBoltState == BoltState.BoltJam) {
                animBolt.minValue = 0;
                animBolt.SetValue(animBolt.GetValue() - Time.deltaTime * forwardAssistSpeed);
                weaponEffects.Slide(animBolt);
                if (animBolt.GetValue() > 0) {
                    return;
                }
                currentBoltState = BoltState.Idle;
            }
            animBoltForwardAssist.SetValue(Mathf.MoveTowards(animBoltForwardAssist.GetValue(), 0, Time.deltaTime * forwardAssistSpeed));
        }
        switch (currentBoltState) {
            case BoltState.Idle: {
                // Pulling the bolt off its rearmost point and letting go lowers the lock.
                if (animBoltLock != null && animBolt.GetValue() < 1 && !animBolt.IsInteracting()) {
                    animBoltLock.SetValue(0);
                }
                // The hammer can only be toggled with the bolt closed.
                if (animBolt.GetValue() <= 0 && animHammer.HasValueChanged()) {
                    triggerGroup.ToggleHammer();
                }
                if (animBolt.GetValue() <= 0 && triggerGroup.FireSignal()) {
                    currentBoltState = BoltState.Hammer;
                    break;
                }
                // Grabbing the handle on a freshly chambered round, with the bolt under 0.3,
                // leaves it stuck at 0.3 in BoltJam. Only the forward assist clears that.
                if (animBoltChargingHandle != null && animBoltForwardAssist != null && animBoltChargingHandle.IsInteracting() && animBolt.GetValue() < 0.3f && freshChambered) {
                    animBolt.SetValue(0.3f);
                    currentBoltState = BoltState.BoltJam;
                    break;
                }
                DropSlideForward();
                weaponEffects.Slide(animBolt);
                triggerGroup.UpdateBolt(animBolt, currentBoltState);
                CheckChamber();
                break;
            }
            // Waits until triggerGroup.Hammer() returns true, then fires only in the Fire trigger
            // state with a cartridge that goes off. With overdrive, recoil is left to later
            // states.
            case BoltState.Hammer: {
                if (triggerGroup.Hammer()) {
                    if (triggerGroup.GetState() == GS_TriggerGroup.TriggerState.Fire && chamber.cartridge != null && chamber.cartridge.Fire(muzzle)) {
                        weaponEffects.Fire();
                        smokeSystem.RoundFired();
                        if (!triggerGroup.ShouldOverdrive()) {
                            recoil.Recoil();
                        }
                        // With manualSlide the bolt stays closed after firing and must be cycled
                        // by hand.
                        if (manualSlide) {
                            ChangeBoltState(BoltState.Idle);
                        } else {
                            ChangeBoltState(BoltState.Backward);
                        }
                    } else {
                        // On safety a failed shot makes no trigger click.
                        if (triggerGroup.GetState() != GS_TriggerGroup.TriggerState.Safety) {
                            weaponEffects.Trigger();
                        }
                        ChangeBoltState(BoltState.Idle);
                    }
                }
                break;
            }
            case BoltState.Forward: {
                // Reaching full travel with the lock up, or being grabbed, ends the automatic
                // return.
                if (animBolt.GetValue() >= 1 && animBoltLock != null && animBoltLock.GetValue() >= 1) {
                    ChangeBoltState(BoltState.Idle);
                    break;
                }
                if (animBolt.IsInteracting()) {
                    ChangeBoltState(BoltState.Idle);
                    break;
                }
                animBolt.SetValue(Mathf.MoveTowards(animBolt.GetValue(), 0, Time.deltaTime * slideSpeed * Mathf.Clamp(1 - animBolt.GetValue(), 0.2f, 1)));
                CheckChamber();
                if (animBolt.GetValue() <= 0) {
                    ChangeBoltState(BoltState.Idle);
                }
                triggerGroup.UpdateBolt(animBolt, currentBoltState);
                break;
            }
            case BoltState.Backward: {
                // Grabbing the bolt mid-stroke stops it. Overdrive recoil, skipped in Hammer, is
                // applied here so it is not lost.
                if (animBolt.IsInteracting()) {
                    if (triggerGroup.ShouldOverdrive()) {
                        recoil.Recoil();
                    }
                    ChangeBoltState(BoltState.Idle);
                    return;
                }
                animBolt.SetValue(Mathf.MoveTowards(animBolt.GetValue(), 1, Time.deltaTime * slideSpeed * Mathf.Clamp(animBolt.GetValue(), 0.2f, 1)));
                // Same stacking jam roll as the open bolt. Overdrive recoil is applied here
                // because the cycle ends early.
                if (chamber.cartridge != null && animBolt.GetValue() >= chamber.chamberBoltJamPos && GameOptions.GetJams(false) > 0 && GameUtil.ProbabilityCheck(GameOptions.GetJams(false))) {
                    animBolt.SetValue(chamber.chamberBoltJamPos);
                    animBolt.minValue = chamber.chamberBoltJamPos;
                    ChangeBoltState(BoltState.CartridgeJam);
                    chamber.cartridge.transform.parent = chamber.chamberPosJam;
                    if (triggerGroup.ShouldOverdrive()) {
                        recoil.Recoil();
                    }
                    return;
                }
                CheckChamber();
                if (animBolt.GetValue() >= 1) {
                    // Overdrive strips the next cartridge straight from the magazine at full
                    // travel, instead of waiting for Chamber on the way forward.
                    if (triggerGroup.ShouldOverdrive()) {
                        GS_Magazine mag = magazineManager.GetMagazine();
                        if (mag != null) {
                            chamber.cartridge = mag.TakeCartridge();
                            if (chamber.cartridge != null) {
                                chamber.PlaceInChamber(chamber.cartridge, false);
                            }
                        }
                        ChangeBoltState(BoltState.ForwardOverdrive);
                    } else {
                        ChangeBoltState(BoltState.Forward);
                    }
                }
                triggerGroup.UpdateBolt(animBolt, currentBoltState);
                break;
            }
            // Closes 1.35 times faster and fires at the halfway point. One trigger cycle can
            // therefore give two shots: Hammer, Backward, ForwardOverdrive, BackwardOverdrive,
            // Forward, Idle.
            case BoltState.ForwardOverdrive: {
                const float overdriveSpeed = 1.35f;
                animBolt.SetValue(Mathf.MoveTowards(animBolt.GetValue(), 0, Time.deltaTime * slideSpeed * overdriveSpeed * Mathf.Clamp(1 - animBolt.GetValue(), 0.2f, 1)));
                UpdateChamberAnim();
                // The round is fired once the bolt is halfway forward.
                if (animBolt.GetValue() <= 0.5) {
                    // Recoil is applied once either way: 1.25 if the second round fires, 1
                    // otherwise.
                    float recF = 1;
                    if (chamber.cartridge != null) {
                        if (chamber.cartridge.Fire(muzzle)) {
                            // Bolt fired +25% recoil
                            recF = 1.25f;
                            weaponEffects.Fire();
                            smokeSystem.RoundFired();
                            ChangeBoltState(BoltState.BackwardOverdrive);
                        } else {
                            ChangeBoltState(BoltState.Forward);
                        }
                    } else {
                        ChangeBoltState(BoltState.Forward);
                    }
                    recoil.Recoil(recF);
                }
                break;
            }
            case BoltState.BackwardOverdrive: {
                const float overdriveSpeed = 1.35f;
                // Travels to animBolt.maxValue rather than 1, then ejects and hands over to the
                // normal Forward close.
                animBolt.SetValue(Mathf.MoveTowards(animBolt.GetValue(), animBolt.maxValue, Time.deltaTime * slideSpeed * overdriveSpeed * Mathf.Clamp(animBolt.GetValue(), 0.2f, animBolt.maxValue)));
                if (animBolt.GetValue() >= animBolt.maxValue) {
                    if (chamber.cartridge != null) {
                        ejector.Eject(chamber.cartridge);
                        chamber.cartridge = null;
                    }
                    ChangeBoltState(BoltState.Forward);
                }
                break;
            }
            case BoltState.CartridgeJam: {
                CheckChamber();
                DropSlideForward();
                // Also leaves the jam once the cartridge sits under chamberPos again.
                if (chamber.cartridge == null || chamber.cartridge.transform.parent.Equals(chamber.chamberPos)) {
                    ChangeBoltState(BoltState.Idle);
                } else {
                    chamber.cartridge.transform.localPosition = Vector3.MoveTowards(chamber.cartridge.transform.localPosition, Vector3.zero, Time.unscaledDeltaTime * 25);
                    chamber.cartridge.transform.localRotation = Quaternion.RotateTowards(chamber.cartridge.transform.localRotation, Quaternion.identity, Time.unscaledDeltaTime * 500);
                }
                triggerGroup.UpdateBolt(animBolt, currentBoltState);
                break;
            }
            case BoltState.BoltJam: {
                if (chamber.cartridge == null) {
                    ChangeBoltState(BoltState.Idle);
                    break;
                }
                DropSlideForward();
                CheckChamber();
                // The 0.25 floor keeps the bolt visibly out of battery until the forward assist
                // pushes it home.
                animBolt.minValue = 0.25f;
                if (animBolt.GetValue() < animBolt.minValue) {
                    animBolt.SetValue(animBolt.minValue);
                }
                break;
            }
        }
    }

    void ChangeBoltState(BoltState newState) {
        currentBoltState = newState;
    }

    /// <summary>
    /// When the slide is not manual, it returns the handle to its minimum (unless the bolt lock is
    /// up) and the unheld bolt to its minValue, each at 15 per second. From 1 that takes about
    /// 0.067 s.
    /// </summary>
    void DropSlideForward() {
        // With manualSlide nothing moves here, and freshChambered is not cleared by this method.
        if (manualSlide) {
            return;
        }
        if (animBoltChargingHandle != null) {
            if (animBoltChargingHandle.IsInteracting()) {
                return;
            }
            if (animBoltLock == null || animBoltLock.GetValue() <= 0) {
                animBoltChargingHandle.SetValue(Mathf.MoveTowards(animBoltChargingHandle.GetValue(), animBoltChargingHandle.minValue, Time.deltaTime * 15));
            }
        }
        if (!animBolt.IsInteracting()) {
            if (animBolt.GetValue() > 0) {
                if (animBolt.GetValue() > animBolt.minValue) {
                    animBolt.SetValue(Mathf.MoveTowards(animBolt.GetValue(), animBolt.minValue, Time.deltaTime * 15));
                }
            } else {
                // A bolt resting closed means the chambered round is no longer fresh, so the
                // BoltJam check in Idle stops applying.
                freshChambered = false;
            }
        }
    }

    public void Reload() {
        StartCoroutine(CoReload());
    }

    /// <summary>
    /// Scripts a pull on the charging handle, or the bolt if there is none. StayInteraction gets
    /// positions 0 and then -10.15 along reloadDir. The value is forced to max, then the positions
    /// go to -10.15 and -0.05 before the value is forced to 0. Each loop stops early if the value
    /// is already at its end.
    /// </summary>
    IEnumerator CoReload() {
        GS_Animation reloadAnim = animBolt;
        if (animBoltChargingHandle != null) {
            reloadAnim = animBoltChargingHandle;
        }
        reloadAnim.GetInteractable().StartInteraction(Vector3.zero, false);
        Vector3 lastPos = Vector3.zero;
        Vector3 reloadDir = Vector3.right;
        if (Game.instance.IsFlipped()) {
            reloadDir = -Vector3.right;
        }
        for (int i = 0; i < 2; i++) {
            if (reloadAnim.GetValue() >= reloadAnim.maxValue) {
                break;
            }
            lastPos = -i * reloadDir * 10.15f;
            reloadAnim.GetInteractable().StayInteraction(lastPos, false);
            yield return null;
        }
        // Forces full travel whatever the simulated drag achieved, so CheckChamber sees a complete
        // stroke.
        reloadAnim.SetValue(reloadAnim.maxValue);
        for (int i = 0; i < 2; i++) {
            if (reloadAnim.GetValue() <= 0) {
                break;
            }
            reloadAnim.GetInteractable().StayInteraction(lastPos + i * reloadDir * 10.1f, false);
            yield return null;
        }
        reloadAnim.SetValue(0);
        reloadAnim.GetInteractable().StopInteraction(Vector3.zero, false);
        // Lowers the lock so the released bolt can run forward and chamber.
        if (animBoltLock != null) {
            animBoltLock.SetValue(0);
        }
    }

    /// <summary>
    /// Lowers the chamber animation by 10 * chamberAnimSpeed per second, in unscaled time unless
    /// the chamber opts out. At speed 1 and 0.02 s, that is 0.2 per frame.
    /// </summary>
    void UpdateChamberAnim() {
        float delta = Time.unscaledDeltaTime;
        if (!chamber.useUnscaledTimeForChamberAnim) {
            delta = Time.deltaTime;
        }
        chamber.chamberAnim.SetValue(chamber.chamberAnim.GetValue() - (delta*10 * chamber.chamberAnimSpeed));
    }

    /// <summary>
    /// Links bolt position to the chamber. It seats a cartridge once the bolt is forward enough,
    /// and a hang fire forces the bolt back. Past the eject position it ejects, handles the bolt
    /// lock and arms boltWasBack; closing below chamberBoltPos then feeds one round.
    /// </summary>
    void CheckChamber() {
        if (chamber.cartridge != null) {
            UpdateChamberAnim();
            // Seats the cartridge only when it is not already at the chamber end or jam positions.
            if (animBolt.GetValue() <= chamber.chamberBoltEndPos && chamber.cartridge.transform.parent != null && !chamber.cartridge.transform.parent.Equals(chamber.chamberEndPos) && !chamber.cartridge.transform.parent.Equals(chamber.chamberPosJam)) {
                chamber.PlaceInChamber(chamber.cartridge, true);
            }
            if (chamber.cartridge.HangFiring()) {
                // A hang fire sends the bolt back as if fired and skips the rest of the check.
                currentBoltState = BoltState.Backward;
                return;
            }
        }
        if (animBolt.GetValue() >= ejector.boltEjectPos) {
            if (chamber.cartridge != null && chamber.cartridge.transform.parent != null && (chamber.cartridge.transform.parent.Equals(chamber.chamberEndPos) || chamber.cartridge.transform.parent.Equals(chamber.chamberPosJam))) {
                ejector.Eject(chamber.cartridge);
                chamber.cartridge = null;
                // Clearing minValue releases any jam or lock floor on the bolt.
                animBolt.minValue = 0;
                freshChambered = false;
            }
            chamber.chamberAnim.SetValue(1);
            // With an empty magazine the bolt locks back. The return means boltWasBack is not
            // armed on that pass.
            if (magazineManager.GetMagazine() != null && magazineManager.GetMagazine().IsEmpty() && engageBoltLockOnEmptyMagazine) {
                if (animBoltLock == null || !animBoltLock.IsInteracting()) {
                    EngageBoltLock();
                }
                return;
            }
            // Overtravel past 1.05 pulls the bolt off the lock.
            if (animBolt.GetValue() >= 1.05f) {
                if (animBoltLock == null || !animBoltLock.IsInteracting()) {
                    DisengageBoltLock();
                }
            }
            // If the handle is pulled past 1.05 while held, with the lock up and a magazine that
            // is absent or not empty, the lock drops (a slingshot release). The slide-back effect
            // is skipped if the bolt release is engaged. A handle that is not held snaps back to
            // 1.
            if (animBoltChargingHandle != null && animBoltChargingHandle.GetValue() >= 1.05f) {
                if (animBoltLock == null || !animBoltLock.IsInteracting()) {
                    if (boltLock == null || !boltLock.IsEngaged()) {
                        if (animBoltChargingHandle.IsInteracting()) {
                            if (animBoltLock != null && animBoltLock.GetValue() >= 1) {
                                if (magazineManager.GetMagazine() == null || (magazineManager.GetMagazine() != null && !magazineManager.GetMagazine().IsEmpty())) {
                                    if (boltRelease == null || !boltRelease.IsEngaged()) {
                                        weaponEffects.SlideBack();
                                    }
                                    animBoltLock.SetValue(0);
                                }
                            }
                        } else {
                            animBoltChargingHandle.SetValue(1);
                        }
                    }
                }
            }
            boltWasBack = true;
        }
        // Feeds at most one round per rearward stroke, because boltWasBack is cleared right after.
        if (animBolt.GetValue() <= chamber.chamberBoltPos && boltWasBack) {
            Chamber();
            boltWasBack = false;
        }
    }

    /// <summary>
    /// Always nudges the chamber animation down. It feeds a round only into an empty chamber, marks
    /// it fresh, and hides the magazine's first filled object when the chamber asks for it.
    /// </summary>
    void Chamber() {
        chamber.chamberAnim.SetValue(chamber.chamberAnim.GetValue() - Time.deltaTime);
        if (chamber.cartridge != null) {
            return;
        }
        chamber.cartridge = magazineManager.ReceiveCartridge();
        if (chamber.cartridge != null) {
            chamber.PlaceInChamber(chamber.cartridge, false);
            freshChambered = true;
            if (chamber.hideOnChambering && magazineManager.GetMagazine()) {
                magazineManager.GetMagazine().filledObjs[0].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Raising the lock and the floor to 1 holds the bolt fully back. Nothing happens without a
    /// lock animation.
    /// </summary>
    void EngageBoltLock() {
        if (animBoltLock == null) {
            return;
        }
        animBoltLock.SetValue(1);
        animBolt.minValue = 1;
    }

    /// <summary>
    /// Does nothing during a cartridge jam, so the jam floor stays in place.
    /// </summary>
    void DisengageBoltLock() {
        if (animBoltLock == null) {
            return;
        }
        if (currentBoltState == BoltState.CartridgeJam) {
            return;
        }
        animBoltLock.SetValue(0);
        animBolt.minValue = 0;
    }
}
