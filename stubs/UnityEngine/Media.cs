// Stand-in of the Unity engine: sound, animation, particles, rendering, text and video, recorded as state that can be read back.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed partial class AudioClip : Object
    {
        public float length { get; }
        /// <summary>A clip of the given length (stand-in: clips are assets that the host loads).</summary>
        public AudioClip(string name, float length = 1f) { this.name = name; this.length = length; }
    }

    public sealed partial class AudioSource : Behaviour
    {
        [NonSerialized] double startedAt;
        [NonSerialized] bool playing, paused;
        public AudioClip clip { get; set; }
        public float pitch { get; set; } = 1;
        public float volume { get; set; } = 1;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        /// <summary>Every clip started by Play or PlayOneShot, in order.</summary>
        [NonSerialized] public readonly List<AudioClip> Played = new List<AudioClip>();
        public bool isPlaying => playing && !paused && clip != null && isActiveAndEnabled
            && (loop || Host.Now < startedAt + clip.length / Math.Max(Math.Abs(pitch), 0.01f));
        public void Play()
        {
            paused = false;
            if (clip == null) return;
            playing = true;
            startedAt = Host.Now;
            Played.Add(clip);
        }
        public void Stop() { playing = false; paused = false; }
        public void Pause() => paused = true;
        public void PlayOneShot(AudioClip shot) { if (shot != null) Played.Add(shot); }
        internal override void Activated(bool on)
        {
            if (on && enabled && playOnAwake) Play();
            if (!on) Stop();
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
    }

    public partial class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public float speed { get; set; } = 1;
        /// <summary>The state last started by Play or CrossFade; every one is kept in Played.</summary>
        [field: NonSerialized] public string CurrentState { get; private set; }
        [NonSerialized] public readonly List<string> Played = new List<string>();
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { CurrentState = stateName; Played.Add(stateName); }
        /// <summary>
        /// The transition duration, layer and time are dropped, so the state switches at once with
        /// no blend, unlike Unity's cross-fade.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity) => Play(stateName);
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out object v) ? (float)v : 0f;
    }

    public sealed class AnimationClip : Object { }

    public sealed class AnimationState
    {
        public string name { get; internal set; }
        public float speed { get; set; } = 1;
        public float time { get; set; }
    }

    public sealed partial class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        [field: NonSerialized] public string CurrentClip { get; private set; }
        public bool isPlaying => CurrentClip != null;
        /// <summary>
        /// An unknown name creates and stores a new state here, where Unity returns null for a clip
        /// the component does not hold.
        /// </summary>
        public AnimationState this[string name] =>
            states.TryGetValue(name, out AnimationState s) ? s : states[name] = new AnimationState { name = name };
        /// <summary>
        /// Any name is accepted and true is always returned, while Unity returns false when no such
        /// clip can be played; isPlaying then stays true until Stop, not until the clip ends.
        /// </summary>
        public bool Play(string animation) { CurrentClip = animation; return true; }
        public void Stop() => CurrentClip = null;
    }

    public sealed partial class ParticleSystem : Component
    {
        bool emitting = true;
        [field: NonSerialized] public bool isPlaying { get; private set; }
        public bool playOnAwake { get; set; } = true;
        [field: NonSerialized] public int PlayCount { get; private set; }
        public EmissionModule emission => new EmissionModule(this);
        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            isPlaying = true;
            PlayCount++;
            if (withChildren)
                foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>().Where(p => p != this)) p.Play(false);
        }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren)
        {
            isPlaying = false;
            if (withChildren)
                foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>().Where(p => p != this)) p.Stop(false);
        }
        internal override void Activated(bool on)
        {
            if (on && playOnAwake) Play(false);
            if (!on) isPlaying = false;
        }

        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public bool enabled { get => system.emitting; set => system.emitting = value; }
        }
    }

    public sealed partial class Shader : Object
    {
        internal static readonly Dictionary<string, Shader> loaded = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        internal static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        Shader() { }
        /// <summary>Loads a shader under that name so that Find gives it (the host's part).</summary>
        public static Shader Load(string name) => loaded.TryGetValue(name, out Shader s) ? s : loaded[name] = new Shader { name = name };
        public static Shader Find(string name) => loaded.TryGetValue(name, out Shader s) ? s : null;
        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id)) { ids[name] = id = ids.Count + 1; names[id] = name; }
            return id;
        }
    }

    public partial class Texture : Object
    {
        public Texture() { }
        public Texture(string name) { this.name = name; }
    }

    public sealed class Mesh : Object { public Mesh() { } }

    public partial class Material : Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        readonly HashSet<string> keywords = new HashSet<string>();
        public Shader shader { get; set; }
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source) : this(source.shader)
        {
            name = source.name;
            foreach (var v in source.values) values[v.Key] = v.Value;
            keywords.UnionWith(source.keywords);
        }
        internal override Object CloneObject() => new Material(this);
        T Get<T>(string key) => values.TryGetValue(key, out object v) ? (T)v : default(T);
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public void SetColor(string name, Color value) => values[name] = value;
        public Color GetColor(string name) => values.TryGetValue(name, out object v) ? (Color)v : Color.white;
        public void SetFloat(string name, float value) => values[name] = value;
        /// <summary>
        /// Only ids made by Shader.PropertyToID are known, so any other id throws
        /// KeyNotFoundException here, where Unity accepts any property id.
        /// </summary>
        public void SetFloat(int nameID, float value) => values[Shader.names[nameID]] = value;
        public float GetFloat(string name) => Get<float>(name);
        public void SetTexture(string name, Texture value) => values[name] = value;
        public Texture GetTexture(string name) => Get<Texture>(name);
        public void SetTextureOffset(string name, Vector2 value) => values[name + "_ST"] = value;
        public Vector2 GetTextureOffset(string name) => Get<Vector2>(name + "_ST");
        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public void DisableKeyword(string keyword) => keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);
    }

    public partial class Renderer : Component
    {
        Material[] shared = new Material[0];
        bool instanced;
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get => shared.FirstOrDefault(); set => sharedMaterials = new[] { value }; }
        public Material[] sharedMaterials { get => (Material[])shared.Clone(); set { shared = (Material[])value.Clone(); instanced = false; } }
        /// <summary>The renderer's own copies of its materials, made on first use as the engine does.</summary>
        public Material[] materials
        {
            get
            {
                if (!instanced)
                {
                    shared = shared.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
                    instanced = true;
                }
                return (Material[])shared.Clone();
            }
            set { shared = (Material[])value.Clone(); instanced = true; }
        }
        public Material material
        {
            get => materials.FirstOrDefault();
            set { Material[] m = shared.Length == 0 ? new Material[1] : (Material[])shared.Clone(); m[0] = value; materials = m; }
        }
    }

    public partial class MeshRenderer : Renderer { }
    public partial class SkinnedMeshRenderer : Renderer { }
    public sealed partial class SpriteRenderer : Renderer { public bool flipY { get; set; } }

    public sealed partial class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public sealed partial class Camera : Behaviour
    {
        public int cullingMask { get; set; } = -1;
    }

    public sealed partial class TextMesh : Component
    {
        public string text { get; set; }
    }
}

namespace UnityEngine.UI
{
    public partial class Text : Behaviour
    {
        public virtual string text { get; set; }
    }
}

namespace UnityEngine.Video
{
    public sealed class VideoClip : Object
    {
        public VideoClip(string name) { this.name = name; }
    }

    public sealed partial class VideoPlayer : Behaviour
    {
        public VideoClip clip { get; set; }
        [field: NonSerialized] public bool isPlaying { get; private set; }
        public void Play() { if (clip != null) isPlaying = true; }
        public void Stop() => isPlaying = false;
    }
}

namespace UnityEngine.AI
{
    public sealed partial class NavMeshAgent : Behaviour
    {
        /// <summary>
        /// The offset is added straight to the position with no NavMesh constraint, and only
        /// activity is checked, not whether the agent is actually on a NavMesh.
        /// </summary>
        public void Move(Vector3 offset)
        {
            if (isActiveAndEnabled) transform.position += offset;
            else Debug.LogError("\"Move\" can only be called on an active agent that has been placed on a NavMesh.");
        }
        /// <summary>
        /// Always moves the agent and returns true, whereas Unity returns false when no NavMesh
        /// position is found near the target.
        /// </summary>
        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            return true;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public partial class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void Invoke()
        {
            foreach (UnityAction a in listeners.ToArray()) a();
        }
    }
}

namespace UnityEngine.PostProcessing
{
    public static class GraphicsUtils
    {
        public static void Destroy(Object obj)
        {
            if (obj != null) Object.Destroy(obj);
        }
    }
}
