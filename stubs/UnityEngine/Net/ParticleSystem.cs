// Stand-in for the engine's ParticleSystem: it keeps its play state and settings; no particles are simulated or drawn.
namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    /// <summary>Playing lasts while looping, or for its duration (the engine's default of 5 s) when not.</summary>
    public sealed class ParticleSystem : Component
    {
        const float Duration = 5f;
        bool m_Playing;
        float m_Start;
        MinMaxCurve m_Rate = new MinMaxCurve(10f, 10f);

        public bool loop { get; set; } = true;
        public int maxParticles { get; set; } = 1000;
        public EmissionModule emission => new EmissionModule { m_System = this };

        public bool isPlaying => m_Playing && (loop || Time.time - m_Start < Duration);

        public void Play() => Play(true);

        public void Play(bool withChildren)
        {
            if (isPlaying) return;
            m_Playing = true;
            m_Start = Time.time;
            if (withChildren) foreach (var ps in GetComponentsInChildren<ParticleSystem>()) if (ps != this) ps.Play(false);
        }

        public void Stop() => Stop(true);

        /// <summary>
        /// stopBehavior is only handed on to child systems, and no particles exist here, so
        /// StopEmittingAndClear clears nothing; in Unity it also removes every live particle.
        /// </summary>
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            m_Playing = false;
            if (withChildren) foreach (var ps in GetComponentsInChildren<ParticleSystem>()) if (ps != this) ps.Stop(false, stopBehavior);
        }

        public struct EmissionModule
        {
            internal ParticleSystem m_System;
            public MinMaxCurve rateOverTime { get => m_System.m_Rate; set => m_System.m_Rate = value; }
        }

        public struct MinMaxCurve
        {
            public float constantMin { get; set; }
            public float constantMax { get; set; }

            public MinMaxCurve(float min, float max)
            {
                constantMin = min;
                constantMax = max;
            }
        }
    }
}
