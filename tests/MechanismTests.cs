/*
 * Each test works on a pistol from the shared base, sometimes rebuilt per case with Host.NewScene,
 * and extends it with extra parts. It drives them by pointer, by timed runs or by direct
 * interactable calls. The mechanism is judged by sound counts from Played and by animation values,
 * with screen points following from 1000 pixels a metre around (400, 300). GameOptions changes are
 * put back with RestoreDefault.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The weapon's mechanism beyond the plain semi-automatic pistol: fire modes, open bolt, trigger types,
// malfunctions, single cartridges, selectors, and a rifle's charging handle, bolt lock, release and dust cover.
public class MechanismTests : PistolTest
{
    /// <summary>
    /// Rifle parts that BuildRifle adds; they stay null in tests that don't call it.
    /// </summary>
    GS_Animation chargingHandle, forwardAssist, boltLockButton, boltRelease, dustCover;

    void BuildRifle()
    {
        Transform w = p.weapon.transform;
        // Centre (-0.08, 0.06) puts the handle at screen (320, 360); it is dragged along Back with
        // the slide's travel and synced to the slide, so pulling it draws the slide too.
        chargingHandle = Pistol.Control("Charging Handle", w, GS_Interactable.InteractionType.Drag, new Vector3(-0.08f, 0.06f, 0), Vector3.one * 0.02f, p.back);
        chargingHandle.endPos = p.slide.endPos;
        chargingHandle.syncedAnims = new[] { p.slide };
        p.bolt.animBoltChargingHandle = chargingHandle;
        // The forward assist's box lands at screen (370, 360), the point the jam test clicks.
        p.bolt.animBoltForwardAssist = forwardAssist = Pistol.Control("Forward Assist", w, GS_Interactable.InteractionType.Toggle, new Vector3(-0.03f, 0.06f, 0), Vector3.one * 0.01f, null);
        boltLockButton = Pistol.Control("Bolt Lock", w, GS_Interactable.InteractionType.Hold, new Vector3(0.03f, -0.03f, 0), Vector3.one * 0.01f, null);
        boltLockButton.gameObject.AddComponent<GS_BoltLock>();
        // The bolt release lands at screen (450, 270), the point BoltLockReleaseToggleAndDustCover
        // clicks.
        boltRelease = Pistol.Control("Bolt Release", w, GS_Interactable.InteractionType.Toggle, new Vector3(0.05f, -0.03f, 0), Vector3.one * 0.01f, null);
        boltRelease.gameObject.AddComponent<GS_BoltRelease>();
        // The dust cover's animation shares its object with GS_DustCover.
        dustCover = Make<GS_DustCover>("Dust Cover", w).gameObject.AddComponent<GS_Animation>();
    }

    /// <summary>
    /// From the handle at x 320, Charge(250) pulls 70 pixels, 0.07 m, past the 0.04 m travel, so
    /// the bolt goes fully back; with release false the pointer stays down.
    /// </summary>
    static void Charge(float toX, bool release = true) { Drag(320, 360, toX, 360, release); }

    [Fact]
    public void FireModes()
    {
        // Each case gives the fire mode, whether a burst may be cut short, the seconds the trigger
        // is held, and the shots expected; full auto is checked only as a minimum.
        var modes = new[] {
            (GS_TriggerGroup.FireMode.FullAuto, true, 1f, 6),
            (GS_TriggerGroup.FireMode.Burst, true, 2f, 3),
            (GS_TriggerGroup.FireMode.Burst, false, 0.1f, 3),
            (GS_TriggerGroup.FireMode.SemiOverdrive, true, 1f, 2),
            (GS_TriggerGroup.FireMode.Safety, true, 1f, 0),
        };
        foreach (var (mode, interruptible, hold, shots) in modes)
        {
            // A fresh scene per case keeps one mode's weapon state from carrying into the next.
            Host.NewScene();
            p = Pistol.Build();
            p.triggerGroup.fireMode = mode;
            p.triggerGroup.interruptibleBurst = interruptible;
            // Overdrive mode is switched on only for SemiOverdrive, which is expected to fire two
            // shots per pull.
            p.triggerGroup.overdriveMode = mode == GS_TriggerGroup.FireMode.SemiOverdrive;
            Ready(30);
            PullTrigger(hold);
            Host.Run(0.5f);
            if (mode == GS_TriggerGroup.FireMode.FullAuto) Assert.True(Played("M9_Fire") >= shots, mode + " fired " + Played("M9_Fire"));
            else Assert.True(shots == Played("M9_Fire"), mode + " fired " + Played("M9_Fire"));
        }
    }

    [Fact]
    public void OpenBoltFiresAsTheBoltClosesAndHoldsBack()
    {
        p.bolt.boltType = GS_BoltSystem.BoltType.OpenBolt;
        // Without a lock animation, the open bolt's slide stays back after Ready with the chamber
        // empty; two pulls fire two of the three rounds, and the slide ends back again with one
        // left in the magazine.
        p.bolt.animBoltLock = null;
        Ready(3);
        Assert.Equal(1, p.slide.GetValue());
        Assert.Null(p.chamber.cartridge);
        PullTrigger();
        PullTrigger();
        Assert.Equal(2, Played("M9_Fire"));
        Assert.Equal(1, p.magazine.count);
        Assert.Equal(1, p.slide.GetValue());
    }

    [Fact]
    public void TriggerTypesAndTheHammerByHand()
    {
        // In single action the first pull fires nothing until the spur click at (285, 340) cocks
        // the hammer; the second spur click lowers it again, so the last pull stays silent.
        p.triggerGroup.triggerType = GS_TriggerGroup.TriggerType.SingleAction;
        Ready();
        PullTrigger();
        Assert.Equal(0, Played("M9_Fire"));
        Click(285, 340);
        Assert.Equal(1, Played("Weapon_Hammer_Cock"));
        PullTrigger();
        Assert.Equal(1, Played("M9_Fire"));
        Click(285, 340);
        Assert.Equal(2, Played("Weapon_Hammer_Decock"));
        PullTrigger();
        Assert.Equal(1, Played("M9_Fire"));

        foreach (var type in new[] { GS_TriggerGroup.TriggerType.StrikerFired, GS_TriggerGroup.TriggerType.DoubleActionOnly })
        {
            Host.NewScene();
            p = Pistol.Build();
            p.triggerGroup.triggerType = type;
            // The decocker is turned off for these types, and each of two pulls is expected to
            // fire.
            p.safety.decocker = false;
            Ready();
            PullTrigger();
            PullTrigger();
            Assert.True(2 == Played("M9_Fire"), type + " fired " + Played("M9_Fire"));
        }
    }

    [Fact]
    public void JamsAndLightStrikes()
    {
        GameOptions.SetJams(1);
        // Over 10000 checks at jam setting 1, between 1 and 30 must hit.
        Assert.InRange(Enumerable.Range(0, 10000).Count(i => GameUtil.ProbabilityCheck(GameOptions.GetJams())), 1, 30);
        GameOptions.SetJams(5);
        Ready(30);
        // Pulls go on until a jam, at most 10 of them; a jammed gun's trigger adds no shot until a
        // rack clears it.
        for (int i = 0; i < 10 && !p.bolt.IsJammed(); i++) PullTrigger();
        Assert.True(p.bolt.IsJammed());
        int fired = Played("M9_Fire");
        PullTrigger();
        Assert.Equal(fired, Played("M9_Fire"));
        GameOptions.RestoreDefault();
        Rack();
        Assert.False(p.bolt.IsJammed());
        PullTrigger();
        Assert.Equal(fired + 1, Played("M9_Fire"));

        // At light-strike setting 4, pulls go on until there is one more trigger sound than
        // before, and the round is still in the chamber after that pull.
        GameOptions.SetLightStrikes(4);
        int clicks = Played("M9_Trigger");
        for (int i = 0; i < 10 && Played("M9_Trigger") == clicks; i++) PullTrigger();
        Assert.Equal(clicks + 1, Played("M9_Trigger"));
        Assert.NotNull(p.chamber.cartridge);
        GameOptions.RestoreDefault();
    }

    [Fact]
    public void RidingTheChargingHandleJamsTheBoltAndTheForwardAssistClearsIt()
    {
        BuildRifle();
        Start();
        InsertMagazine();
        // The handle is pulled to 250 and held, then eased forward with the pointer still down to
        // x 300 and then 318, 2 pixels short of rest; this leaves the bolt jammed even after
        // release.
        Charge(250, false);
        Host.Pointer(300, 360, true);
        Host.Frame();
        Host.Pointer(318, 360, true);
        Host.Frame();
        Assert.True(p.bolt.IsJammed());
        Host.Pointer(318, 360, false);
        Host.Run(0.3f);
        Assert.True(p.bolt.IsJammed());
        // The forward assist at (370, 360) clears the jam, leaving the slide closed and a round
        // chambered.
        Click(370, 360);
        Host.Run(0.3f);
        Assert.False(p.bolt.IsJammed());
        Assert.Equal(0, p.slide.GetValue());
        Assert.NotNull(p.chamber.cartridge);
    }

    [Fact]
    public void BoltLockReleaseToggleAndDustCover()
    {
        BuildRifle();
        Start();
        InsertMagazine();
        // The dust cover stays closed until the first charge opens it.
        Assert.Equal(0, dustCover.GetValue());
        Charge(250);
        Assert.Equal(1, dustCover.GetValue());
        // The bolt lock button is held through its interactable directly, so the pointer stays
        // free for the charge; slide and slide stop then stay at 1 after the button is released.
        boltLockButton.GetInteractable().StartInteraction(Vector3.zero, false);
        Charge(250);
        Assert.Equal(1, p.slide.GetValue());
        Assert.Equal(1, p.slideStop.GetValue());
        boltLockButton.GetInteractable().StopInteraction(Vector3.zero, false);
        Host.Run(0.3f);
        Assert.Equal(1, p.slide.GetValue());

        // The bolt release at (450, 270) drops the slide and chambers a round from the magazine.
        Click(450, 270);
        Assert.Equal(0, p.slide.GetValue());
        Assert.NotNull(p.chamber.cartridge);

        // With the magazine emptied, the toggle reaches 1 within 0.2 s, and releasing the magazine
        // afterward must not log a NullReferenceException.
        p.magazine.count = 0;
        var toggle = Make<GS_Animation>("Lock Toggle", p.weapon.transform);
        toggle.gameObject.AddComponent<GS_Bolt_Lock_Toggle>();
        Host.Run(0.2f);
        Assert.Equal(1, toggle.GetValue());
        string logged = Logged(ReleaseMagazine);
        Assert.Null(p.magazineManager.GetMagazine());
        Assert.DoesNotContain("NullReferenceException", logged);
        // After the safety toggle, the spur click at (285, 340) brings the toggle back to 0.
        ToggleSafety();
        Click(285, 340);
        Assert.Equal(0, toggle.GetValue());
    }

    [Fact]
    public void SingleCartridgeGoesIntoTheMagazineOrTheChamber()
    {
        var insert = Make<GS_CartridgeInsert>("Cartridge Insert");
        insert.anim = Make<GS_Animation>("Push", insert.transform);
        insert.animBolt = p.slide;
        insert.content = Make<Transform>("Content", insert.transform).gameObject;
        insert.Sound_Cartridge_Insert_Magazine = "Insert_Magazine";
        insert.Sound_Cartridge_Insert_Chamber = "Insert_Chamber";
        var round = Make<GS_Cartridge>("Round", insert.content.transform);
        round.unfiredGo = round.firedGo = Make<Transform>("Model", round.transform).gameObject;
        round.bullet = Make<GS_Bullet>("Bullet", round.transform);
        Start();
        // Six of seven leaves room for one round: the first push fills the magazine and the second
        // finds it full, so only one magazine insert sound plays.
        p.magazine.count = 6;
        InsertMagazine();

        for (int i = 0; i < 2; i++)
        {
            insert.anim.SetValue(1);
            Host.Run(0.3f);
        }
        Assert.Equal(7, p.magazine.count);
        Assert.Equal(1, Played("Insert_Magazine"));

        // With the slide held halfway, at value 0.5, a push neither adds to the full magazine nor
        // chambers the round.
        Drag(400, 330, 380, 330, false);
        insert.anim.SetValue(1);
        Host.Frame();
        Assert.Equal(7, p.magazine.count);
        Assert.Null(p.chamber.cartridge);

        // At x 300 the slide is pulled 0.1 m, past its 0.04 m travel, and the push seats this
        // round in the chamber.
        Host.Pointer(300, 330, true);
        Host.Frame();
        insert.anim.SetValue(1);
        Host.Run(0.3f);
        Assert.Same(round, p.chamber.cartridge);
        Assert.Equal(1, Played("Insert_Chamber"));
    }

    [Fact]
    public void SelectorsSetTheFireMode()
    {
        var toggle = Make<GS_ToggleSelector>("Selector", p.weapon.transform);
        var push = toggle.gameObject.AddComponent<GS_Animation>();
        toggle.animSelector = Make<GS_Animation>("Selector Model");
        toggle.animModifier = Make<GS_Animation>("Modifier");
        toggle.fireModes = new[] { GS_TriggerGroup.FireMode.Semi, GS_TriggerGroup.FireMode.FullAuto };
        toggle.modifierFireModes = new[] { GS_TriggerGroup.FireMode.Burst, GS_TriggerGroup.FireMode.Safety };
        toggle.fireModeAnimValues = new[] { 0f, 0.5f };

        var back = p.back;
        // The lever's box has zero size, so it is driven only through direct interactable calls;
        // it starts at arrest 0, Safety, which limits the slide to 0.3.
        var lever = Pistol.Control("Lever", null, GS_Interactable.InteractionType.Drag, Vector3.zero, Vector3.zero, back);
        lever.endPos = new Vector3(0.1f, 0, 0);
        var selector = lever.gameObject.AddComponent<GS_LeverSelector>();
        selector.animLever = lever;
        selector.arrestValues = new[] { 0f, 0.5f, 1f };
        var ak = lever.gameObject.AddComponent<GS_LeverAK>();
        ak.leverVal = new[] { GS_TriggerGroup.FireMode.Safety, GS_TriggerGroup.FireMode.FullAuto, GS_TriggerGroup.FireMode.Semi };
        ak.boltMax = new[] { 0.3f, 1f, 1f };
        ak.triggerGroup = p.triggerGroup;
        ak.animBolt = p.slide;
        Start();
        Assert.Equal(GS_TriggerGroup.FireMode.Safety, p.triggerGroup.fireMode);
        Assert.Equal(0.3f, p.slide.maxValue);

        lever.GetInteractable().StartInteraction(Vector3.zero, false);
        // 0.06 m along Back's -x is 0.6 of the 0.1 m endPos; after release the lever rests at 0.5,
        // arrest id 1, which gives FullAuto and a slide limit of 1.
        lever.GetInteractable().StayInteraction(new Vector3(-0.06f, 0, 0), false);
        Host.Frame();
        lever.GetInteractable().StopInteraction(new Vector3(-0.06f, 0, 0), false);
        Host.Run(0.3f);
        Assert.Equal(1, selector.GetArrestedId());
        Assert.Equal(0.5f, lever.GetValue());
        Assert.Equal(GS_TriggerGroup.FireMode.FullAuto, p.triggerGroup.fireMode);
        Assert.Equal(1, p.slide.maxValue);
        Assert.Equal(1, Played("AK_Lever"));

        // With the lever's scripts off, each push steps through fireModes from Semi: first to
        // FullAuto with selector value 0.5, then back to Semi; the modifier then maps Semi's slot
        // to Burst.
        selector.enabled = ak.enabled = false;
        push.SetValue(1);
        Host.Frame();
        Assert.Equal(GS_TriggerGroup.FireMode.FullAuto, p.triggerGroup.fireMode);
        Assert.Equal(0.5f, toggle.animSelector.GetValue());
        push.SetValue(1);
        Host.Frame();
        Assert.Equal(GS_TriggerGroup.FireMode.Semi, p.triggerGroup.fireMode);
        toggle.animModifier.SetValue(1);
        Host.Frame();
        Assert.Equal(GS_TriggerGroup.FireMode.Burst, p.triggerGroup.fireMode);
        // The three selector sounds come one per change the toggle made.
        Assert.Equal(3, Played("MP5_Lever"));
    }

    [Fact]
    public void MultiSelectorTurnsTowardThePointerAndBackToTheNearestPose()
    {
        var multi = Make<GS_MultiSelector>("Multi Selector");
        multi.selector = Go("Selector");
        // The selector is at screen (700, 500), and the poses Up and Right lie 0.1 m above it and
        // 0.1 m to its right.
        multi.selector.transform.position = new Vector3(0.3f, 1.2f, 0);
        Pistol.Control("Selector Grip", multi.transform, GS_Interactable.InteractionType.Hold, new Vector3(0.3f, 1.2f, 0), Vector3.one * 0.02f, null);
        multi.poses = new[] { Go("Up"), Go("Right") };
        multi.poses[0].transform.position = new Vector3(0.3f, 1.3f, 0);
        multi.poses[1].transform.position = new Vector3(0.4f, 1.2f, 0);
        multi.lookUp = Make<Transform>("Look Up");
        multi.arrestPos = Make<Transform>("Arrest");
        multi.arrestPos.position = new Vector3(0.3f, 1.25f, 0);
        Start();
        multi.arrestPos.position = new Vector3(0.3f, 1.26f, 0);

        // Held 50 pixels right of the selector, it is expected to face world -x; once released, it
        // settles on the Up pose, facing up.
        Drag(700, 500, 750, 500, false);
        Host.Run(0.3f);
        Assert.True(Vector3.Distance(multi.selector.transform.forward, -Vector3.right) < 0.01f);
        Host.Pointer(750, 500, false);
        Host.Run(0.3f);
        Assert.True(Vector3.Distance(multi.selector.transform.forward, Vector3.up) < 0.01f);
    }
}
