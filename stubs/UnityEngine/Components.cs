// Stand-in for the Unity engine's built-in components (not the real UnityEngine): Camera, Light,
// Renderer, Material, ParticleSystem, Animator and the animation types. They hold the values the
// scripts set and read back; nothing is drawn, lit, emitted or animated.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>The first enabled camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get { return FindCameras().FirstOrDefault(c => c.enabled && c.tag == "MainCamera"); }
        }

        static IEnumerable<Camera> FindCameras() { return Host.Live().SelectMany(go => go.components).OfType<Camera>(); }

        /// <summary>The cursor is locked at the centre, so the ray runs along the camera's forward.</summary>
        public Ray ScreenPointToRay(Vector3 position) { return new Ray(transform.position, transform.forward); }
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
        public float range = 10;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        /// <summary>The box of the mesh around the object's pivot; colliders fit to it.</summary>
        public Bounds localBounds = new Bounds(Vector3.zero, Vector3.one);
        Material[] shared = new Material[0];
        bool instanced;

        public Material[] sharedMaterials { get { return (Material[])shared.Clone(); } set { shared = (Material[])value.Clone(); instanced = false; } }

        /// <summary>As in Unity, the first read makes this renderer its own copies of its materials,
        /// and later reads give those same copies in a new array.</summary>
        public Material[] materials
        {
            get
            {
                if (!instanced) { shared = shared.Select(m => m == null ? null : new Material(m)).ToArray(); instanced = true; }
                return (Material[])shared.Clone();
            }
            set { shared = (Material[])value.Clone(); instanced = true; }
        }

        public Material material { get { return materials.FirstOrDefault(); } }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Vector2 mainTextureOffset;

        public Material(string name) { this.name = name; }
        public Material(Material source)
        {
            name = source.name + " (Instance)";
            colors = new Dictionary<string, Color>(source.colors);
            mainTextureOffset = source.mainTextureOffset;
        }

        public void SetColor(string name, Color color) { colors[name] = color; }
        public Color GetColor(string name) { return colors.TryGetValue(name, out Color c) ? c : new Color(0, 0, 0, 0); }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public int maxParticles = 1000;
        public float emissionRate = 10;
        public float startSpeed = 5;

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        public void SetBool(string name, bool value) { parameters[name] = value ? 1 : 0; }
        /// <summary>No transition consumes a trigger here, so it stays set.</summary>
        public void SetTrigger(string name) { parameters[name] = 1; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public bool GetBool(string name) { return GetFloat(name) != 0; }
        public float GetFloat(string name) { return parameters.TryGetValue(name, out float v) ? v : 0; }
    }

    public class AnimationClip : Object { }

    public class AnimationState { }
}
