// Stand-in for the Unity engine (UnityEngine): the built-in components that the game's scripts use.
// Nothing is drawn or heard; each keeps the state that the scripts set and read.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        Material material_;
        public Material sharedMaterial;
        /// <summary>As in Unity, reading material gives this renderer its own copy.</summary>
        public Material material
        {
            get { if (material_ == null) material_ = sharedMaterial != null ? new Material(sharedMaterial) : new Material(); return material_; }
            set { material_ = value; }
        }
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
        public override Bounds bounds
        {
            get
            {
                Vector3 size = sprite == null ? Vector3.zero : sprite.bounds.size;
                Vector3 scale = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(size.x * scale.x, size.y * scale.y, 0));
            }
        }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
    }

    /// <summary>Moves its object by its velocity every FixedUpdate unless kinematic (no gravity, no collisions).</summary>
    public class Rigidbody2D : MonoBehaviour
    {
        public Vector2 velocity;
        public bool isKinematic;
        public float gravityScale;
        void FixedUpdate()
        {
            if (!isKinematic) transform.position += (Vector3)(velocity * Time.fixedDeltaTime);
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public bool orthographic = true;
        static Camera main_;
        /// <summary>The first enabled camera tagged MainCamera (kept while it stays so: a search of the scene is slow).</summary>
        public static Camera main
        {
            get
            {
                if (main_ != null && main_.enabled && main_.gameObject.activeInHierarchy && main_.gameObject.tag == "MainCamera" && main_.gameObject.inScene) return main_;
                foreach (var root in Engine.Roots)
                    foreach (var cam in root.GetComponentsInChildren<Camera>())
                        if (cam.enabled && cam.gameObject.tag == "MainCamera" && cam.gameObject.inScene) return main_ = cam;
                return null;
            }
        }
        /// <summary>The stand-in's screen space is its world space.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position) => position;
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    /// <summary>Plays nothing: it keeps whether it plays and what it was asked to play.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool mute;
        bool playing, paused;
        float startTime;
        /// <summary>Not Unity's: the clips that PlayOneShot played, the sound that came out.</summary>
        public readonly List<AudioClip> oneShots = new List<AudioClip>();

        public bool isPlaying => playing && !paused && (loop || clip == null || Time.time - startTime < clip.length);
        public void Play() { playing = true; paused = false; startTime = Time.time; }
        public void Stop() { playing = false; }
        public void Pause() { paused = true; }
        public void UnPause() { paused = false; }
        public void PlayOneShot(AudioClip clip) { oneShots.Add(clip); }
    }

    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position;
            public float rotation;
            public Color32 startColor;
            public float startSize;
            public float GetCurrentSize(ParticleSystem system) => startSize;
            public Color32 GetCurrentColor(ParticleSystem system) => startColor;
        }

        readonly List<Particle> particles = new List<Particle>();
        bool playing;
        /// <summary>How long a play lasts, in seconds.</summary>
        public float duration = 1;
        float startTime;

        public bool isPlaying => playing && Time.time - startTime < duration;
        public bool isStopped => !isPlaying;
        public int particleCount => isPlaying ? particles.Count : 0;
        public void Play() { playing = true; startTime = Time.time; }
        public void Stop() { playing = false; }
        public void Clear() { particles.Clear(); }
        public void Emit(int count) { for (int i = 0; i < count; i++) particles.Add(new Particle { position = transform.position, startColor = Color.white, startSize = 1 }); }
        public int GetParticles(Particle[] array)
        {
            int n = System.Math.Min(array.Length, particleCount);
            for (int i = 0; i < n; i++) array[i] = particles[i];
            return n;
        }
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        public static implicit operator Color32(Color c) => new Color32((byte)(Mathf.Clamp01(c.r) * 255), (byte)(Mathf.Clamp01(c.g) * 255), (byte)(Mathf.Clamp01(c.b) * 255), (byte)(Mathf.Clamp01(c.a) * 255));
    }

    /// <summary>Keeps the triggers set on it, in order.</summary>
    public class Animator : Behaviour
    {
        public readonly List<string> triggers = new List<string>();
        public float speed = 1;
        public void SetTrigger(string name) { triggers.Add(name); }
        public void ResetTrigger(string name) { triggers.Remove(name); }
        public void Play(string stateName) { triggers.Add(stateName); }
    }

    public class TextMesh : Component
    {
        public string text;
        public Color color = Color.white;
        public int fontSize;
    }

    public class Canvas : Behaviour
    {
        public bool overrideSorting;
        public int sortingOrder;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
        public Vector2 uv0;
        public static UIVertex simpleVert => new UIVertex { color = Color.white };
    }

    public class RectOffset
    {
        public int left, right, top, bottom;
    }
}
