/*
 * A pooled board tile. The static BOARD grid of BTI.W by BTI.H holds the block at each cell, and
 * each block keeps its own x and y so that Release, SetPos and MoveTo keep the grid and the object
 * in step. Init must run after pooling to set the sprite and claim a cell.
 */
using PriveLio.Diagnostics;
using UnityEngine;
using Holoville.HOTween;

public class Block : BMRecycler {

	public const float S = 1.9f;
	public const float HS = 0.95f;

	public const float iX = -5.7000003f;
	public const float iY = HS;

	public const int ICE = 16;
	
	public static Block[,] BOARD = new Block[BTI.W,BTI.H];
	
	public static Block Get(int x, int y)
	{
		if(x<0 || x >= BTI.W) return null;
		if(y<0 || y >= BTI.H) return null;
		return BOARD[x,y];
	}
	
	int x;
	int y;

	private int v = -1;
	
	/// <summary>
	/// Values at or above ICE show the front sprite and use v-ICE for the base. For example, 18
	/// gives "ice_02" with the front on, and 3 gives "ice_03" with it off. Because v starts at -1,
	/// the first set always applies.
	/// </summary>
	public int Value { 
		get{ return v; }
		set {			
			if(v != value){
				v = value;

				if(v>=ICE){
					sprite.SetSprite(string.Format("ice_0{0}", v-ICE));
					spriteFront.gameObject.SetActive(true);
				} else {					
					sprite.SetSprite(string.Format("ice_0{0}", v));
					spriteFront.gameObject.SetActive(false);
				}
			} 
		}
	}

	tk2dSprite sprite;
	
	tk2dSprite spriteFront;
	
	void Awake() {
		sprite = GetComponent<tk2dSprite>();
		spriteFront = transform.Find("front").GetComponent<tk2dSprite>();
	}
	
	public void Init(int _x, int _y, int _v) {
		Value = _v;		
		SetPos(_x, _y);
	}
	
	/// <summary>
	/// Frees its board cell before going back to the pool.
	/// </summary>
	public override void Release () {
		Debugger.Assert(BOARD[x,y] == this);
		BOARD[x,y] = null;
		base.Release ();
	}

	void SetPos(int nx, int ny)
	{
		Debugger.Assert(nx >= 0 && nx < BTI.W);
		Debugger.Assert(ny >= 0 && ny < BTI.H);
		
		x = nx;
		y = ny;
		
		// x=2, y=0 gives (iX+3.8, 0.95, 0).
		transform.localPosition = new Vector3(iX + x*S, iY + y*S, 0 );
		
		Debugger.Assert(BOARD[x,y] == null);
		BOARD[x,y] = this;
	}

	public void MoveTo(int _x, int _y, float dur)
	{
		// Clears the old cell only if it still points here; the target cell is assigned directly
		// and then tweened to over dur seconds.
		if(BOARD[x,y] == this) BOARD[x,y] = null;
		x = _x;
		y = _y;
		BOARD[x,y] = this;
		HOTween.To(transform, dur, new TweenParms().Prop("localPosition", new Vector3(iX + x*S, iY + y*S, 0)));
	}
}
