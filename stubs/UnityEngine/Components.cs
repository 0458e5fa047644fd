// Stand-in for Unity's physics, audio, particle, texture, sprite and UI (UnityEngine.UI) parts:
// the members that the scripts call. Nothing is simulated beyond what each member says; contacts
// reach scripts only when the host sends OnTriggerEnter or OnCollisionEnter (Engine.Send).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force, VelocityChange }
    public enum RigidbodyConstraints { None, FreezeAll = 126 }
    public enum RigidbodyInterpolation { None, Interpolate }
    public enum CollisionDetectionMode { Discrete, Continuous }

    public class Rigidbody : Component
    {
        Vector3 spin;
        bool frozen;
        public Vector3 velocity;
        public float maxAngularVelocity = 7f;
        public RigidbodyConstraints constraints;
        public bool isKinematic;
        public RigidbodyInterpolation interpolation;
        public CollisionDetectionMode collisionDetectionMode;

        public Vector3 angularVelocity
        {
            get => spin;
            set => spin = frozen ? Vector3.zero : value.magnitude > maxAngularVelocity ? value * (maxAngularVelocity / value.magnitude) : value;
        }
        public bool freezeRotation { get => frozen; set { frozen = value; if (value) spin = Vector3.zero; } }
        public Vector3 position => transform.position;
        public Quaternion rotation => transform.rotation;

        /// <summary>
        /// Spin changes at once and mass and inertia are ignored, unlike Unity, which applies the
        /// torque at the next physics step scaled by the inertia tensor.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) =>
            angularVelocity = spin + (mode == ForceMode.VelocityChange ? torque : torque * Time.fixedDeltaTime);
        /// <summary>
        /// Only velocity changes, by force times the frame step; mass and position are ignored.
        /// Unity divides by mass and adds torque for a point off the centre of mass.
        /// </summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position) => velocity = velocity + force * Time.fixedDeltaTime;
    }

    public class Collider : Component { public bool isTrigger; }

    /// <summary>Built by the host for OnCollisionEnter.</summary>
    public class Collision
    {
        public GameObject gameObject { get; }
        public Collision(GameObject other) { gameObject = other; }
    }

    public struct RaycastHit { }

    public static class Physics
    {
        internal static readonly HashSet<(object, object)> ignored = new HashSet<(object, object)>();
        public static void IgnoreCollision(Collider a, Collider b, bool ignore = true) => Remember(a, b, ignore);
        public static void IgnoreLayerCollision(int a, int b, bool ignore = true) => Remember(a, b, ignore);
        public static bool IsIgnored(object a, object b) => ignored.Contains((a, b)) || ignored.Contains((b, a));
        static void Remember(object a, object b, bool ignore)
        {
            ignored.Remove((a, b)); ignored.Remove((b, a));
            if (ignore) ignored.Add((a, b));
        }
    }

    public static class LayerMask
    {
        static readonly List<string> layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
        public static int NameToLayer(string name)
        {
            // An unknown name is appended as a new layer and its index is returned, unlike Unity,
            // which returns -1 for a name with no layer.
            if (!layers.Contains(name)) layers.Add(name);
            return layers.IndexOf(name);
        }
    }

    public class ParticleSystem : Component
    {
        float rate = 10f;
        public EmissionModule emission => new EmissionModule(this);
        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public float rateOverTime { get => system.rate; set => system.rate = value; }
        }
    }

    public class AudioClip : Object { public AudioClip(string name) { this.name = name; } }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute, loop;
        public float volume = 1f, pitch = 1f;
        public bool isPlaying { get; private set; }
        /// <summary>The last clip that PlayOneShot played.</summary>
        public AudioClip lastPlayed { get; private set; }
        /// <summary>
        /// isPlaying stays true from here on because nothing in this stub stops it; in Unity it
        /// turns false when a clip that does not loop ends.
        /// </summary>
        public void Play() { isPlaying = true; Debug.Log("Audio " + name + " plays " + clip); }
        public void PlayOneShot(AudioClip clip) { lastPlayed = clip; Debug.Log("Audio " + name + " plays once " + clip); }
    }

    public static class AudioListener { public static float volume = 1f; }

    public class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        /// <summary>The pivot is given as a fraction of rect and kept in pixels, as in Unity.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), name = texture?.name };
    }
}

namespace UnityEngine.UI
{
    public class CanvasRenderer
    {
        public float alpha = 1f;
        public void SetAlpha(float a) => alpha = a;
    }

    public class Graphic : Behaviour
    {
        public Color color = new Color(1, 1, 1, 1);
        public CanvasRenderer canvasRenderer { get; } = new CanvasRenderer();
        /// <summary>Reaches the alpha at once.</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => canvasRenderer.SetAlpha(alpha);
    }

    public class Text : Graphic { public string text = ""; }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }
}
