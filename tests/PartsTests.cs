/*
 * Checks standalone weapon parts, each in a small scene built for the test: a hand grenade's timed
 * sequence, a grenade launcher's fire-and-refill cycle, attachment swapping on a mount, bipod
 * recoil damping, the stock's pin interlock, skin switching, camera shake and two transform
 * helpers. Parts are wired by hand through their public fields, often with Pistol.Control to make
 * a GS_Animation driven by a GS_Interactable. Time is stepped with Host.Frame and Host.Run, and
 * sounds are read back through Played. Timings in the asserts add up from the moment the part is
 * triggered.
 */
using UnityEngine;
using Xunit;

// Parts that work on their own: grenade, grenade launcher, attachments, bipod, stock, skins, camera, look-at, rattle.
public class PartsTests : SceneTest
{
    /// <summary>
    /// Gives the animation its own model transform under the same parent as its target, so a test
    /// can see the animation hide or move that model.
    /// </summary>
    static GS_Animation Anim(string name, Transform parent)
    {
        var anim = Make<GS_Animation>(name, parent);
        anim.animTarget = Make<Transform>(name + " Model", parent);
        return anim;
    }

    [Fact]
    public void GrenadeFromPinToReset()
    {
        var g = Make<GS_Grenade>("Grenade");
        Transform t = g.transform;
        g.goGrenadeModel = Make<Transform>("Model", t).gameObject;
        g.animRing = Anim("Ring", t);
        g.animPin = Anim("Pin", t);
        g.animStriker = Anim("Striker", t);
        g.animLever = Anim("Lever", t);
        g.animLeverHold = Pistol.Control("Lever Hold", t, GS_Interactable.InteractionType.Hold, Vector3.zero, Vector3.one, null);
        g.goImpact = Go("Impact", false);
        g.goExplosion = Go("Explosion", false);
        g.goPin = Go("Pin Flying", false);
        g.goLever = Go("Lever Flying", false);
        Host.Frame();

        // Pulling the pin fully hides the pin model, shows the flying pin and plays the pin sound.
        g.animPin.SetValue(1);
        Host.Frame();
        Assert.True(g.goPin.activeSelf);
        Assert.False(g.animPin.animTarget.gameObject.activeSelf);
        Assert.Equal(1, Played("Grenade_Mk2_Pin"));
        Host.Run(0.3f);
        Assert.True(g.goLever.activeSelf);
        Assert.True(g.goImpact.activeSelf);
        // The lever and striker sounds together must have played twice by 0.3 s.
        Assert.Equal(1, Played("Grenade_Mk2_Lever") + Played("Grenade_Mk2_Striker") - 1);
        // At 2.5 s after the pin there is still no explosion. By 2.9 s it has gone off and the
        // grenade model is hidden.
        Host.Run(2.2f);
        Assert.False(g.goExplosion.activeSelf);
        Host.Run(0.4f);
        Assert.True(g.goExplosion.activeSelf);
        Assert.False(g.goGrenadeModel.activeSelf);
        Assert.Equal(1, Played("Grenade_Mk2_Explosion"));
        // About 2.1 s after the blast, 5.0 s in total, the grenade resets: the model is back,
        // every effect is hidden and the pin is back at 0.
        Host.Run(2.1f);
        Assert.True(g.goGrenadeModel.activeSelf);
        Assert.False(g.goExplosion.activeSelf || g.goPin.activeSelf || g.goLever.activeSelf || g.goImpact.activeSelf);
        Assert.Equal(0, g.animPin.GetValue());
    }

    [Fact]
    public void GrenadeLauncherFiresAndRefills()
    {
        var recoil = Make<GS_Recoil>("Recoil");
        var launcher = Make<GS_WeaponEffects>("Launcher", recoil.transform);
        var trigger = launcher.gameObject.AddComponent<GS_TriggerGroup>();
        // Trigger, hammer, input and launcher share one object under a GS_Recoil, and the
        // projectile starts inside the chamber.
        trigger.triggerType = GS_TriggerGroup.TriggerType.DoubleAction;
        trigger.animHammer = Make<GS_Animation>("Hammer", launcher.transform);
        trigger.animTrigger = Make<GS_Animation>("Trigger", launcher.transform);
        var input = launcher.gameObject.AddComponent<GS_UserInput>();
        input.interTrigger = Pistol.Control("Trigger Hold", launcher.transform, GS_Interactable.InteractionType.Hold, Vector3.zero, Vector3.zero, null);
        var gl = launcher.gameObject.AddComponent<GS_GrenadeLauncher>();
        gl.projectileChamberPos = Make<Transform>("Chamber", launcher.transform).gameObject;
        gl.projectile = Make<Transform>("Projectile", gl.projectileChamberPos.transform).gameObject;
        var muzzle = Make<GS_Muzzle>("Muzzle", launcher.transform);
        muzzle.smokeExplosion = Go("Smoke");
        muzzle.flash = Make<ParticleSystem>("Flash", muzzle.transform);
        Host.Frame();

        // Two shots show the refill works more than once. Each 0.3 s trigger hold fires, lights
        // the flash and frees the projectile past z 0.5. After 2 s the projectile is back in the
        // chamber at its local origin.
        for (int shot = 1; shot <= 2; shot++)
        {
            input.SetTrigger(true);
            Host.Run(0.3f);
            input.SetTrigger(false);
            Assert.Equal(shot, Played("M9_Fire"));
            Assert.True(muzzle.flash.isPlaying);
            Assert.Null(gl.projectile.transform.parent);
            Assert.True(gl.projectile.transform.position.z > 0.5f);
            Host.Run(2);
            Assert.Same(gl.projectileChamberPos.transform, gl.projectile.transform.parent);
            Assert.Equal(Vector3.zero, gl.projectile.transform.localPosition);
        }
    }

    [Fact]
    public void AttachmentsAttachToggleAndDeattach()
    {
        var mount = Make<GS_AttachmentMount>("Rail");
        var scope = Make<GS_Attachment>("Scope", mount.transform);
        var light = Make<GS_Attachment>("Light", mount.transform);
        light.animToggle = Make<GS_Animation>("Switch", light.transform);
        light.toggleGo = Go("Beam", false);
        mount.attachments = new[] { scope, light };
        Host.Frame();
        // Attachments that are not yet attached are hidden on start.
        Assert.False(scope.gameObject.activeSelf);

        // Attaching takes up to 0.3 s and leaves the attachment at the mount's origin.
        mount.Attach(light);
        Host.Run(0.3f);
        Assert.True(light.gameObject.activeSelf);
        Assert.Equal(Vector3.zero, light.transform.localPosition);
        Assert.False(scope.gameObject.activeSelf);
        // Turning the light's switch to 1 enables its beam and plays the toggle-on sound.
        light.animToggle.SetValue(1);
        Host.Frame();
        Assert.True(light.toggleGo.activeSelf);
        Assert.Equal(1, Played("Attachment_Toggle_On"));

        // Attaching the scope swaps out the light, which also turns its beam off. Deattach(null)
        // then removes whatever is attached.
        scope.Toggle();
        mount.Attach(scope);
        Host.Run(0.3f);
        Assert.True(scope.gameObject.activeSelf);
        Assert.False(light.gameObject.activeSelf);
        Assert.False(light.toggleGo.activeSelf);
        mount.Deattach(null);
        Host.Run(0.3f);
        Assert.False(scope.gameObject.activeSelf);
        // Two attaches (light, then scope) and two detaches (the light on the swap, then the
        // scope).
        Assert.Equal(2, Played("Attachment_Attach"));
        Assert.Equal(2, Played("Attachment_Deattach"));
    }

    [Fact]
    public void DeployedBipodHalvesTheRecoilAndMovesTheLegs()
    {
        // Index 0 holds the stowed run and index 1 the deployed run, each in a fresh scene.
        float[] turn = new float[2];
        for (int deployed = 0; deployed < 2; deployed++)
        {
            Host.NewScene();
            var recoil = Make<GS_Recoil>("Weapon");
            var bipod = Make<GS_Bipod>("Bipod", recoil.transform);
            bipod.animToggle = Make<GS_Animation>("Bipod Toggle");
            var leg = Make<GS_Bipod_Leg>("Leg", bipod.transform);
            Host.Frame();
            bipod.animToggle.SetValue(deployed);
            recoil.Recoil();
            Host.Run(0.05f);
            // Recoil pitches the weapon so its x Euler angle wraps to just below 360. Subtracting
            // it from 360 gives the size of the turn.
            turn[deployed] = 360 - recoil.transform.localEulerAngles.x;
            // The leg rotates only when the bipod is deployed.
            Assert.Equal(deployed == 1, leg.transform.localEulerAngles.sqrMagnitude > 0);
        }
        // Deployed recoil is half the stowed turn: if the stowed turn is 2 degrees, the deployed
        // one must be 1 degree, to three places.
        Assert.Equal(turn[0] / 2, turn[1], 3);
    }

    [Fact]
    public void DraggingThePinDragsTheStock()
    {
        var game = Pistol.Build().game;
        var stock = Make<GS_Stock>("Stock");
        stock.transform.position = new Vector3(-0.3f, 1, 0);
        // The pin is a hold control. The stock body is a drag control whose reference transform is
        // turned -90 degrees about y.
        stock.animPin = Pistol.Control("Stock Pin", stock.transform, GS_Interactable.InteractionType.Hold, Vector3.zero, Vector3.one * 0.02f, null);
        var back = Make<Transform>("Back");
        back.localEulerAngles = new Vector3(0, -90, 0);
        stock.animStock = Pistol.Control("Stock Body", stock.transform, GS_Interactable.InteractionType.Drag, new Vector3(5, 5, 5), Vector3.zero, back);
        stock.animStock.endPos = new Vector3(0.05f, 0, 0);
        stock.interStock = stock.animStock.GetComponent<GS_Interactable>();
        Host.Frame();
        // A 25 pixel drag moves the stock halfway to its end position and pulls the pin open while
        // the drag is held.
        Drag(100, 300, 75, 300, false);
        Host.Frame();
        Assert.True(stock.interStock.IsInteracting());
        Assert.Equal(0.5f, stock.animStock.GetValue(), 3);
        Assert.True(stock.animPin.GetValue() > 0);
        // Releasing ends the interaction, and within 0.2 s the pin springs back to 0.
        Host.Pointer(75, 300, false);
        Host.Run(0.2f);
        Assert.False(stock.interStock.IsInteracting());
        Assert.Equal(0, stock.animPin.GetValue());
    }

    [Fact]
    public void SkinManagerSetsEverySkinnedObject()
    {
        var skins = new[] { new Material { name = "Black" }, new Material { name = "Tan" } };
        var parts = new[] { Make<GS_SkinnedObject>("Frame"), Make<GS_SkinnedObject>("Slide") };
        foreach (var part in parts)
        {
            part.gameObject.AddComponent<Renderer>();
            part.skins = skins;
        }
        var manager = Make<GS_SkinManager>();
        Host.Frame();
        // SetSkin reaches every skinned object and gives each the skin at that index.
        manager.SetSkin(1);
        Assert.All(parts, part => Assert.Same(skins[1], part.GetComponent<Renderer>().material));
        // Randomize picks one of the object's own skins.
        parts[0].Randomize();
        Assert.Contains(parts[0].GetComponent<Renderer>().material, skins);
    }

    [Fact]
    public void CameraShakesDecaysAndResets()
    {
        var rig = Make<GS_Camera>("Camera Rig");
        rig.transform.localPosition = new Vector3(0, 1, -1);
        rig.cam = Make<Camera>("Camera", rig.transform);
        Host.Frame();
        // The rig registers itself as the static instance when it starts.
        Assert.Same(rig, GS_Camera.instance);
        // One frame after a shake the rig is more than 0.01 away from its rest position. After 120
        // more frames the offset must be under a tenth of that.
        rig.Shake(new Vector3(0.1f, 0.1f, 0));
        Host.Frame();
        rig.RefreshVisuals();
        float first = Vector3.Distance(rig.transform.localPosition, new Vector3(0, 1, -1));
        Assert.True(first > 0.01f);
        for (int i = 0; i < 120; i++)
        {
            Host.Frame();
            rig.RefreshVisuals();
        }
        Assert.True(Vector3.Distance(rig.transform.localPosition, new Vector3(0, 1, -1)) < first / 10);
        // Reset puts the rig back at its starting local position and zeroes the camera's own
        // offset, even after the camera was moved by hand.
        rig.cam.transform.localPosition = Vector3.one;
        rig.Reset();
        Assert.Equal(new Vector3(0, 1, -1), rig.transform.localPosition);
        Assert.Equal(Vector3.zero, rig.cam.transform.localPosition);
    }

    [Fact]
    public void LookAtTurnsToItsTargetAndRattleJittersAroundItsStart()
    {
        var look = Make<LookAtPos>("Eye");
        look.lookTarget = Make<Transform>("Target");
        look.lookTarget.position = new Vector3(1, 0, 0);
        var rattle = Make<GS_Rattle>("Sling");
        rattle.transform.localPosition = new Vector3(0, 2, 0);
        // One second of frames lets the look-at turn fully and the rattle move.
        Host.Run(1);
        Assert.True(Vector3.Distance(look.transform.forward, Vector3.right) < 0.001f);
        look.lookTarget.position = new Vector3(0, 0, -1);
        Host.Frame();
        Assert.True(Vector3.Distance(look.transform.forward, -Vector3.forward) < 0.001f);
        // A target straight above makes the view direction parallel to up. The rotation must still
        // face the target and stay a unit quaternion.
        look.lookTarget.position = new Vector3(0, 5, 0);
        Host.Frame();
        Quaternion q = look.transform.rotation;
        Assert.True(Vector3.Distance(look.transform.forward, Vector3.up) < 0.001f);
        Assert.Equal(1, Quaternion.Dot(q, q), 3);
        // The rattle must move off its start, but by no more than 0.01 on any axis.
        Vector3 offset = rattle.transform.localPosition - new Vector3(0, 2, 0);
        Assert.True(offset.sqrMagnitude > 0 && Mathf.Abs(offset.x) <= 0.01f && Mathf.Abs(offset.y) <= 0.01f && Mathf.Abs(offset.z) <= 0.01f);
    }
}
