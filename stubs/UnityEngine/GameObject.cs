// Stand-in for the Unity engine: GameObject, the holder of a transform and components.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		Transform m_transform;

		public string tag { get; set; } = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			Host.s_objects.Add(this);
		}

		public Transform transform => m_transform;
		public bool activeSelf => m_activeSelf;
		public bool activeInHierarchy => m_activeSelf && (m_transform.m_parent is null || m_transform.m_parent.gameObject.activeInHierarchy);

		/// <summary>
		/// Activating runs the Awake still owed in the tree; deactivating stops its coroutines.
		/// </summary>
		public void SetActive(bool value)
		{
			m_activeSelf = value;
			Host.ActiveChanged(this);
		}

		/// <summary>
		/// Adds a component; on an active object its Awake runs at once.
		/// </summary>
		public T AddComponent<T>() where T : Component
		{
			T c = (T)Activator.CreateInstance(typeof(T), true);
			c.m_gameObject = this;
			m_components.Add(c);
			if (activeInHierarchy) Host.Awake(c);
			return c;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in m_components)
			{
				if (c is T t) return t;
			}
			return null;
		}

		/// <summary>
		/// The first component of the type on this active object or an active child, depth first.
		/// </summary>
		public T GetComponentInChildren<T>() where T : Component
		{
			T[] found = GetComponentsInChildren<T>();
			return found.Length > 0 ? found[0] : null;
		}

		/// <summary>
		/// The components of the type on this object and its children, depth first; inactive objects
		/// only with includeInactive.
		/// </summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
		{
			List<T> found = new List<T>();
			Collect(found, includeInactive);
			return found.ToArray();
		}

		void Collect<T>(List<T> found, bool includeInactive) where T : Component
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in m_components)
			{
				if (c is T t) found.Add(t);
			}
			foreach (Transform child in m_transform.m_children)
			{
				child.gameObject.Collect(found, includeInactive);
			}
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		/// <summary>
		/// Calls the named method (any access, 0 or 1 parameter) on every MonoBehaviour of this
		/// object; a 1-parameter method gets value. An inactive object receives nothing.
		/// </summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!activeInHierarchy) return;
			bool received = false;
			foreach (Component c in m_components.ToArray())
			{
				MethodInfo m = c is MonoBehaviour ? Host.FindMethod(c.GetType(), methodName) : null;
				if (m == null || !c) continue;
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length > 1) continue;
				object arg = value;
				if (arg == null && ps.Length == 1 && ps[0].ParameterType.IsValueType)
				{
					arg = Activator.CreateInstance(ps[0].ParameterType);
				}
				Host.Invoke(c, m, ps.Length == 0 ? null : new object[] { arg });
				received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		/// <summary>An active object with the name, or null.</summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Host.s_objects)
			{
				if (go.name == name && go.activeInHierarchy) return go;
			}
			return null;
		}
	}
}
