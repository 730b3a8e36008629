using UnityEngine;

/// <summary>
/// NGUIの座標補助.
/// </summary>
public static class NGUIUtilPos
{
	/// <summary>
	/// 解像度補正率: virtual UI pixels per screen pixel, e.g. 1136 / 568 = 2; 1 without a root.
	/// </summary>
	public static float GetAdjustRation( UIRoot _root )
	{
		if( _root == null ) { return 1.0f; }
		return (float)_root.manualHeight / (float)Screen.height;
	}
}
