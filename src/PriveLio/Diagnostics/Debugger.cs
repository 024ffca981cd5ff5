using UnityEngine;

namespace PriveLio.Diagnostics
{
	/// <summary>
	/// A failed assertion is logged as an error and play goes on.
	/// </summary>
	public static class Debugger
	{
		public static void Assert(bool condition, string message = null)
		{
			if (!condition)
				UnityEngine.Debug.LogError("Assertion failed" + (message != null ? ": " + message : ""));
		}
	}
}
