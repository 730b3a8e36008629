// Replacement for NGUI: the root of a UI.
using UnityEngine;

/// <summary>
/// The root of a UI; manualHeight is the UI's height in virtual pixels (the stand-in screen's height by default).
/// </summary>
public class UIRoot : MonoBehaviour
{
	public int manualHeight = 1136;
}
