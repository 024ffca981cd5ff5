/*
 * Loads and saves the board held in Block.BOARD as a flat byte array of W*H cells, where 0 means
 * empty. Loading first returns every existing block to the pool, then creates a block for each
 * nonzero byte.
 */
using UnityEngine;

public class BTI : MonoBehaviour
{
	public const int W = 7;
	public const int H = 8;
	
	void Clear()
	{
		for(int y=0; y<H; ++y)
		for(int x=0; x<W; ++x)
		{
			if(null != Block.BOARD[x, y])
			{
				var go = Block.BOARD[x,y].gameObject;
				BMPool.Abandon(go);
				Block.BOARD[x,y] = null;
			}
		}
	}
	
	public void LoadFromByte(byte[] blks)
	{
		Clear();
		
		for(int i=0; i<blks.Length; ++i)
		{
			if(blks[i] == 0)
				continue;
			
			// Row-major index: i = x + y*W, so i=9 gives x=2, y=1.
			int x = i % W;
			int y = i / W;
			
			Block blk = BMPool.GetItem<Block>("Block", transform);
			blk.Init(x, y, blks[i]);
		}
	}
	
	public byte[] SaveToByte()
	{
		byte[] ret = new byte[W*H];
		
		for(int y=0; y<H; ++y)
		for(int x=0; x<W; ++x)
		{
			Block blk = Block.BOARD[x,y];
			if(blk == null)
				ret[x + y*W] = 0;
			else
				ret[x + y*W] = (byte)blk.Value;
		}	
		
		return ret;
	}
}
