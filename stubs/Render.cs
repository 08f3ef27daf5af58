// Stand-in for Unity's visual parts (ParticleSystem, Renderer, Material, textures, UI Text, Button, RawImage):
// they keep the state the scripts set; nothing is drawn.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        bool emitting = true;
        float rate = 10;

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        /// <summary>
        /// Does nothing in this stub, unlike Unity, which removes all live particles from the
        /// system.
        /// </summary>
        public void Clear() { }

        public EmissionModule emission { get { return new EmissionModule(this); } }

        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public bool enabled { get { return system.emitting; } set { system.emitting = value; } }
            public MinMaxCurve rateOverTime { get { return system.rate; } set { system.rate = value.constant; } }
        }

        public struct MinMaxCurve
        {
            public float constant;
            public static implicit operator MinMaxCurve(float f) { return new MinMaxCurve { constant = f }; }
        }
    }

    public class Renderer : Component
    {
        /// <summary>
        /// Returns the stored material itself, unlike Unity, whose getter gives a copy owned by
        /// this renderer.
        /// </summary>
        public Material material { get; set; }
    }

    public class Material : Object { }

    public class Texture : Object { }

}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }

    public class RawImage : Behaviour
    {
        public Texture texture;
        public Color color = Color.white;
    }
}
