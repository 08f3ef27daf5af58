/*
 * Builds the pistol scene in code. Build makes Game, the camera and a weapon object carrying the
 * mechanism components. It then hangs each moving part under that object and hands the part to the
 * component that drives it. Part, Control and Visual are the three ways a child is made: a bare
 * component, a pointer-driven box with its interactable and animation, or a turning display.
 * Magazine builds a full magazine apart from the gun, away from the well, and the returned Pistol
 * keeps references so callers reach parts without searching.
 */
using UnityEngine;

// The weapon scene, wired as its scene file and prefab would wire it: Game, an orthographic main camera
// (1000 pixels a metre, the pistol's root at the screen's middle, 400 300), a closed-bolt pistol and,
// beside it, a magazine of 7. The builder sets the public fields; the first frame wakes the scene.
public class Pistol
{
    public Game game;
    public Transform root;
    public GS_Weapon weapon;
    public GS_BoltSystem bolt;
    public GS_TriggerGroup triggerGroup;
    public GS_UserInput userInput;
    public GS_Safety safety;
    public GS_Chamber chamber;
    public GS_MagazineManager magazineManager;
    public GS_Magazine magazine;
    public GS_Muzzle muzzle;
    public GS_Orientation orientation;
    public Transform back;
    /// <summary>
    /// The animations moved by the player or the mechanism; hammer is the trigger group's display,
    /// while hammerSpur is the clickable part handed to the bolt system.
    /// </summary>
    public GS_Animation slide, trigger, hammer, hammerSpur, safetyLever, slideStop, magazineRelease;

    public static Pistol Build()
    {
        var p = new Pistol();
        p.game = new GameObject("Game").AddComponent<Game>();
        var cam = Part<Camera>("Main Camera", null, new Vector3(0, 1, -1));
        cam.gameObject.tag = "MainCamera";
        cam.orthographic = true;
        // A 0.3 half height shows 0.6 m on the 600-pixel screen, 1000 pixels a metre; with the
        // camera level with the root, a weapon-local point (x, y) lands at screen (400 + 1000x,
        // 300 + 1000y).
        cam.orthographicSize = 0.3f;

        p.root = new GameObject("Pistol").transform;
        p.root.position = new Vector3(0, 1, 0);
        p.weapon = Part<GS_Weapon>("Weapon", p.root, Vector3.zero);
        p.weapon.weaponId = GS_Weapon.WeaponId.M9;
        var go = p.weapon.gameObject;
        go.AddComponent<GS_Recoil>();
        p.bolt = go.AddComponent<GS_BoltSystem>();
        p.triggerGroup = go.AddComponent<GS_TriggerGroup>();
        p.chamber = go.AddComponent<GS_Chamber>();
        go.AddComponent<GS_WeaponEffects>();
        go.AddComponent<GS_SmokeSystem>();
        p.userInput = go.AddComponent<GS_UserInput>();
        p.safety = go.AddComponent<GS_Safety>();
        p.orientation = go.AddComponent<GS_Orientation>();
        Transform w = p.weapon.transform;

        var back = p.back = Part<Transform>("Back", w, Vector3.zero);
        // Turned -90 about y, Back's forward axis points along world -x, the screen's left, and it
        // is the slide's drag direction, so pulling the pointer left draws the slide back.
        back.localEulerAngles = new Vector3(0, -90, 0);
        p.slide = Control("Slide", w, GS_Interactable.InteractionType.Drag, new Vector3(0, 0.03f, 0), new Vector3(0.2f, 0.03f, 1), back);
        p.slide.animTarget = Part<Transform>("Slide Model", w, new Vector3(0, 0.03f, 0));
        p.slide.animatePosition = true;
        // The slide model travels up to 4 cm along -x; a 20-pixel pull is 0.02 m, half of it,
        // giving value 0.5 and model x -0.02, as InteractionTests checks.
        p.slide.endPos = new Vector3(-0.04f, 0, 0);
        p.bolt.animBolt = p.slide;

        // Box centre (-0.01, -0.03) lands at screen (390, 270), the point the tests press and
        // hold.
        p.trigger = Control("Trigger", w, GS_Interactable.InteractionType.Hold, new Vector3(-0.01f, -0.03f, 0), Vector3.one * 0.02f, null);
        p.userInput.interTrigger = p.trigger;
        p.triggerGroup.animTrigger = Visual("Trigger Model", w, new Vector3(0, 0, -30));
        p.triggerGroup.animHammer = p.hammer = Visual("Hammer Model", w, new Vector3(0, 0, 60));
        p.triggerGroup.triggerType = GS_TriggerGroup.TriggerType.DoubleAction;
        // Centre (-0.115, 0.04) puts the spur at screen (285, 340), the point the tests click to
        // cock and decock.
        p.bolt.animHammer = p.hammerSpur = Control("Hammer Spur", w, GS_Interactable.InteractionType.Toggle, new Vector3(-0.115f, 0.04f, 0), Vector3.one * 0.02f, null);

        p.safety.interSafety = p.safetyLever = Control("Safety", w, GS_Interactable.InteractionType.Toggle, new Vector3(-0.07f, 0, 0), Vector3.one * 0.015f, null);
        p.safety.visualSafety = Visual("Safety Model", w, new Vector3(0, 0, 45));
        p.safety.decocker = true;
        p.safety.animBolt = p.slide;
        // The slide stop's box sits at local zero, screen (400, 300), and the bolt system takes it
        // as its lock animation.
        p.bolt.animBoltLock = p.slideStop = Control("Slide Stop", w, GS_Interactable.InteractionType.Toggle, Vector3.zero, Vector3.one * 0.015f, null);

        p.magazineManager = Part<GS_MagazineManager>("Magazine Well", w, new Vector3(-0.06f, -0.05f, 0));
        p.magazineManager.animRelease = p.magazineRelease = Control("Magazine Release", w, GS_Interactable.InteractionType.Toggle, new Vector3(-0.04f, -0.02f, 0), Vector3.one * 0.012f, null);

        p.chamber.chamberPos = Part<Transform>("Chamber", w, new Vector3(0.02f, 0.02f, 0));
        p.chamber.chamberEndPos = Part<Transform>("Chamber End", w, new Vector3(0.03f, 0.02f, 0));
        p.chamber.chamberPosJam = Part<Transform>("Chamber Jam", w, new Vector3(0.02f, 0.035f, 0));
        p.chamber.chamberAnim = Part<GS_Animation>("Chamber Anim", w, Vector3.zero);
        p.chamber.chamberBoltPos = 0.5f;
        p.chamber.chamberBoltEndPos = 0.1f;
        p.chamber.chamberBoltJamPos = 0.5f;
        Part<GS_Ejector>("Ejector", w, new Vector3(0.02f, 0.04f, 0)).boltEjectPos = 0.9f;

        p.muzzle = Part<GS_Muzzle>("Muzzle", w, new Vector3(0.1f, 0.03f, 0));
        p.muzzle.transform.localEulerAngles = new Vector3(0, 0, 90);
        p.muzzle.smokeExplosion = Part<Transform>("Smoke Explosion", p.muzzle.transform, Vector3.zero).gameObject;
        p.muzzle.flash = Part<ParticleSystem>("Flash", p.muzzle.transform, Vector3.zero);

        // GS_Orientation is given the weapon's mirror scale and Back's opposite turn; Game.Start
        // hands every GS_Orientation the flip option.
        p.orientation.orientedObjects = new[] {
            new GS_Orientation.OrientedObject { tf = p.weapon.transform, scale = new Vector3(-1, 1, 1) },
            new GS_Orientation.OrientedObject { tf = back, angle = new Vector3(0, 90, 0) },
        };
        // At (0.25, 0.95) the magazine starts beside the gun at screen (650, 250); the well sits
        // at screen (340, 250).
        p.magazine = Magazine(p.magazineManager, new Vector3(0.25f, 0.95f, 0), 7);
        return p;
    }

    public static GS_Magazine Magazine(GS_MagazineManager manager, Vector3 position, int capacity)
    {
        // The magazine is made at a world position with no parent, so it moves on its own, and it
        // is tied to the well it is meant for.
        var mag = Part<GS_Magazine>("Magazine", null, position);
        var detection = mag.gameObject.AddComponent<BoxCollider>();
        detection.center = new Vector3(0, 0, 0.1f);
        // The detection box spans z 0.05 to 0.15 while the grip's box spans z -0.5 to 0.5, so a
        // pointer ray from the camera at z -1 meets the grip first.
        detection.size = new Vector3(0.03f, 0.1f, 0.1f);
        mag.detectionCollider = detection;
        var toWell = Part<Transform>("Magazine Direction", mag.transform, Vector3.zero);
        // Turned like Back, the grip is dragged toward the screen's left, the side where the well
        // lies, up to its 5 cm endPos.
        toWell.localEulerAngles = new Vector3(0, -90, 0);
        mag.animInsert = Control("Magazine Grip", mag.transform, GS_Interactable.InteractionType.Drag, Vector3.zero, new Vector3(0.03f, 0.1f, 1), toWell);
        mag.animInsert.endPos = new Vector3(0.05f, 0, 0);
        // Count starts equal to capacity, so a new magazine is full.
        mag.capacity = mag.count = capacity;
        mag.magazineManager = manager;
        mag.magazineOrientation = Part<Transform>("Magazine Orientation", mag.transform, Vector3.zero);
        // Turned -90 about x, this child's forward axis points world up.
        mag.magazineOrientation.localEulerAngles = new Vector3(-90, 0, 0);
        mag.cartridge = Part<GS_Cartridge>("Round", mag.transform, Vector3.zero);
        mag.cartridge.unfiredGo = Part<Transform>("Unfired", mag.cartridge.transform, Vector3.zero).gameObject;
        mag.cartridge.firedGo = Part<Transform>("Fired", mag.cartridge.transform, Vector3.zero).gameObject;
        mag.cartridge.bullet = Part<GS_Bullet>("Bullet", mag.cartridge.transform, Vector3.zero);
        mag.cartridge.bullet.visualBullet = Part<Transform>("Bullet Model", mag.cartridge.bullet.transform, Vector3.zero).gameObject;
        return mag;
    }

    public static T Part<T>(string name, Transform parent, Vector3 localPosition) where T : Component
    {
        var go = new GameObject(name);
        // With worldPositionStays false, local values are kept, so localPosition below is measured
        // from the parent; a null parent leaves the object at the scene root.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        // Every GameObject already has a Transform, which GetComponent returns; any other T is
        // added here.
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    // A part the player moves: a box collider where it shows, an interactable at local zero, its animation.
    public static GS_Animation Control(string name, Transform parent, GS_Interactable.InteractionType type, Vector3 center, Vector3 size, Transform dir)
    {
        // The object itself stays at the parent's origin, and center and size alone place the box,
        // so the clickable spot moves without moving the animation's object.
        var box = Part<BoxCollider>(name, parent, Vector3.zero);
        box.center = center;
        box.size = size;
        var interactable = box.gameObject.AddComponent<GS_Interactable>();
        interactable.interactionType = type;
        interactable.interactionDir = dir;
        // Interactable and animation share the box's object, which is how GetInteractable on the
        // returned animation reaches it in MechanismTests.
        return box.gameObject.AddComponent<GS_Animation>();
    }

    // A part that only shows a value, turning by endRot.
    public static GS_Animation Visual(string name, Transform parent, Vector3 endRot)
    {
        var anim = Part<GS_Animation>(name, parent, Vector3.zero);
        // The rotation is applied to a child pivot, so the named object stays put and only the
        // pivot turns.
        anim.animTarget = Part<Transform>(name + " Pivot", anim.transform, Vector3.zero);
        anim.animateRotation = true;
        anim.endRot = endRot;
        return anim;
    }
}
