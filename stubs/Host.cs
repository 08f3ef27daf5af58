// Stand-in for the Unity player loop, Time and Input. Host is not Unity API: it does the engine's part
// for the example and the tests (run frames, set the pointer, start an empty scene).
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        internal static bool running;
        static bool held, wasHeld;

        public static bool quit { get; internal set; }

        // Starts an empty scene: every object is destroyed, time and pointer start again.
        public static void NewScene()
        {
            Scene.Clear();
            running = quit = held = wasHeld = false;
            Time.time = 0;
            Time.timeScale = 1;
            Time.frameCount = 0;
            Input.mousePosition = Vector3.zero;
            Input.acceleration = Vector3.zero;
            AudioController.played.Clear();
            WWW.sent.Clear();
        }

        public static void Pointer(float x, float y, bool buttonHeld)
        {
            Input.mousePosition = new Vector3(x, y, 0);
            held = buttonHeld;
        }

        public static void Frame(float seconds = 1f / 60)
        {
            running = true;
            Time.frameCount++;
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.down = held && !wasHeld;
            Input.up = !held && wasHeld;
            Input.held = held;
            Scene.AwakePending();
            foreach (var c in Scene.components.ToArray())
            {
                if (c.started || !c.awoken || !Scene.Live(c)) continue;
                c.started = true;
                if (Scene.Call(c, "Start") is System.Collections.IEnumerator routine) ((MonoBehaviour)c).StartCoroutine(routine);
            }
            Each("Update");
            for (bool stepped = true; stepped; )
            {
                stepped = false;
                foreach (var co in Scene.coroutines.ToArray())
                {
                    if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) co.done = true;
                    else if (!co.done && co.Ready) { co.Step(); stepped = true; }
                }
            }
            Scene.coroutines.RemoveAll(co => co.done);
            Each("LateUpdate");
            Scene.DestroyPending();
            wasHeld = held;
        }

        // Runs frames at 60 a second for the given time.
        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 0.0001f; t += 1f / 60) Frame();
        }

        // Reads the PlayerPrefs file anew, as a restarted game does.
        public static void ReloadPrefs() { PlayerPrefs.Load(); }

        static void Each(string method)
        {
            foreach (var c in Scene.components.ToArray())
                if (c.started && Scene.Live(c)) Scene.Call(c, method);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public static class Input
    {
        internal static bool down, up, held;
        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// The setter is public here, while Unity's Input.acceleration is read-only and filled from
        /// the device's accelerometer.
        /// </summary>
        public static Vector3 acceleration { get; set; }
        /// <summary>
        /// Only button 0 is read in this stub, so any other button index always gives false, unlike
        /// Unity, which also reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
    }
}
