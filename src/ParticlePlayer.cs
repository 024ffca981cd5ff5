/*
 * Pooled effect that plays every listed particle system on Start or Play, then abandons itself
 * after the longest duration.
 */
using UnityEngine;

public class ParticlePlayer : BMRecycler {
	
	public ParticleSystem[] particleSystems;
	
	void Start()
	{
		Play();
	}
	
	public void Play()
	{
		float duration = 0;
		foreach(var ps in particleSystems){
			ps.Play();
			duration = Mathf.Max(duration, ps.duration);
		}
		
		Invoke("Recycle", duration);
	}
	
	void Recycle()
	{
		BMPool.Abandon(gameObject);
	}
}
