// Stand-in for Unity's particle system (the Unity engine is not here): it keeps its settings and a
// particle list that SetParticles fills; nothing moves or is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps a particle system's settings and a particle list that only SetParticles fills. Play,
    /// Pause and Stop only flip flags, so no particle is ever emitted, moved or aged, and time
    /// changes only when it is set.
    /// </summary>
    public enum ParticleSystemScalingMode { Hierarchy = 0, Local = 1, Shape = 2 }
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    /// <summary>
    /// This holds only a constant colour, while Unity's type also supports gradient and random
    /// modes.
    /// </summary>
    public struct ParticleSystemMinMaxGradient
    {
        public ParticleSystemMinMaxGradient(Color color) { this.color = color; }
        public Color color { get; set; }
        public static implicit operator ParticleSystemMinMaxGradient(Color color) { return new ParticleSystemMinMaxGradient(color); }
    }

    public struct ParticleSystemMinMaxCurve
    {
        public ParticleSystemMinMaxCurve(float constant) { this.constant = constant; }
        public float constant { get; set; }
        public static implicit operator ParticleSystemMinMaxCurve(float constant) { return new ParticleSystemMinMaxCurve(constant); }
    }

    public sealed class ParticleSystem : Component
    {
        readonly List<Particle> particles = new List<Particle>();
        bool playing;
        MainModule mainModule;

        public ParticleSystem() { mainModule = new MainModule(this); }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public Color32 startColor { get; set; }
            public Color32 color { get { return startColor; } set { startColor = value; } }
        }

        /// <summary>
        /// Unity's modules are structs that write through to the system. Here they are classes that
        /// just store values, and none of them affects emission.
        /// </summary>
        public sealed class MainModule
        {
            internal MainModule(ParticleSystem owner) { }
            public ParticleSystemMinMaxGradient startColor { get; set; } = Color.white;
            public bool loop { get; set; } = true;
            public bool playOnAwake { get; set; } = true;
            public bool useUnscaledTime { get; set; }
            public int maxParticles { get; set; } = 1000;
            public ParticleSystemScalingMode scalingMode { get; set; }
        }

        public sealed class EmissionModule
        {
            public bool enabled { get; set; } = true;
            public ParticleSystemMinMaxCurve rateOverTime { get; set; } = 10f;
        }

        public MainModule main { get { return mainModule; } }
        public EmissionModule emission { get; } = new EmissionModule();
        public bool isPlaying { get { return playing; } }
        public bool isPaused { get; private set; }
        public float time { get; set; }
        public float emissionRate { get { return emission.rateOverTime.constant; } set { emission.rateOverTime = value; } }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { playing = true; isPaused = false; }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { playing = false; }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) { playing = false; if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) particles.Clear(); }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { isPaused = true; }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { particles.Clear(); }
        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren) { return playing || particles.Count > 0; }

        public int GetParticles(Particle[] buffer)
        {
            int n = Math.Min(buffer.Length, particles.Count);
            particles.CopyTo(0, buffer, 0, n);
            return n;
        }

        public void SetParticles(Particle[] buffer, int size)
        {
            particles.Clear();
            for (int i = 0; i < size && i < buffer.Length; i++) particles.Add(buffer[i]);
        }
    }
}
