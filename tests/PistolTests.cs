/*
 * Exercises a fully built pistol, held in p, through the PistolTest helpers and direct pointer
 * input. The tests follow rounds from magazine to chamber to muzzle. Along the way they check the
 * slide, slide stop, safety and magazine manager, as well as the auto-reload, unlimited-ammo and
 * flip options.
 */
using UnityEngine;
using Xunit;

public class PistolTests : PistolTest
{
    [Fact]
    public void FiresOneRoundAPullAndLocksTheSlideOnTheLast()
    {
        // With the safety off and no magazine, a pull only plays the trigger sound.
        Start(2);
        ToggleSafety();
        PullTrigger();
        Assert.Equal(0, Played("M9_Fire"));
        Assert.Equal(1, Played("M9_Trigger"));

        // Racking moves one of the two rounds into the chamber, leaving one in the magazine.
        InsertMagazine();
        Rack();
        Assert.Equal(1, p.magazine.count);
        // Firing chambers the last round from the magazine and lets the slide close again.
        PullTrigger(1f);
        Assert.Equal(1, Played("M9_Fire"));
        Assert.True(p.muzzle.flash.isPlaying);
        Assert.Equal(0, p.magazine.count);
        Assert.NotNull(p.chamber.cartridge);
        Assert.Equal(0, p.slide.GetValue());

        GS_Bullet bullet = p.chamber.cartridge.bullet;
        // The second shot sends its bullet past x 1. With nothing left to chamber, the slide and
        // slide stop stay back at 1.
        PullTrigger();
        Assert.Equal(2, Played("M9_Fire"));
        Assert.True(bullet.gameObject.activeSelf);
        Assert.True(bullet.transform.position.x > 1);
        Assert.Null(p.chamber.cartridge);
        Assert.Equal(1, p.slide.GetValue());
        Assert.Equal(1, p.slideStop.GetValue());
        // Each fired round ejects a casing that lands within a second.
        Host.Run(1);
        Assert.Equal(2, Played("Casing_Drop"));
    }

    [Fact]
    public void ReloadRacksTheSlideAndChambers()
    {
        Start();
        InsertMagazine();
        // Reload racks the slide by itself. After 0.5 s a round is chambered, six stay in the
        // magazine and the slide is forward.
        p.bolt.Reload();
        Host.Run(0.5f);
        Assert.NotNull(p.chamber.cartridge);
        Assert.Equal(6, p.magazine.count);
        Assert.Equal(0, p.slide.GetValue());
    }

    [Fact]
    public void MagazineIsReleasedFallsRefillsAndIsInsertedAgain()
    {
        // Of three rounds, one is chambered, fired and replaced by the next, leaving one in the
        // magazine.
        Ready(3);
        PullTrigger();
        Assert.Equal(1, p.magazine.count);
        ReleaseMagazine();
        Assert.Equal(1, Played("M9_Magazine_Out"));
        Assert.Null(p.magazineManager.GetMagazine());
        // Within a second of release, the dropped magazine refills to three and comes to rest at
        // about y 0.95.
        Host.Run(1);
        Assert.Equal(3, p.magazine.count);
        Assert.Equal(0.95f, p.magazine.transform.position.y, 2);

        // Reinserting plays the second magazine-in sound; the first came from Ready.
        p.magazineManager.ToggleMagazine();
        Assert.Equal(2, Played("M9_Magazine_In"));
        Assert.Same(p.magazine, p.magazineManager.GetMagazine());
    }

    [Fact]
    public void AutoReloadAndUnlimitedAmmoOptions()
    {
        // With both options on, firing does not use up the magazine, and a released magazine goes
        // back in by itself within a second.
        GameOptions.SetAutoReload(true);
        GameOptions.SetUnlimitedAmmo(true);
        Ready(3);
        PullTrigger();
        PullTrigger();
        Assert.Equal(2, Played("M9_Fire"));
        Assert.Equal(3, p.magazine.count);

        ReleaseMagazine();
        Host.Run(1);
        Assert.Same(p.magazine, p.magazineManager.GetMagazine());
    }

    [Fact]
    public void InternalMagazineInsertsItself()
    {
        // Set before Start, an internal magazine is in place from the start without the insert
        // sound, yet it still drops on release.
        p.magazine.internalMagazine = true;
        Start();
        Assert.Same(p.magazine, p.magazineManager.GetMagazine());
        Assert.Equal(0, Played("M9_Magazine_In"));
        ReleaseMagazine();
        Host.Run(1);
        Assert.Equal(0.95f, p.magazine.transform.position.y, 2);
    }

    [Fact]
    public void MagazineWhoseDetectionColliderIsOffIsRefused()
    {
        Start();
        // With its detection collider off, the magazine is refused and no insert sound plays.
        p.magazine.detectionCollider.enabled = false;
        InsertMagazine();
        Assert.Null(p.magazineManager.GetMagazine());
        Assert.Equal(0, Played("M9_Magazine_In"));
    }

    [Fact]
    public void SafetyStopsFiringAndDecocks()
    {
        Start();
        InsertMagazine();
        Rack();
        // The safety starts engaged, and racking with it on decocks the hammer once.
        Assert.True(p.safety.IsEngaged());
        Assert.Equal(1, Played("Weapon_Hammer_Decock"));
        PullTrigger();
        Assert.Equal(0, Played("M9_Fire"));

        // With the Blocked behaviour, holding the trigger for 0.3 s does not move it at all.
        p.safety.triggerBehaviour = GS_Safety.TriggerBehaviour.Blocked;
        Host.Pointer(390, 270, true);
        Host.Run(0.3f);
        Assert.Equal(0, p.trigger.GetValue());
        Host.Pointer(390, 270, false);
        Host.Frame();

        ToggleSafety();
        Assert.False(p.safety.IsEngaged());
        Assert.Equal(1, Played("Weapon_Safety"));
        PullTrigger();
        Assert.Equal(1, Played("M9_Fire"));
    }

    [Fact]
    public void SafetyLimitsTheSlideAndIsRefusedPastIt()
    {
        // maxSlide caps the slide's travel while the safety is on. With the safety off, the cap
        // goes back to 1.
        p.safety.maxSlide = 0.5f;
        Start();
        Assert.Equal(0.5f, p.slide.maxValue);
        ToggleSafety();
        Assert.Equal(1, p.slide.maxValue);
        // With the slide drawn back, the safety cannot be engaged again, and its lever stays at 0.
        Drag(400, 330, 300, 330, false);
        p.safety.Toggle();
        Host.Run(0.1f);
        Assert.False(p.safety.IsEngaged());
        Assert.Equal(0, p.safetyLever.GetValue());
    }

    [Fact]
    public void WeaponTiltsWhileTheSlideIsHeldBackAndMirrorsWhenFlipped()
    {
        foreach (bool flip in new[] { false, true })
        {
            Host.NewScene();
            GameOptions.SetFlip(flip);
            p = Pistol.Build();
            // With the bolt's interaction direction set to forward, a 70 pixel drag held for 0.5 s
            // tilts the weapon's parent 0.75 degrees about z. The flipped weapon, dragged the
            // other way, reads 359.25, that is -0.75.
            p.bolt.boltInteractionMovementDir = Vector3.forward;
            Start();
            Drag(400, 330, flip ? 470 : 330, 330, false);
            Host.Run(0.5f);
            float tilt = p.weapon.transform.parent.localEulerAngles.z;
            Assert.Equal(flip ? 359.25f : 0.75f, tilt, 2);
        }
    }

    [Fact]
    public void FlipOptionOrientsTheWeaponAtStart()
    {
        GameOptions.SetFlip(true);
        Start();
        Assert.True(p.game.IsFlipped());
        Assert.True(p.orientation.IsFlipped());
        // Flipping mirrors the weapon through a negative x scale, and Flip toggles it back to 1.
        Assert.Equal(-1, p.weapon.transform.localScale.x);
        p.orientation.Flip();
        Assert.Equal(1, p.weapon.transform.localScale.x);
    }
}
