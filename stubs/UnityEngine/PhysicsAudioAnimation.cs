// Engine stand-in: colliders and ray casts against their world boxes, audio sources that keep
// clip, volume, time and playing state (starts and stops are logged, nothing is heard), and
// legacy animation that plays clips by time. Written for this project (no Unity code).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        private bool m_enabled = true;
        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }

        public virtual Bounds bounds { get { return Renderer.TransformBounds(transform, new Bounds(Vector3.zero, Vector3.one)); } }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        public override Bounds bounds { get { return Renderer.TransformBounds(transform, new Bounds(center, size)); } }
    }

    public sealed class MeshCollider : Collider
    {
        public Mesh sharedMesh;

        public override Bounds bounds
        {
            get { return Renderer.TransformBounds(transform, sharedMesh != null ? sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one)); }
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers); }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            RaycastHit[] hits = Cast(ray, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
            return hits.Length > 0;
        }

        // Nearest hit first.
        private static RaycastHit[] Cast(Ray ray, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Engine.AllComponents<Collider>())
            {
                if (!c.enabled || !c.gameObject.activeInHierarchy || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float d;
                // Each collider is tested by its world bounding box, so mesh colliders and rotated
                // box colliders are hit over a wider area than in Unity, which tests their real
                // shape.
                if (!c.bounds.IntersectRay(ray, out d) || d > maxDistance) continue;
                hits.Add(new RaycastHit { collider = c, point = ray.GetPoint(d), distance = d });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }
    }

    public sealed class AudioClip : Object
    {
        internal float m_length;
        public float length { get { return m_length; } }

        internal AudioClip(string name, float length)
        {
            this.name = name;
            m_length = length;
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip(name, (float)lengthSamples / frequency);
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public float minDistance = 1f;
        public float maxDistance = 500f;
        public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;
        private bool m_playing;
        private float m_time;

        public bool isPlaying { get { return m_playing; } }
        public float time { get { return m_time; } set { m_time = value; } }

        private string Describe(AudioClip c)
        {
            return "'" + (c != null ? c.name : "none") + "' on " + gameObject.name + " volume " + volume.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
        }

        public void Play()
        {
            if (clip == null || !isActiveAndEnabled) return;
            m_playing = true;
            Engine.Effect("audio play " + Describe(clip) + (loop ? " (loop)" : string.Empty) + (m_time > 0f ? " from " + m_time.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) : string.Empty));
        }

        public void PlayOneShot(AudioClip oneShot) { PlayOneShot(oneShot, 1f); }

        public void PlayOneShot(AudioClip oneShot, float volumeScale)
        {
            if (oneShot == null || !isActiveAndEnabled) return;
            Engine.Effect("audio one-shot " + Describe(oneShot) + (volumeScale != 1f ? " x " + volumeScale.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) : string.Empty));
        }

        public void Stop()
        {
            if (m_playing) Engine.Effect("audio stop " + Describe(clip));
            m_playing = false;
            m_time = 0f;
        }

        public void Pause()
        {
            if (m_playing) Engine.Effect("audio pause " + Describe(clip));
            m_playing = false;
        }

        internal override void EngineWake()
        {
            if (playOnAwake && enabled) Play();
        }

        internal override void EngineTick()
        {
            if (!m_playing || !enabled) return;
            float dt = Time.unscaledDeltaTime;
            m_time += dt * pitch;
            float length = clip != null ? clip.length : 0f;
            if (m_time < length) return;
            if (loop) m_time = length > 0f ? m_time % length : 0f;
            else
            {
                m_playing = false;
                m_time = 0f;
            }
        }

        internal override void OnEngineEnabledChanged(bool value)
        {
            if (!value && m_playing) Stop();
        }

        internal override void EngineDeactivated()
        {
            if (m_playing) Stop();
        }
    }

    public sealed class AnimationClip : Object
    {
        public float length;
        public WrapMode wrapMode;

        public AnimationClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public sealed class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float time;
        public float speed = 1f;
        public int layer;
        public bool enabled;
        public WrapMode wrapMode;

        public float length { get { return clip != null ? clip.length : 0f; } }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }
    }

    public sealed class Animation : Behaviour
    {
        private readonly List<AnimationState> m_states = new List<AnimationState>();
        private AnimationClip m_clip;
        private WrapMode m_wrapMode;
        public bool playAutomatically = true;

        public AnimationClip clip
        {
            get { return m_clip; }
            set
            {
                m_clip = value;
                if (value != null && this[value.name] == null) AddClip(value, value.name);
            }
        }

        public WrapMode wrapMode
        {
            get { return m_wrapMode; }
            set
            {
                m_wrapMode = value;
                foreach (AnimationState s in m_states) s.wrapMode = value;
            }
        }

        public AnimationState this[string name]
        {
            get
            {
                foreach (AnimationState s in m_states) if (s.name == name) return s;
                return null;
            }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            AnimationState s = this[newName];
            if (s == null)
            {
                s = new AnimationState { name = newName };
                m_states.Add(s);
            }
            s.clip = clip;
            s.wrapMode = clip.wrapMode != WrapMode.Default ? clip.wrapMode : m_wrapMode;
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in m_states) if (s.enabled) return true;
                return false;
            }
        }

        public bool Play() { return Play(PlayMode.StopSameLayer); }
        public bool Play(PlayMode mode) { return m_clip != null && Play(m_clip.name, mode); }
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

        public bool Play(string animation, PlayMode mode)
        {
            AnimationState state = this[animation];
            if (state == null || !isActiveAndEnabled) return false;
            foreach (AnimationState s in m_states)
                if (s != state && (mode == PlayMode.StopAll || s.layer == state.layer)) { s.enabled = false; s.time = 0f; }
            if (state.speed >= 0f ? state.time >= state.length : state.time <= 0f)
                state.time = state.speed >= 0f ? 0f : state.length;
            state.enabled = true;
            Engine.Effect("animation play " + animation + " on " + gameObject.name);
            return true;
        }

        public void Stop()
        {
            foreach (AnimationState s in m_states) { s.enabled = false; s.time = 0f; }
        }

        public void Rewind() { foreach (AnimationState s in m_states) s.time = 0f; }

        // The clips animate nothing here; sampling has no effect.
        public void Sample() { }

        internal override void EngineWake()
        {
            if (playAutomatically && m_clip != null && enabled) Play();
        }

        internal override void EngineTick()
        {
            if (!enabled) return;
            foreach (AnimationState s in m_states)
            {
                if (!s.enabled) continue;
                s.time += Time.deltaTime * s.speed;
                float len = s.length;
                bool past = s.speed >= 0f ? s.time >= len : s.time <= 0f;
                if (!past) continue;
                // PingPong falls through to the last branch here and stops at the end. Unity plays
                // it back and forth instead.
                if (s.wrapMode == WrapMode.Loop && len > 0f) s.time = Mathf.Repeat(s.time, len);
                else if (s.wrapMode == WrapMode.ClampForever) s.time = Mathf.Clamp(s.time, 0f, len);
                else
                {
                    s.time = Mathf.Clamp(s.time, 0f, len);
                    s.enabled = false;
                }
            }
        }
    }
}
