// Replacement for NGUI: the base of the drawn UI parts (pivot, colour, alpha).
using UnityEngine;

/// <summary>
/// A drawn UI part. Its size is its transform's localScale, placed around its position by its pivot.
/// </summary>
public class UIWidget : MonoBehaviour
{
	/// <summary>The point of the widget that sits on its position.</summary>
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	public Pivot pivot = Pivot.Center;
	public Color color = Color.white;

	/// <summary>The colour's alpha.</summary>
	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}
}
