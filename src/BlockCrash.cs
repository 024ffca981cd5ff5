/*
 * A pooled crash effect. Play tints smoke and powder, sets the piece material from the same index,
 * restarts smoke, flash and powder, and abandons itself after 1.5 seconds.
 */
using UnityEngine;

public class BlockCrash : BMRecycler {

	public ParticleSystem piece;
	public ParticleSystem smoke;
	public ParticleSystem flash;
	public ParticleSystem powder;
	
	public Color[] colors;
	
	public Material[] materials;
	
	Renderer ice;
	
	void Awake()
	{
		ice = piece.GetComponent<Renderer>();
	}
	
	/// <summary>
	/// index must be valid in both colors and materials.
	/// </summary>
	public void Play( int index){
		smoke.startColor = colors[index];
		powder.startColor = colors[index];
		ice.material = materials[index];
		
		smoke.Stop();
		flash.Stop();
		powder.Stop();
		
		smoke.Play();
		flash.Play();
		powder.Play();
		
		Invoke("Recycle", 1.5f);
	}
	
	void Recycle(){
		BMPool.Abandon(gameObject);
	}
}
