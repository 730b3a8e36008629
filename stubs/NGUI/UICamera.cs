// Replacement for NGUI: the UI's input camera. Event delivery is not rebuilt: the host sets
// currentTouch.pos and sends OnPress/OnClick/OnDrag to the object under the finger.
using UnityEngine;

/// <summary>
/// The component that lets a camera's UI take input; switching it off (enabled) locks the UI.
/// </summary>
public class UICamera : MonoBehaviour
{
	/// <summary>A touch or the mouse.</summary>
	public class MouseOrTouch
	{
		public Vector2 pos;
	}

	/// <summary>The touch whose event is being sent.</summary>
	public static MouseOrTouch currentTouch = new MouseOrTouch();
}
