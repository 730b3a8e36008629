// Replacement for NGUI: UI maths.
using UnityEngine;

/// <summary>
/// UI maths.
/// </summary>
public static class NGUIMath
{
	/// <summary>
	/// The bounds, in root's space, of the active widgets under root (root included). A widget's size is its
	/// localScale, placed by its pivot. No widgets gives empty bounds at zero.
	/// </summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform root)
	{
		UIWidget[] widgets = root.GetComponentsInChildren<UIWidget>(false);
		bool first = true;
		Bounds b = new Bounds(Vector3.zero, Vector3.zero);
		foreach (UIWidget w in widgets)
		{
			// Left edge and bottom edge in the widget's own space, where its size is 1 x 1.
			int p = (int)w.pivot;
			float x0 = -0.5f * (p % 3);
			float y0 = 0.5f * (p / 3) - 1.0f;
			for (int i = 0; i < 4; ++i)
			{
				Vector3 corner = new Vector3(x0 + (i & 1), y0 + (i >> 1), 0.0f);
				Vector3 v = root.InverseTransformPoint(w.transform.TransformPoint(corner));
				if (first)
				{
					b = new Bounds(v, Vector3.zero);
					first = false;
				}
				else
				{
					b.Encapsulate(v);
				}
			}
		}
		return b;
	}
}
