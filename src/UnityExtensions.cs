// Check whether a layer exists within a layer mask

using UnityEngine;

public static class UnityExtensions  {

	/// <summary>
	/// True when the layer's bit is already in the mask, so OR-ing it in changes nothing.
	/// </summary>
	public static bool Contains (this LayerMask mask, int layer)
	{
		return (mask | (1 << layer)) == mask;
	}

    

}
