// Stand-in for the Unity engine: Quaternion, Matrix4x4, Rect, Bounds, Color, Mathf and Random.
using System;

namespace UnityEngine
{
	/// <summary>
	/// The constructor is internal here, unlike Unity, where it is public; the same goes for
	/// Inverse, Mathf.Rad2Deg, Mathf.Clamp01, Color.white, and the Bounds constructor with its min,
	/// max and Encapsulate.
	/// </summary>
	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		internal Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity => new Quaternion(0.0f, 0.0f, 0.0f, 1.0f);

		/// <summary>
		/// Rotation by z, then x, then y degrees, as Unity applies them.
		/// </summary>
		public static Quaternion Euler(float x, float y, float z)
		{
			return Axis(0.0f, 1.0f, 0.0f, y) * Axis(1.0f, 0.0f, 0.0f, x) * Axis(0.0f, 0.0f, 1.0f, z);
		}

		static Quaternion Axis(float ax, float ay, float az, float degrees)
		{
			float half = degrees * Mathf.Deg2Rad * 0.5f;
			float s = MathF.Sin(half);
			return new Quaternion(ax * s, ay * s, az * s, MathF.Cos(half));
		}

		/// <summary>
		/// The angles Euler would take to build this rotation, each in 0..360.
		/// </summary>
		public Vector3 eulerAngles
		{
			get
			{
				float m02 = 2.0f * (x * z + w * y);
				float m22 = 1.0f - 2.0f * (x * x + y * y);
				float m12 = 2.0f * (y * z - w * x);
				float m10 = 2.0f * (x * y + w * z);
				float m11 = 1.0f - 2.0f * (x * x + z * z);
				float ex = MathF.Asin(Math.Clamp(-m12, -1.0f, 1.0f));
				float ey = MathF.Atan2(m02, m22);
				float ez = MathF.Atan2(m10, m11);
				return new Vector3(Degrees(ex), Degrees(ey), Degrees(ez));
			}
		}

		static float Degrees(float radians)
		{
			return (radians * Mathf.Rad2Deg + 360.0f) % 360.0f;
		}

		internal static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			// v + 2w(u x v) + 2u x (u x v), with u the vector part.
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = Cross(u, v) * 2.0f;
			return v + t * q.w + Cross(u, t);
		}

		static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}
	}

	/// <summary>
	/// A 4x4 matrix; mRC is row R, column C.
	/// </summary>
	public struct Matrix4x4
	{
		public float m00, m01, m02, m03;
		public float m10, m11, m12, m13;
		public float m20, m21, m22, m23;
		public float m30, m31, m32, m33;

		public static Matrix4x4 identity => new Matrix4x4 { m00 = 1.0f, m11 = 1.0f, m22 = 1.0f, m33 = 1.0f };

		internal Vector4 Multiply(Vector4 v)
		{
			return new Vector4(
				m00 * v.x + m01 * v.y + m02 * v.z + m03 * v.w,
				m10 * v.x + m11 * v.y + m12 * v.z + m13 * v.w,
				m20 * v.x + m21 * v.y + m22 * v.z + m23 * v.w,
				m30 * v.x + m31 * v.y + m32 * v.z + m33 * v.w);
		}
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public static Rect MinMaxRect(float xmin, float ymin, float xmax, float ymax)
		{
			return new Rect(xmin, ymin, xmax - xmin, ymax - ymin);
		}
	}

	public struct Bounds
	{
		Vector3 m_center;
		Vector3 m_extents;

		internal Bounds(Vector3 center, Vector3 size)
		{
			m_center = center;
			m_extents = size * 0.5f;
		}

		public Vector3 size => m_extents * 2.0f;
		internal Vector3 min => m_center - m_extents;
		internal Vector3 max => m_center + m_extents;

		/// <summary>Grows the bounds to hold the point.</summary>
		internal void Encapsulate(Vector3 point)
		{
			Vector3 lo = Vector3.Min(min, point);
			Vector3 hi = Vector3.Max(max, point);
			m_center = (lo + hi) * 0.5f;
			m_extents = (hi - lo) * 0.5f;
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		internal static Color white => new Color(1.0f, 1.0f, 1.0f, 1.0f);
		public static Color black => new Color(0.0f, 0.0f, 0.0f, 1.0f);
	}

	public static class Mathf
	{
		public const float PI = MathF.PI;
		public const float Deg2Rad = MathF.PI / 180.0f;
		internal const float Rad2Deg = 180.0f / MathF.PI;

		public static float Abs(float f) => Math.Abs(f);
		public static float Min(float a, float b) => a < b ? a : b;
		public static int Min(int a, int b) => a < b ? a : b;
		public static float Max(float a, float b) => a > b ? a : b;
		public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
		internal static float Clamp01(float value) => value < 0.0f ? 0.0f : value > 1.0f ? 1.0f : value;
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);

		/// <summary>1 for zero and above, -1 below.</summary>
		public static float Sign(float f) => f >= 0.0f ? 1.0f : -1.0f;
		public static float Sin(float f) => MathF.Sin(f);
		public static float Tan(float f) => MathF.Tan(f);
		public static float Sqrt(float f) => MathF.Sqrt(f);
		public static int RoundToInt(float f) => (int)Math.Round(f);
	}

	public static class Random
	{
		/// <summary>
		/// Range scales NextDouble, which stays below 1, so max itself never comes back; Unity's
		/// float Range can return max.
		/// </summary>
		static System.Random s_random = new System.Random();

		/// <summary>A number from min to max.</summary>
		public static float Range(float min, float max) => min + (float)s_random.NextDouble() * (max - min);
	}
}
