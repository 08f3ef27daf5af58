/*
 * Drives the pistol's parts through the pointer and by direct calls, checking animation values
 * worked out from 1000 pixels a metre.
 */
using UnityEngine;
using Xunit;

public class InteractionTests : PistolTest
{
    [Fact]
    public void PointerDragsTogglesAndHolds()
    {
        Start();
        // From the slide at (400, 330), 20 pixels left is 0.02 m, half the 0.04 m travel, giving
        // value 0.5 and model x -0.02; the button stays pressed, so the drag is still active.
        Drag(400, 330, 380, 330, false);
        Assert.True(p.slide.IsInteracting());
        Assert.Equal(0.5f, p.slide.GetValue(), 3);
        Assert.Equal(-0.02f, p.slide.animTarget.localPosition.x, 3);
        Host.Pointer(380, 330, false);
        Host.Frame();
        Assert.False(p.slide.IsInteracting());

        // A toggle flips once per click and ends its interaction on release.
        Click(285, 340);
        Assert.Equal(1, p.hammerSpur.GetValue());
        Assert.False(p.hammerSpur.IsInteracting());
        Click(285, 340);
        Assert.Equal(0, p.hammerSpur.GetValue());

        Host.Pointer(390, 270, true);
        Host.Frame();
        Assert.True(p.trigger.IsInteracting());
        Host.Pointer(390, 270, false);
        Host.Frame();
        Assert.False(p.trigger.IsInteracting());
    }

    [Fact]
    public void MultiInteractionHandsTheDragOnAlongItsAnims()
    {
        var up = Make<Transform>("Up");
        up.localEulerAngles = new Vector3(-90, 0, 0);
        var left = Make<Transform>("Left");
        left.localEulerAngles = new Vector3(0, -90, 0);
        var bolt = Make<Transform>("Bolt");
        bolt.position = new Vector3(0.3f, 1.2f, 0);
        var handle = Make<BoxCollider>("Handle", bolt);
        handle.size = new Vector3(0.02f, 0.02f, 1);
        var multi = handle.gameObject.AddComponent<GS_MultiInteraction>();
        multi.interactionDir = multi.baseDir = up;
        var lift = handle.gameObject.AddComponent<GS_Animation>();
        lift.endPos = new Vector3(0, 0.02f, 0);
        // The pull's box sits at (5, 5, 5) with zero size, so the pointer reaches it only through
        // the multi-interaction.
        var pull = Pistol.Control("Pull", null, GS_Interactable.InteractionType.Drag, new Vector3(5, 5, 5), Vector3.zero, left);
        pull.endPos = new Vector3(0.05f, 0, 0);
        multi.anims = new[] { lift, pull };
        Start();

        Host.Pointer(700, 500, true);
        Host.Frame();
        // The handle at screen (700, 500) rises 25 pixels, 0.025 m, past lift's 0.02 m, so lift
        // reaches 1 and the drag passes to pull.
        Host.Pointer(700, 525, true);
        Host.Frame();
        Assert.Equal(1, lift.GetValue());
        Assert.True(pull.IsInteracting());
        // 25 pixels left is 0.025 m of pull's 0.05 m along Left's -x, so the value is 0.5.
        Host.Pointer(675, 525, true);
        Host.Frame();
        Assert.Equal(0.5f, pull.GetValue(), 3);
        Host.Pointer(675, 525, false);
        Host.Frame();
        Assert.False(pull.IsInteracting());
    }

    [Fact]
    public void AnimationClampsSyncsRevertsAndFreezes()
    {
        var a = Pistol.Visual("Lever", null, new Vector3(0, 0, 100));
        var synced = Make<GS_Animation>("Synced");
        a.maxValue = 0.8f;
        a.visualMax = 0.5f;
        a.syncedAnims = new[] { synced };
        a.syncValueType = GS_Animation.SyncAnimValueType.Clamped;
        Host.Frame();

        // 2 is clamped to maxValue 0.8, and the synced animation copies it; the lever shows only
        // visualMax 0.5 of its 100-degree endRot, which is 50 degrees.
        a.SetValue(2);
        Assert.Equal(0.8f, a.GetValue());
        Assert.Equal(0.8f, synced.GetValue());
        Assert.Equal(50, a.animTarget.localEulerAngles.z, 2);
        // HasValueChanged reports a change once, then false until the next change.
        Assert.True(a.HasValueChanged());
        Assert.False(a.HasValueChanged());

        a.revertInput = true;
        // With revertInput, 0.7 is stored as 1 - 0.7 = 0.3; once frozen, further SetValue calls
        // leave it at that.
        a.SetValue(0.7f);
        Assert.Equal(0.3f, a.GetValue(), 4);
        a.SetFreeze(true);
        a.SetValue(0);
        Assert.Equal(0.3f, a.GetValue(), 4);
    }
}
