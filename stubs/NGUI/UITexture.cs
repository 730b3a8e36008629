// Replacement for NGUI: a widget that draws a texture.
using UnityEngine;

/// <summary>
/// A widget that draws mainTexture.
/// </summary>
public class UITexture : UIWidget
{
	public Texture mainTexture;
}
