// Stand-in for the Unity engine: the base of every engine object, with Unity's "fake null".
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Base of engine objects. A destroyed object compares equal to null and tests false.
	/// </summary>
	public class Object
	{
		string m_name = "";
		internal bool m_destroyed;

		public virtual string name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public static implicit operator bool(Object obj)
		{
			return obj is not null && !obj.m_destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			if (a is null) return !b;
			if (b is null) return !a;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return this == (other as Object);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Destroys the object after t seconds of game time; with no t at the end of the frame
		/// (at the end of the next Step when called outside one).
		/// </summary>
		public static void Destroy(Object obj, float t = 0.0f)
		{
			Host.DestroyLater(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			Host.DestroyNow(obj);
		}

		/// <summary>
		/// Clones a GameObject with its children and components, named "name(Clone)", placed at
		/// position and rotation. References inside the cloned tree point at the clones.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Host.Clone((GameObject)original, position, rotation);
		}

		/// <summary>
		/// Every component (or GameObject) of the type on active objects, enabled or not, in an
		/// array of that type.
		/// </summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Host.s_objects)
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.m_components)
				{
					if (type.IsInstanceOfType(c)) found.Add(c);
				}
			}
			Object[] result = (Object[])Array.CreateInstance(type, found.Count);
			found.CopyTo(result);
			return result;
		}
	}
}
