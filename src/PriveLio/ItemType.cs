/*
 * Price kinds, item conversion kinds and line offset placement enums.
 */
using System;

namespace PriveLio
{
	public enum PriceType {
		Coin,
		Cash,
		Action
	}
	
	public enum ItemType {
		Coin2Item,
		Action2Coin,
		Cash2Coin,
		Cash2Item,
		Action2Item,
	}
	
	public enum LineOffset {
		Centered,
		Inner,
		Outer
	}
}
