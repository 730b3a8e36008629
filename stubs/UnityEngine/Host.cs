// Stand-in for the Unity engine: the host's side (not Unity's): the frame loop, coroutines, destroying,
// cloning, SetField and Reset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		const float FIXED_STEP = 0.02f;
		const BindingFlags ALL = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static List<GameObject> s_objects = new List<GameObject>();
		internal static double s_time;
		internal static int s_frame;
		static double s_fixedTime;
		static List<(Object obj, double time)> s_pending = new List<(Object, double)>();
		static List<Coroutine> s_coroutines = new List<Coroutine>();
		static Dictionary<Camera, RenderTexture> s_sources = new Dictionary<Camera, RenderTexture>();
		static Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();

		//------------------------------------------------------------
		// The host API.
		//------------------------------------------------------------

		/// <summary>
		/// One frame of deltaTime seconds.
		/// </summary>
		public static void Step(float deltaTime)
		{
			++s_frame;
			s_time += deltaTime;
			Time.deltaTime = deltaTime;
			foreach (AudioSource source in All<AudioSource>()) source.Advance(deltaTime);

			foreach (MonoBehaviour mb in All<MonoBehaviour>())
			{
				if (mb.m_awoken && !mb.m_started && Runs(mb))
				{
					mb.m_started = true;
					Call(mb, "Start");
				}
			}

			s_fixedTime += deltaTime;
			while (s_fixedTime >= FIXED_STEP - 1e-6)
			{
				s_fixedTime -= FIXED_STEP;
				Time.deltaTime = FIXED_STEP;
				CallAll("FixedUpdate");
			}
			Time.deltaTime = deltaTime;

			CallAll("Update");
			RunCoroutines(false);
			CallAll("LateUpdate");
			RenderCameras();
			RunCoroutines(true);

			for (int i = s_pending.FindIndex(Due); i >= 0; i = s_pending.FindIndex(Due))
			{
				Object obj = s_pending[i].obj;
				s_pending.RemoveAt(i);
				DestroyNow(obj);
			}
			Input.EndFrame();
		}

		/// <summary>
		/// Destroys every object at once and sets the engine's time, screen, input and data path back.
		/// </summary>
		public static void Reset()
		{
			while (s_objects.Count > 0) DestroyNow(s_objects[0]);
			s_pending.Clear();
			s_coroutines.Clear();
			s_sources.Clear();
			s_time = 0.0;
			s_frame = 0;
			s_fixedTime = 0.0;
			Time.deltaTime = 0.0f;
			Screen.width = 640;
			Screen.height = 1136;
			Input.Reset();
			Application.dataPath = Environment.CurrentDirectory;
		}

		/// <summary>
		/// Sets a field by name, declared on the target's type or a base type, of any access.
		/// </summary>
		public static void SetField(object target, string name, object value)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, ALL);
				if (f == null) continue;
				f.SetValue(target, value);
				return;
			}
			throw new MissingFieldException(target.GetType().Name, name);
		}

		//------------------------------------------------------------
		// Calls into the scripts.
		//------------------------------------------------------------

		/// <summary>
		/// The method of that name on the type or its bases up to MonoBehaviour, of any access.
		/// </summary>
		internal static MethodInfo FindMethod(Type type, string name)
		{
			if (!s_methods.TryGetValue((type, name), out MethodInfo m))
			{
				for (Type t = type; m == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
				{
					m = t.GetMethods(ALL).FirstOrDefault(x => x.Name == name);
				}
				s_methods[(type, name)] = m;
			}
			return m;
		}

		/// <summary>An exception in the script is logged and the frame goes on, as in Unity.</summary>
		internal static object Invoke(Component c, MethodInfo m, object[] args)
		{
			try
			{
				return m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			catch (Exception e)
			{
				Debug.LogError(e);
				return null;
			}
		}

		/// <summary>Calls the method if a MonoBehaviour has one taking these arguments.</summary>
		static object Call(Component c, string name, params object[] args)
		{
			MethodInfo m = c is MonoBehaviour ? FindMethod(c.GetType(), name) : null;
			if (m == null || m.GetParameters().Length != args.Length) return null;
			return Invoke(c, m, args);
		}

		/// <summary>Every component of the type, as they are now.</summary>
		static List<T> All<T>() where T : Component
		{
			List<T> list = new List<T>();
			foreach (GameObject go in s_objects)
			{
				foreach (Component c in go.m_components)
				{
					if (c is T t) list.Add(t);
				}
			}
			return list;
		}

		static bool Runs(Behaviour b) => b && b.enabled && b.gameObject.activeInHierarchy;

		static void CallAll(string name)
		{
			foreach (MonoBehaviour mb in All<MonoBehaviour>())
			{
				if (mb.m_started && Runs(mb)) Call(mb, name);
			}
		}

		/// <summary>
		/// OnRenderImage on the scripts of each enabled camera, in depth order.
		/// </summary>
		static void RenderCameras()
		{
			foreach (Camera cam in All<Camera>().Where(Runs).OrderBy(c => c.depth).ToList())
			{
				int width = (int)cam.pixelWidth;
				int height = (int)cam.pixelHeight;
				if (!s_sources.TryGetValue(cam, out RenderTexture source) || source.width != width || source.height != height)
				{
					source = s_sources[cam] = new RenderTexture(width, height, 24, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default);
				}
				foreach (Component c in cam.gameObject.m_components.ToArray())
				{
					if (c is MonoBehaviour mb && mb.m_started && Runs(mb)) Call(mb, "OnRenderImage", source, cam.targetTexture);
				}
			}
		}

		//------------------------------------------------------------
		// Awake and activation.
		//------------------------------------------------------------

		internal static void Awake(Component c)
		{
			c.m_awoken = true;
			Call(c, "Awake");
		}

		/// <summary>
		/// After an object's active state or parent changed: Awake for what became active, or stop the
		/// coroutines of what became inactive.
		/// </summary>
		internal static void ActiveChanged(GameObject go)
		{
			if (go.activeInHierarchy)
			{
				Awaken(go);
			}
			else
			{
				DropCoroutines();
			}
		}

		static void Awaken(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray())
			{
				if (!go.activeInHierarchy) return;
				if (!c.m_awoken && c) Awake(c);
			}
			foreach (Transform child in go.transform.m_children.ToArray())
			{
				if (go.activeInHierarchy && child.gameObject.activeSelf) Awaken(child.gameObject);
			}
		}

		//------------------------------------------------------------
		// Destroying.
		//------------------------------------------------------------

		internal static void DestroyLater(Object obj, float t)
		{
			if (obj) s_pending.Add((obj, s_time + t));
		}

		static bool Due((Object obj, double time) p) => p.time <= s_time + 1e-6;

		/// <summary>
		/// Destroys now: a GameObject with its components and children (OnDestroy on each component
		/// that had woken), a component off its object, any other object just marked.
		/// </summary>
		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject go)
			{
				foreach (Component c in go.m_components.ToArray())
				{
					if (c is not Transform) DestroyNow(c);
				}
				foreach (Transform child in go.transform.m_children.ToArray()) DestroyNow(child.gameObject);
				go.transform.m_parent?.m_children.Remove(go.transform);
				go.transform.m_destroyed = true;
				s_objects.Remove(go);
			}
			else if (obj is Component c)
			{
				c.m_gameObject.m_components.Remove(c);
				if (c is AudioSource source) source.Stop();
				if (c.m_awoken) Call(c, "OnDestroy");
			}
			obj.m_destroyed = true;
		}

		//------------------------------------------------------------
		// Cloning.
		//------------------------------------------------------------

		internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> components = new List<Component>();
			GameObject clone = CloneTree(original, map, components);
			foreach (Component c in components) CopyFields(c, (Component)map[c], map);
			clone.name = original.name + "(Clone)";
			clone.transform.localPosition = position;
			clone.transform.localRotation = rotation;
			ActiveChanged(clone);
			return clone;
		}

		static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map, List<Component> components)
		{
			GameObject go = new GameObject(original.name);
			go.tag = original.tag;
			go.m_activeSelf = original.m_activeSelf;
			go.transform.localPosition = original.transform.localPosition;
			go.transform.localRotation = original.transform.localRotation;
			go.transform.localScale = original.transform.localScale;
			map[original] = go;
			map[original.transform] = go.transform;
			foreach (Component c in original.m_components)
			{
				if (c is Transform) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.m_gameObject = go;
				go.m_components.Add(copy);
				map[c] = copy;
				components.Add(c);
			}
			foreach (Transform child in original.transform.m_children)
			{
				Transform t = CloneTree(child.gameObject, map, components).transform;
				t.m_parent = go.transform;
				go.transform.m_children.Add(t);
			}
			return go;
		}

		/// <summary>
		/// Copies what Unity's serializer would: a script's public and [SerializeField] fields, and all
		/// of an engine component's state.
		/// </summary>
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(ALL))
				{
					bool serialized = (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly;
					if (serialized || t.Namespace == "UnityEngine") f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object obj) return map.TryGetValue(obj, out Object clone) ? clone : obj;
			if (value is Array array)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; ++i) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			return value;
		}

		//------------------------------------------------------------
		// Coroutines.
		//------------------------------------------------------------

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine(owner, routine);
			co.Run();
			if (!co.m_done) s_coroutines.Add(co);
			return co;
		}

		/// <summary>
		/// Resumes the coroutines whose wait is over: at the end of the frame those waiting for it,
		/// else the others.
		/// </summary>
		static void RunCoroutines(bool endOfFrame)
		{
			DropCoroutines();
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if (!co.m_done && co.m_owner && co.Ready(endOfFrame)) co.Run();
			}
			s_coroutines.RemoveAll(co => co.m_done);
		}

		/// <summary>Stops the coroutines of destroyed components and inactive objects.</summary>
		static void DropCoroutines()
		{
			foreach (Coroutine co in s_coroutines)
			{
				if (!co.m_owner || !co.m_owner.gameObject.activeInHierarchy) co.m_done = true;
			}
			s_coroutines.RemoveAll(co => co.m_done);
		}
	}

	/// <summary>
	/// A running coroutine.
	/// </summary>
	public sealed class Coroutine
	{
		internal MonoBehaviour m_owner;
		internal bool m_done;
		IEnumerator m_routine;
		object m_wait;
		int m_frame;
		double m_until;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			m_owner = owner;
			m_routine = routine;
		}

		/// <summary>
		/// Whether the last yield's wait is over. Only WaitForEndOfFrame resumes in the frame it was
		/// yielded in.
		/// </summary>
		internal bool Ready(bool endOfFrame)
		{
			if (m_wait is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame || m_frame >= Host.s_frame) return false;
			if (m_wait is WaitForSeconds) return Host.s_time >= m_until - 1e-6;
			return true;
		}

		/// <summary>Runs to the next yield, or to the end; an exception is logged and ends it.</summary>
		internal void Run()
		{
			try
			{
				if (m_routine.MoveNext())
				{
					m_wait = m_routine.Current;
					m_frame = Host.s_frame;
					if (m_wait is WaitForSeconds wait) m_until = Host.s_time + wait.m_seconds;
					return;
				}
			}
			catch (Exception e)
			{
				Debug.LogError(e);
			}
			m_done = true;
		}
	}
}
