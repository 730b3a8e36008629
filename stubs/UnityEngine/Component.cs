// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour.
using System.Collections;

namespace UnityEngine
{
	/// <summary>
	/// A part of a GameObject.
	/// </summary>
	public class Component : Object
	{
		internal GameObject m_gameObject;
		internal bool m_awoken;
		internal bool m_started;

		public GameObject gameObject => m_gameObject;
		public Transform transform => m_gameObject.transform;
		public Camera camera => GetComponent<Camera>();

		/// <summary>The GameObject's name.</summary>
		public override string name
		{
			get { return m_gameObject.name; }
			set { m_gameObject.name = value; }
		}

		public T GetComponent<T>() where T : Component => m_gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() where T : Component => m_gameObject.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component => m_gameObject.GetComponentsInChildren<T>(includeInactive);

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			m_gameObject.SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			m_gameObject.SendMessage(methodName, value, options);
		}
	}

	/// <summary>
	/// A component that can be switched off; the frame calls skip disabled ones.
	/// </summary>
	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	/// <summary>
	/// The base of scripts. Awake, Start, FixedUpdate, Update, LateUpdate, OnRenderImage and
	/// OnDestroy are found by name, of any access.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		/// <summary>Runs the routine to its first yield now; the frames resume it.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Host.StartCoroutine(this, routine);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
