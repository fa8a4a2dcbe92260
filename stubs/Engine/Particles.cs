// Stand-in for the engine's particle system (not the engine): state only, no particles.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public float startLifetime = 5, emissionRate = 10;
        public bool enableEmission = true;
        bool playing;
        public bool isPlaying => playing;

        public void Play(bool withChildren = true) { foreach (var p in Systems(withChildren)) p.playing = true; }
        public void Stop(bool withChildren = true) { foreach (var p in Systems(withChildren)) p.playing = false; }
        ParticleSystem[] Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };

        public EmissionModule emission => new EmissionModule { system = this };

        public struct EmissionModule
        {
            internal ParticleSystem system;
            public bool enabled { get => system.enableEmission; set => system.enableEmission = value; }
            public MinMaxCurve rate { get => new MinMaxCurve(system.emissionRate); set => system.emissionRate = value.constant; }
        }

        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
        }
    }
}
