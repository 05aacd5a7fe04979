// Plain stand-in for the Unity engine (no rendering, no audio): ParticleSystem, ParticleEmitter, Light,
// AudioSource and Gizmos. They keep their settings; nothing is emitted, lit, played or drawn.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private bool m_Playing;

        public bool enableEmission { get; set; } = true;
        public float startSize { get; set; } = 1f;
        public float startSpeed { get; set; } = 5f;
        public float startLifetime { get; set; } = 5f;
        public Color startColor { get; set; } = Color.white;
        public float emissionRate { get; set; } = 10f;
        public bool loop { get; set; } = true;
        public bool playOnAwake { get; set; } = true;

        public bool isPlaying
        {
            get { return m_Playing; }
        }

        public bool isStopped
        {
            get { return !m_Playing; }
        }

        public void Play()
        {
            m_Playing = true;
        }

        public void Play(bool withChildren)
        {
            m_Playing = true;
        }

        public void Stop()
        {
            m_Playing = false;
        }

        public void Stop(bool withChildren)
        {
            m_Playing = false;
        }

        public void Clear()
        {
        }

        public void Clear(bool withChildren)
        {
        }
    }

    /// <summary>The legacy particle emitter of Unity 4.</summary>
    public class ParticleEmitter : Component
    {
        public bool emit { get; set; } = true;
        public bool enabled { get; set; } = true;
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
        public Color color { get; set; } = Color.white;
        public float range { get; set; } = 10f;
    }

    public class AudioSource : Behaviour
    {
        private bool m_Playing;

        public float pitch { get; set; } = 1f;
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;

        public bool isPlaying
        {
            get { return m_Playing; }
        }

        public void Play()
        {
            m_Playing = true;
        }

        public void Stop()
        {
            m_Playing = false;
        }

        public void Pause()
        {
            m_Playing = false;
        }
    }

    /// <summary>Editor drawing: every call does nothing (OnDrawGizmos is never sent).</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawRay(Ray r)
        {
        }

        public static void DrawRay(Vector3 from, Vector3 direction)
        {
        }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }
    }
}
