// Stands in for the Unity engine's built-in components that only keep state here: camera, audio, animation, renderers, particles, light.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        static readonly List<Camera> _all = new List<Camera>();
        public bool orthographic;
        public float orthographicSize = 5f, fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f, depth;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public int cullingMask = -1;

        public Camera() { _all.Add(this); }

        // The enabled camera tagged MainCamera on an active scene object.
        public static Camera main
        {
            get
            {
                _all.RemoveAll(c => c._destroyed);
                return _all.Find(c => c.enabled && !(c.gameObject is null) && c.gameObject.live && c.CompareTag("MainCamera"));
            }
        }
        public float aspect => (float)pixelWidth / pixelHeight;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        float HalfHeightAt(float depthZ) => orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * depthZ;

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var t = transform;
            var local = Quaternion.Inverse(t.rotation) * (position - t.position);
            float h = HalfHeightAt(local.z);
            if (h == 0f) return new Vector3(pixelWidth / 2f, pixelHeight / 2f, local.z);
            return new Vector3((local.x / (h * aspect) * 0.5f + 0.5f) * pixelWidth, (local.y / h * 0.5f + 0.5f) * pixelHeight, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var t = transform;
            float h = HalfHeightAt(position.z);
            var local = new Vector3((position.x / pixelWidth - 0.5f) * 2f * h * aspect, (position.y / pixelHeight - 0.5f) * 2f * h, position.z);
            return t.position + t.rotation * local;
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute, playOnAwake = true;
        public float volume = 1f, pitch = 1f, time;
        [NonSerialized] bool _playing;
        public bool isPlaying => _playing;
        public void Play() { _playing = clip != null; time = 0f; if (_playing) Debug.Log("[Audio] play " + clip.name); }
        public void Stop() { if (_playing) Debug.Log("[Audio] stop " + clip.name); _playing = false; time = 0f; }
        public void Pause() => _playing = false;
        public void UnPause() => _playing = clip != null;
        public void PlayOneShot(AudioClip clip) { Debug.Log("[Audio] one shot " + clip.name); }
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        public bool applyRootMotion;
        [NonSerialized] readonly Dictionary<string, object> _params = new Dictionary<string, object>();
        [NonSerialized] string _state = "";
        public string currentState => _state;
        public void Play(string stateName) => _state = stateName;
        public void Play(string stateName, int layer) => _state = stateName;
        public void Play(string stateName, int layer, float normalizedTime) => _state = stateName;
        public void SetTrigger(string name) => _params[name] = true;
        public void ResetTrigger(string name) => _params.Remove(name);
        public void SetBool(string name, bool value) => _params[name] = value;
        public bool GetBool(string name) => _params.TryGetValue(name, out var v) && v is bool b && b;
        public void SetFloat(string name, float value) => _params[name] = value;
        public float GetFloat(string name) => _params.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void SetInteger(string name, int value) => _params[name] = value;
        public int GetInteger(string name) => _params.TryGetValue(name, out var v) && v is int i ? i : 0;
    }

    public sealed class AnimationClip : Object
    {
        public float length = 1f;
        public bool legacy = true;
    }

    public sealed class AnimationState
    {
        public string name;
        public float time, speed = 1f, weight, length = 1f;
        public bool enabled;
        public float normalizedTime { get => length > 0f ? time / length : 0f; set => time = value * length; }
    }

    // Clip states are made on first use; playing marks the state, time does not advance.
    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public bool playAutomatically = true;
        [NonSerialized] readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();
        [NonSerialized] string _playing;

        public AnimationState this[string name]
        {
            get
            {
                if (!_states.TryGetValue(name, out var s)) _states[name] = s = new AnimationState { name = name };
                return s;
            }
        }
        public bool isPlaying => _playing != null;
        public bool IsPlaying(string name) => _playing == name;
        public bool Play() => Play(clip != null ? clip.name : "default");
        public bool Play(string animation)
        {
            foreach (var s in _states.Values) s.enabled = false;
            var st = this[animation];
            st.enabled = true;
            st.weight = 1f;
            _playing = animation;
            return true;
        }
        public void Stop() { foreach (var s in _states.Values) { s.enabled = false; s.time = 0f; } _playing = null; }
        public void Stop(string name) { var s = this[name]; s.enabled = false; s.time = 0f; if (_playing == name) _playing = null; }
        public void Sample() { }
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material[] m_Materials = new Material[0];
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isVisible => m_Enabled && gameObject.activeInHierarchy;

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
        }
        public Material[] sharedMaterials { get => (Material[])m_Materials.Clone(); set => m_Materials = (Material[])(value ?? new Material[0]).Clone(); }

        // Reading material gives this renderer its own copy, as in Unity.
        public Material material
        {
            get
            {
                var m = sharedMaterial;
                if (m is null || m._owner == this) return m;
                var copy = new Material(m) { name = m.name + " (Instance)", _owner = this };
                sharedMaterial = copy;
                return copy;
            }
            set => sharedMaterial = value;
        }
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_Materials.Length; i++)
                    if (!(m_Materials[i] is null) && m_Materials[i]._owner != this)
                        m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)", _owner = this };
                return (Material[])m_Materials.Clone();
            }
            set => sharedMaterials = value;
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] m_Positions = new Vector3[0];
        public float startWidth = 1f, endWidth = 1f, widthMultiplier = 1f;
        public Color startColor = Color.white, endColor = Color.white;
        public bool useWorldSpace = true, loop;
        public int positionCount
        {
            get => m_Positions.Length;
            set => Array.Resize(ref m_Positions, Math.Max(0, value));
        }
        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
        public Vector3 GetPosition(int index) => m_Positions[index];
        public void SetPositions(Vector3[] positions) { for (int i = 0; i < positions.Length && i < m_Positions.Length; i++) m_Positions[i] = positions[i]; }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> _shaders = new Dictionary<string, Shader>();
        public static Shader Find(string name)
        {
            lock (_shaders)
            {
                if (!_shaders.TryGetValue(name, out var s)) _shaders[name] = s = new Shader { name = name };
                return s;
            }
        }
        public static int PropertyToID(string name) => name.GetHashCode();
    }

    public class Material : Object
    {
        [NonSerialized] internal Renderer _owner;
        [NonSerialized] readonly Dictionary<string, object> _props = new Dictionary<string, object>();
        public Shader shader;
        public int renderQueue = 2000;

        public Material() : this(Shader.Find("Standard")) { }
        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
        public Material(Material source)
        {
            shader = source.shader;
            renderQueue = source.renderQueue;
            name = source.name;
            foreach (var kv in source._props) _props[kv.Key] = kv.Value;
        }

        T Get<T>(string name, T fallback) => _props.TryGetValue(name, out var v) && v is T t ? t : fallback;
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public bool HasProperty(string name) => _props.ContainsKey(name) || name == "_Color" || name == "_MainTex";
        public Color GetColor(string name) => Get(name, Color.white);
        public void SetColor(string name, Color value) => _props[name] = value;
        public float GetFloat(string name) => Get(name, 0f);
        public void SetFloat(string name, float value) => _props[name] = value;
        public int GetInt(string name) => Get(name, 0);
        public void SetInt(string name, int value) => _props[name] = value;
        public Texture GetTexture(string name) => Get<Texture>(name, null);
        public void SetTexture(string name, Texture value) => _props[name] = value;
    }

    public class ParticleSystem : Component
    {
        public struct MainModule
        {
            readonly ParticleSystem _ps;
            internal MainModule(ParticleSystem ps) { _ps = ps; }
            public float duration { get => _ps.m_Duration; set => _ps.m_Duration = value; }
            public bool loop { get => _ps.m_Loop; set => _ps.m_Loop = value; }
            public bool playOnAwake { get => _ps.m_PlayOnAwake; set => _ps.m_PlayOnAwake = value; }
            public float simulationSpeed { get => _ps.m_SimulationSpeed; set => _ps.m_SimulationSpeed = value; }
        }

        [SerializeField] float m_Duration = 5f, m_SimulationSpeed = 1f;
        [SerializeField] bool m_Loop = true, m_PlayOnAwake = true;
        [NonSerialized] bool _playing, _paused;
        public MainModule main => new MainModule(this);
        public bool isPlaying => _playing;
        public bool isPaused => _paused;
        public bool isStopped => !_playing && !_paused;
        public float time { get; set; }
        public int particleCount => 0;
        public void Play() => Play(true);
        public void Play(bool withChildren) => Each(withChildren, p => { p._playing = true; p._paused = false; });
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) => Each(withChildren, p => { p._playing = false; p._paused = false; p.time = 0f; });
        public void Pause() => Each(true, p => { p._playing = false; p._paused = true; });
        public void Clear() => Clear(true);
        public void Clear(bool withChildren) { }
        public void Simulate(float t) => time += t;
        void Each(bool withChildren, Action<ParticleSystem> act)
        {
            if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) act(p);
            else act(this);
        }
    }

    public enum LightType { Spot, Directional, Point }

    public class Light : Behaviour
    {
        public LightType type = LightType.Directional;
        public Color color = Color.white;
        public float intensity = 1f, range = 10f;
    }
}
