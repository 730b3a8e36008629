// Stand-in for the Unity engine: Camera. Nothing is drawn; its sizes, projection and
// WorldToScreenPoint are worked out as Unity does.
namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		/// <summary>Unity's default orthographic half-height.</summary>
		const float ORTHO_SIZE = 5.0f;

		float? m_aspect;
		Matrix4x4? m_projection;

		/// <summary>The viewport, as parts (0..1) of the screen or the target texture.</summary>
		public Rect rect { get; set; } = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
		public float depth { get; set; }
		public RenderTexture targetTexture { get; set; }
		public bool isOrthoGraphic { get; set; }
		public float fov { get; set; } = 60.0f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000.0f;

		float targetWidth => targetTexture ? targetTexture.width : Screen.width;
		float targetHeight => targetTexture ? targetTexture.height : Screen.height;
		public float pixelWidth => rect.width * targetWidth;
		public float pixelHeight => rect.height * targetHeight;

		/// <summary>pixelWidth / pixelHeight until set; ResetAspect goes back to that.</summary>
		public float aspect
		{
			get { return m_aspect ?? pixelWidth / pixelHeight; }
			set { m_aspect = value; }
		}

		public void ResetAspect()
		{
			m_aspect = null;
		}

		/// <summary>
		/// OpenGL-style projection from fov, aspect and the clip planes until set; ResetProjectionMatrix
		/// goes back to that.
		/// </summary>
		public Matrix4x4 projectionMatrix
		{
			get { return m_projection ?? DefaultProjection(); }
			set { m_projection = value; }
		}

		public void ResetProjectionMatrix()
		{
			m_projection = null;
		}

		Matrix4x4 DefaultProjection()
		{
			float depthRange = farClipPlane - nearClipPlane;
			Matrix4x4 m = new Matrix4x4();
			if (isOrthoGraphic)
			{
				m.m00 = 1.0f / (ORTHO_SIZE * aspect);
				m.m11 = 1.0f / ORTHO_SIZE;
				m.m22 = -2.0f / depthRange;
				m.m23 = -(farClipPlane + nearClipPlane) / depthRange;
				m.m33 = 1.0f;
			}
			else
			{
				float f = 1.0f / Mathf.Tan(fov * Mathf.Deg2Rad * 0.5f);
				m.m00 = f / aspect;
				m.m11 = f;
				m.m22 = -(farClipPlane + nearClipPlane) / depthRange;
				m.m23 = -2.0f * farClipPlane * nearClipPlane / depthRange;
				m.m32 = -1.0f;
			}
			return m;
		}

		/// <summary>
		/// The enabled camera on an active object tagged "MainCamera", or null.
		/// </summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Host.s_objects)
				{
					Camera cam = go.tag == "MainCamera" && go.activeInHierarchy ? go.GetComponent<Camera>() : null;
					if (cam != null && cam.enabled) return cam;
				}
				return null;
			}
		}

		/// <summary>
		/// Pixel position in the viewport (from its bottom left) and, as z, the distance in front of
		/// the camera. The camera looks along its +z.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector4 clip = projectionMatrix.Multiply(new Vector4(v.x, v.y, -v.z, 1.0f));
			float x = rect.x * targetWidth + (clip.x / clip.w + 1.0f) * 0.5f * pixelWidth;
			float y = rect.y * targetHeight + (clip.y / clip.w + 1.0f) * 0.5f * pixelHeight;
			return new Vector3(x, y, v.z);
		}
	}
}
