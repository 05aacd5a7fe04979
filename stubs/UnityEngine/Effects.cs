// Plain stand-in for the Unity engine (no rendering, no audio): ParticleSystem, ParticleEmitter, Light,
// AudioSource and Gizmos. They keep their settings; nothing is emitted, lit, played or drawn.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool enableEmission { get; set; } = true;
        public float startSize { get; set; } = 1f;

        public void Play()
        {
        }
    }

    /// <summary>The legacy particle emitter of Unity 4.</summary>
    public class ParticleEmitter : Component
    {
        public bool emit { get; set; } = true;
    }

    public class Light : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        public float pitch { get; set; } = 1f;
    }

    /// <summary>Editor drawing: every call does nothing (OnDrawGizmos is never sent).</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawRay(Ray r)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }
}
