// Stand-in for UnityEngine.ParticleSystem (Unity engine particles): Play emits one burst of `burstCount`
// particles at the system's world position (world simulation space), each living `startLifetime`
// seconds of scaled time and moving by its velocity; GetParticles/SetParticles read and write them.
// Particles age lazily from Time.time whenever the system is asked about them. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float remainingLifetime { get; set; }
            public float startLifetime { get; set; }
            public Color32 startColor { get; set; }
            public float startSize { get; set; }
        }

        // Stand-in setting: the number of particles the emission burst emits (an inspector value).
        public int burstCount { get; set; } = 10;
        // How long each particle lives, in seconds (the main module's start lifetime).
        public float startLifetime { get; set; } = 1f;

        private List<Particle> particles = new List<Particle>();
        private bool playing;
        private float lastUpdateTime;

        public void Play()
        {
            Advance();
            if (playing) return;
            playing = true;
            Vector3 origin = transform.position;
            for (int i = 0; i < burstCount; i++)
            {
                Particle p = new Particle();
                p.position = origin;
                p.velocity = Vector3.zero;
                p.startLifetime = startLifetime;
                p.remainingLifetime = startLifetime;
                p.startColor = new Color32(255, 255, 255, 255);
                p.startSize = 1f;
                particles.Add(p);
            }
        }

        // Stops the system; particles already emitted live on (the engine's default StopEmitting).
        public void Stop()
        {
            Advance();
            playing = false;
        }

        public int GetParticles(Particle[] particles)
        {
            Advance();
            int count = Math.Min(particles.Length, this.particles.Count);
            for (int i = 0; i < count; i++)
                particles[i] = this.particles[i];
            return count;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            Advance();
            this.particles.Clear();
            for (int i = 0; i < size && i < particles.Length; i++)
            {
                if (particles[i].remainingLifetime > 0f)
                    this.particles.Add(particles[i]);
            }
        }

        // Ages and moves the particles by the scaled time passed since the last look; dead ones go, and a
        // system whose burst has died out stops playing, as a non-looping system does.
        private void Advance()
        {
            float now = Time.time;
            float dt = now - lastUpdateTime;
            lastUpdateTime = now;
            if (dt <= 0f || particles.Count == 0) return;
            for (int i = particles.Count - 1; i >= 0; i--)
            {
                Particle p = particles[i];
                p.remainingLifetime -= dt;
                if (p.remainingLifetime <= 0f)
                {
                    particles.RemoveAt(i);
                    continue;
                }
                p.position += p.velocity * dt;
                particles[i] = p;
            }
            if (particles.Count == 0) playing = false;
        }
    }
}
