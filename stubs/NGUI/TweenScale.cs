// Replacement for NGUI: tweens localScale.
using UnityEngine;

/// <summary>
/// Tweens the transform's localScale from from to to.
/// </summary>
public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor)
	{
		transform.localScale = from * (1.0f - factor) + to * factor;
	}
}
