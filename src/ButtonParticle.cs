/*
 * Restarts or shuts down a group of particle systems along with this object. ShowEffect activates
 * the object first so the systems can play, and ResetEffect clears them before deactivating it.
 */
using UnityEngine;

public class ButtonParticle : MonoBehaviour {

    public ParticleSystem[] particles;

    public void ResetEffect()
    {
        for (int i=0; i<particles.Length; i++)
        {
            particles[i].Stop();
            particles[i].Clear();
        }

        gameObject.SetActive(false);
    }

    public void ShowEffect()
    {
        gameObject.SetActive(true);

        for (int i = 0; i < particles.Length; i++)
        {
            particles[i].Stop();
            particles[i].Clear();
            particles[i].Play();
        }
    }
}
