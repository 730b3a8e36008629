// Replacement for NGUI: tweens localPosition.
using UnityEngine;

/// <summary>
/// Tweens the transform's localPosition from from to to.
/// </summary>
public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor)
	{
		transform.localPosition = from * (1.0f - factor) + to * factor;
	}
}
