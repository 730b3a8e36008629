// Stand-in for the Unity engine: Transform, an object's place in the hierarchy and in space.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform m_parent;
		internal List<Transform> m_children = new List<Transform>();

		public Vector3 localPosition { get; set; } = Vector3.zero;
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		/// <summary>
		/// Setting it keeps the world position, rotation and scale; the local values are worked out
		/// again under the new parent.
		/// </summary>
		public Transform parent
		{
			get { return m_parent; }
			set
			{
				Vector3 pos = position;
				Quaternion rot = rotation;
				Vector3 scale = lossyScale;
				m_parent?.m_children.Remove(this);
				m_parent = value;
				m_parent?.m_children.Add(this);
				position = pos;
				rotation = rot;
				Vector3 ps = m_parent is null ? Vector3.one : m_parent.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x, scale.x), Div(scale.y, ps.y, scale.y), Div(scale.z, ps.z, scale.z));
				Host.ActiveChanged(gameObject);
			}
		}

		public Vector3 position
		{
			get { return m_parent is null ? localPosition : m_parent.TransformPoint(localPosition); }
			set { localPosition = m_parent is null ? value : m_parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_parent is null ? localRotation : m_parent.rotation * localRotation; }
			set { localRotation = m_parent is null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		internal Vector3 lossyScale => m_parent is null ? localScale : Vector3.Scale(m_parent.lossyScale, localScale);

		/// <summary>From this transform's local space to world space.</summary>
		internal Vector3 TransformPoint(Vector3 point)
		{
			point = localRotation * Vector3.Scale(localScale, point) + localPosition;
			return m_parent is null ? point : m_parent.TransformPoint(point);
		}

		/// <summary>From world space to this transform's local space (0 on an axis scaled to 0).</summary>
		internal Vector3 InverseTransformPoint(Vector3 point)
		{
			if (m_parent is not null) point = m_parent.InverseTransformPoint(point);
			point = Quaternion.Inverse(localRotation) * (point - localPosition);
			return new Vector3(Div(point.x, localScale.x, 0.0f), Div(point.y, localScale.y, 0.0f), Div(point.z, localScale.z, 0.0f));
		}

		static float Div(float a, float b, float whenZero) => b == 0.0f ? whenZero : a / b;
	}
}
