// Replacement for NGUI: a panel that groups widgets.
using UnityEngine;

/// <summary>
/// A panel; alpha fades the widgets it holds.
/// </summary>
public class UIPanel : MonoBehaviour
{
	public float alpha = 1.0f;
}
