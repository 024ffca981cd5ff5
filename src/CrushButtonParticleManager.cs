/*
 * Plays or stops every assigned particle system as one group. Playing first stops and clears each
 * system so it restarts from an empty state instead of continuing.
 */
using UnityEngine;

public class CrushButtonParticleManager : MonoBehaviour {

    public ParticleSystem[] particles;

    public void Play()
    {
        for(int i=0; i<particles.Length; i++)
        {
            PlayParticle(particles[i]);
        }
    }

    public void Stop()
    {
        for(int i=0; i<particles.Length; i++)
        {
            StopParticle(particles[i]);
        }
    }

    void PlayParticle(ParticleSystem particle)
    {
        particle.Stop();
        particle.Clear();
        particle.Play();
    }

    void StopParticle(ParticleSystem particle)
    {
        // With Unity's default stop behavior, emission ends but live particles finish their
        // lifetime.
        particle.Stop();
    }
}
