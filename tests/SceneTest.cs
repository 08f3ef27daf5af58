/*
 * Provides base classes for scene-driven tests. Each test constructor clears the scene and
 * PlayerPrefs and seeds Random with a fixed value. Helpers drive input through Host by pressing,
 * moving and releasing a pointer and advancing frames or time. PistolTest builds a pistol per
 * test, maps its actions to fixed screen points and chains them in Ready. Tests run one at a time
 * because they share Host's scene, the played-sound list and Console output.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty scene and clean PlayerPrefs, and plays the player's part through the pointer.
public abstract class SceneTest
{
    protected SceneTest()
    {
        Host.NewScene();
        PlayerPrefs.DeleteAll();
        // A fixed seed makes random values repeat from run to run.
        Random.InitState(7);
    }

    protected static T Make<T>(string name = "Object", Transform parent = null) where T : Component
    {
        return Pistol.Part<T>(name, parent, Vector3.zero);
    }

    protected static GameObject Go(string name = "Object", bool active = true)
    {
        var go = new GameObject(name);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Counts every entry equal to sound, so repeated plays each count.
    /// </summary>
    protected static int Played(string sound) { return AudioController.played.Count(s => s == sound); }

    // What the scripts write to standard output while the action runs.
    protected static string Logged(System.Action action)
    {
        var output = new System.IO.StringWriter();
        var before = System.Console.Out;
        System.Console.SetOut(output);
        action();
        System.Console.SetOut(before);
        return output.ToString();
    }

    protected static void Click(float x, float y)
    {
        Host.Pointer(x, y, true);
        Host.Frame();
        Host.Pointer(x, y, false);
        Host.Run(0.1f);
    }

    /// <summary>
    /// With release false, the pointer stays held at (x1, y1), leaving the drag in progress for the
    /// test to inspect.
    /// </summary>
    protected static void Drag(float x0, float y0, float x1, float y1, bool release = true)
    {
        Host.Pointer(x0, y0, true);
        Host.Frame();
        Host.Pointer(x1, y1, true);
        Host.Frame();
        if (!release) return;
        Host.Pointer(x1, y1, false);
        Host.Run(0.3f);
    }
}

// The pistol of the example, worked at the places where its parts show on the screen.
public abstract class PistolTest : SceneTest
{
    protected Pistol p;

    protected PistolTest() { p = Pistol.Build(); }

    protected void Start(int rounds = 7)
    {
        // Capacity and count get the same value, so the magazine starts full; zero rounds gives an
        // empty magazine.
        p.magazine.capacity = p.magazine.count = rounds;
        Host.Frame();
    }

    protected static void InsertMagazine() { Drag(650, 250, 600, 250); }
    protected static void Rack() { Drag(400, 330, 330, 330); }
    protected static void ToggleSafety() { Click(330, 304); }
    protected static void ReleaseMagazine() { Click(360, 280); }

    /// <summary>
    /// The trigger stays pressed for hold seconds of simulated time, then is released and given 0.3
    /// seconds to settle.
    /// </summary>
    protected static void PullTrigger(float hold = 0.3f)
    {
        Host.Pointer(390, 270, true);
        Host.Run(hold);
        Host.Pointer(390, 270, false);
        Host.Run(0.3f);
    }

    /// <summary>
    /// Steps run in this order: fill the magazine, insert it, rack, toggle safety, then run 0.1
    /// seconds.
    /// </summary>
    protected void Ready(int rounds = 7)
    {
        Start(rounds);
        InsertMagazine();
        Rack();
        ToggleSafety();
        Host.Run(0.1f);
    }
}
