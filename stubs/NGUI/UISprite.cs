// Replacement for NGUI: a sprite widget.
using UnityEngine;

/// <summary>
/// A sprite widget; border holds its sliced borders (x and z the horizontal ones, y and w the vertical ones).
/// </summary>
public class UISprite : UIWidget
{
	public Vector4 border = Vector4.zero;
}
