// Stand-in for Unity's built-in components (physics, rendering, audio, camera, animation): they hold their values;
// a Rigidbody moves by velocity and gravity, Animator/Animation count their state's length down.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Impulse = 1 }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        internal static void ResetState() => gravity = new Vector3(0f, -9.81f, 0f);
    }

    /// <summary>No collision detection: a non-kinematic body moves by its velocity and Physics.gravity each fixed step.</summary>
    public class Rigidbody : Component
    {
        internal Vector3 m_velocity;
        internal bool m_isKinematic;

        public Vector3 velocity { get => m_velocity; set => m_velocity = value; }
        public bool isKinematic { get => m_isKinematic; set => m_isKinematic = value; }

        /// <summary>An impulse (the only mode the game uses) on a mass of 1: the velocity changes by force.</summary>
        public void AddForce(Vector3 force, ForceMode mode) => m_velocity += force;

        internal void Step(float dt)
        {
            if (m_isKinematic) return;
            m_velocity += Physics.gravity * dt;
            transform.position += m_velocity * dt;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider { }

    public struct ContactPoint
    {
        public Vector3 point { get; set; }
        public Collider otherCollider { get; set; }
    }

    /// <summary>A collision as seen by the receiver: gameObject, collider and rigidbody are the other side's.</summary>
    public class Collision
    {
        /// <summary>Not Unity's: for the host or a test that delivers a collision with Engine.SendMessage.</summary>
        public Collision(Collider other, params Vector3[] points)
        {
            collider = other;
            contacts = Array.ConvertAll(points ?? new Vector3[0], p => new ContactPoint { point = p, otherCollider = other });
        }

        public Collider collider { get; }
        public GameObject gameObject => collider != null ? collider.gameObject : null;
        public Rigidbody rigidbody => collider != null ? collider.GetComponent<Rigidbody>() : null;
        public ContactPoint[] contacts { get; }
    }

    public class Renderer : Component
    {
        internal Material m_material;
        [NonSerialized] internal bool m_instanced;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }

        /// <summary>The renderer's own copy of its material, made at the first read, as in Unity.</summary>
        public Material material
        {
            get
            {
                if (m_material != null && !m_instanced)
                {
                    m_material = new Material(m_material);
                    m_instanced = true;
                }
                return m_material;
            }
            set { m_material = value; m_instanced = false; }
        }
    }

    public class MeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public class ParticleSystem : Component
    {
        internal bool m_emissionEnabled = true;
        internal MinMaxCurve m_rate = new MinMaxCurve { constantMax = 10f };
        internal Color m_startColor = Color.white;

        public EmissionModule emission => new EmissionModule(this);
        public MainModule main => new MainModule(this);

        /// <summary>A handle: writing through a copy reaches the particle system.</summary>
        public struct EmissionModule
        {
            readonly ParticleSystem m_system;
            internal EmissionModule(ParticleSystem system) { m_system = system; }
            public bool enabled { get => m_system.m_emissionEnabled; set => m_system.m_emissionEnabled = value; }
            public MinMaxCurve rate { get => m_system.m_rate; set => m_system.m_rate = value; }
        }

        public struct MainModule
        {
            readonly ParticleSystem m_system;
            internal MainModule(ParticleSystem system) { m_system = system; }
            public MinMaxGradient startColor { get => new MinMaxGradient { color = m_system.m_startColor }; set => m_system.m_startColor = value.color; }
        }

        public struct MinMaxCurve
        {
            public float constantMax { get; set; }
        }

        public struct MinMaxGradient
        {
            public Color color { get; set; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient { color = color };
        }
    }

    public enum LightShadows { None = 0, Hard = 1 }

    public class Light : Behaviour
    {
        public LightShadows shadows { get; set; }
    }

    /// <summary>No audio: Play only marks the source playing (when it has a clip).</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = clip != null;
        public void PlayDelayed(float delay) => Play();
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }

    /// <summary>A plain projection from the camera's transform (looking along its forward), the screen size and fieldOfView.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic => false;
        public float nearClipPlane { get; } = 0.3f;
        public RenderTexture targetTexture { get; set; }
        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>The first enabled camera tagged "MainCamera" on an active object.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in Engine.FindAll(typeof(Camera)))
                    if (c.m_enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        public void Render() { }

        // Half extents of the view at distance z (camera space).
        void HalfExtents(float z, out float halfW, out float halfH)
        {
            halfH = z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            halfW = halfH * aspect;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var t = transform;
            var local = Quaternion.Inverse(t.rotation) * (position - t.position);
            HalfExtents(local.z, out float hw, out float hh);
            if (hw == 0f || hh == 0f) return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3(0.5f + local.x / hw * 0.5f, 0.5f + local.y / hh * 0.5f, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            HalfExtents(position.z, out float hw, out float hh);
            var local = new Vector3((position.x - 0.5f) * 2f * hw, (position.y - 0.5f) * 2f * hh, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) =>
            ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));

        public Ray ScreenPointToRay(Vector3 pos)
        {
            var near = ScreenToWorldPoint(new Vector3(pos.x, pos.y, nearClipPlane));
            var dir = ScreenToWorldPoint(new Vector3(pos.x, pos.y, 1f)) - transform.position;
            return new Ray(near, dir);
        }
    }

    /// <summary>Plays a state for its length (Engine.SetAnimationLength, default 1 s) on scaled time.</summary>
    public class Animator : Behaviour
    {
        [NonSerialized] internal string m_state;
        [NonSerialized] internal float m_remaining;

        public void Play(string stateName) => Play(stateName, -1, 0f);

        public void Play(string stateName, int layer, float normalizedTime)
        {
            m_state = stateName;
            m_remaining = Engine.AnimationLength(stateName) * (1f - Mathf.Clamp01(normalizedTime));
        }

        /// <summary>Not Unity's: true while stateName was the last state played and its length has not run out.</summary>
        public bool IsPlaying(string stateName) => m_state == stateName && m_remaining > 1e-5f;

        internal void Tick(float dt)
        {
            if (m_remaining > 0f) m_remaining -= dt;
        }
    }

    /// <summary>Legacy animation: Play(name) plays that clip for its length; isPlaying turns false when it ends.</summary>
    public class Animation : Behaviour
    {
        internal List<KeyValuePair<string, AnimationClip>> m_clips = new List<KeyValuePair<string, AnimationClip>>();
        [NonSerialized] internal string m_playing;
        [NonSerialized] internal float m_remaining;

        public AnimationClip GetClip(string name)
        {
            foreach (var c in m_clips) if (c.Key == name) return c.Value;
            return null;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            m_clips.RemoveAll(c => c.Key == newName);
            m_clips.Add(new KeyValuePair<string, AnimationClip>(newName, clip));
        }

        /// <summary>False (and nothing plays) when there is no clip of that name.</summary>
        public bool Play(string animation)
        {
            var clip = GetClip(animation);
            if (clip == null) return false;
            m_playing = animation;
            m_remaining = Engine.AnimationLength(animation, clip.name);
            return true;
        }

        public void Stop()
        {
            m_playing = null;
            m_remaining = 0f;
        }

        public bool isPlaying => m_playing != null && m_remaining > 1e-5f;

        internal void Tick(float dt)
        {
            if (m_remaining > 0f) m_remaining -= dt;
        }
    }
}
