// Stands in for the Unity engine's built-in components that only keep state here: camera, audio, animation, renderers, particles.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static readonly List<Camera> _all = new List<Camera>();
        public float fieldOfView = 60f;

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

        float HalfHeightAt(float depthZ) => Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * depthZ;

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

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, playOnAwake = true;
        public float volume = 1f, time;
        [NonSerialized] bool _playing;
        /// <summary>
        /// Play only sets a flag, resets time and logs the clip name. No sound is made and time
        /// never advances, whereas Unity plays the clip and moves time along with playback.
        /// </summary>
        public void Play() { _playing = clip != null; time = 0f; if (_playing) Debug.Log("[Audio] play " + clip.name); }
        public void Stop() { if (_playing) Debug.Log("[Audio] stop " + clip.name); _playing = false; time = 0f; }
        public void PlayOneShot(AudioClip clip) { Debug.Log("[Audio] one shot " + clip.name); }
    }

    public sealed class AnimationClip : Object
    {
    }

    public sealed class AnimationState
    {
        public string name;
        public float time;
        public bool enabled;
    }

    // Clip states are made on first use; playing marks the state, time does not advance.
    public class Animation : Behaviour
    {
        public AnimationClip clip;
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
        public bool Play() => Play(clip != null ? clip.name : "default");
        /// <summary>
        /// This always returns true and creates a state for any name. Unity's Animation.Play
        /// returns false when no clip of that name can be played.
        /// </summary>
        public bool Play(string animation)
        {
            foreach (var s in _states.Values) s.enabled = false;
            var st = this[animation];
            st.enabled = true;
            _playing = animation;
            return true;
        }
        public void Stop() { foreach (var s in _states.Values) { s.enabled = false; s.time = 0f; } _playing = null; }
        /// <summary>
        /// The body is empty here, while Unity's Sample applies the current animation states to the
        /// object.
        /// </summary>
        public void Sample() { }
    }

    public class Renderer : Component
    {
        [SerializeField] Material[] m_Materials = new Material[0];

        public Material[] sharedMaterials { get => (Material[])m_Materials.Clone(); set => m_Materials = (Material[])(value ?? new Material[0]).Clone(); }
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] m_Positions = new Vector3[0];
        public int positionCount
        {
            get => m_Positions.Length;
            set => Array.Resize(ref m_Positions, Math.Max(0, value));
        }
        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
    }

    public class Material : Object
    {
        public Material() { name = "Standard"; }
        public Material(Material source) { name = source.name; }
    }

    public class ParticleSystem : Component
    {
        [NonSerialized] bool _playing;
        public void Play() => Play(true);
        public void Play(bool withChildren) => Each(withChildren, p => p._playing = true);
        void Each(bool withChildren, Action<ParticleSystem> act)
        {
            if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) act(p);
            else act(this);
        }
    }
}
