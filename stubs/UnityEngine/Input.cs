// Stand-in for the Unity engine: Input, KeyCode, Touch and TouchPhase. The host sets the input state.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Space = 32,
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled,
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int fingerId { get; set; }
		public TouchPhase phase { get; set; }
		public int tapCount { get; set; }
	}

	/// <summary>
	/// The input as the host set it. Keys and mouse buttons that went down count as down for the next
	/// Step only.
	/// </summary>
	public static class Input
	{
		static bool[] s_buttons = new bool[3];
		static bool[] s_buttonsDown = new bool[3];
		static HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
		static Touch[] s_touches = new Touch[0];
		static Dictionary<string, float> s_axes = new Dictionary<string, float>();

		public static Vector3 mousePosition { get; set; }
		public static bool multiTouchEnabled { get; set; } = true;
		public static int touchCount => s_touches.Length;

		public static bool GetMouseButton(int button) => s_buttons[button];
		public static bool GetMouseButtonDown(int button) => s_buttonsDown[button];
		public static bool GetKeyDown(KeyCode key) => s_keysDown.Contains(key);
		public static Touch GetTouch(int index) => s_touches[index];
		public static float GetAxis(string axisName) => s_axes.TryGetValue(axisName, out float value) ? value : 0.0f;

		//------------------------------------------------------------
		// The host's side.
		//------------------------------------------------------------

		public static void SetMouseButton(int button, bool pressed)
		{
			if (pressed && !s_buttons[button]) s_buttonsDown[button] = true;
			s_buttons[button] = pressed;
		}

		public static void SetKeyDown(KeyCode key)
		{
			s_keysDown.Add(key);
		}

		/// <summary>The touches until set again; none clears them.</summary>
		public static void SetTouches(params Touch[] touches)
		{
			s_touches = touches;
		}

		public static void SetAxis(string axisName, float value)
		{
			s_axes[axisName] = value;
		}

		/// <summary>After a Step: the one-frame states are over.</summary>
		internal static void EndFrame()
		{
			s_buttonsDown = new bool[3];
			s_keysDown.Clear();
		}

		internal static void Reset()
		{
			EndFrame();
			s_buttons = new bool[3];
			s_touches = new Touch[0];
			s_axes.Clear();
			mousePosition = Vector3.zero;
			multiTouchEnabled = true;
		}
	}
}
