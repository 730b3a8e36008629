using UnityEngine;

/// <summary>
/// タッチ情報: a copy of a finger's touch.
/// </summary>
public struct L5Touch
{
	public Vector2		deltaPosition;
	public float		deltaTime;
	public int			fingerId;
	public TouchPhase	phase;
	public Vector2		position;
	public int			tapCount;
}
