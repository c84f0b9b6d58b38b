// Stand-in for Unity's engine (not the real engine): vectors, rotation, colour, maths helpers and
// layer masks, as far as the game's scripts use them.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 up => new Vector2(0, 1);
		public float magnitude => (float)Math.Sqrt(x * x + y * y);
		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
		public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
		public static Vector2 Lerp(Vector2 a, Vector2 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) { this.x = x; this.y = y; z = 0; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 down => new Vector3(0, -1, 0);
		public static Vector3 left => new Vector3(-1, 0, 0);
		public static Vector3 right => new Vector3(1, 0, 0);
		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
		public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
	}

	/// <summary>Rotation kept as its Euler angles (the scripts only turn about z and read the angles back);
	/// the default value is no rotation.</summary>
	public struct Quaternion
	{
		Vector3 euler;
		/// <summary>
		/// Unity's default Quaternion is all zeros rather than the identity, so only here does
		/// default(Quaternion) act as no rotation.
		/// </summary>
		public static Quaternion Euler(float x, float y, float z) { Quaternion q; q.euler = new Vector3(x, y, z); return q; }
		public Vector3 eulerAngles => new Vector3(Wrap(euler.x), Wrap(euler.y), Wrap(euler.z));
		static float Wrap(float a) { a %= 360f; return a < 0 ? a + 360f : a; }
		/// <summary>
		/// Adds the angles axis by axis. This matches composing the rotations only when both turn
		/// about the same single axis, whereas Unity multiplies true quaternions.
		/// </summary>
		internal static Quaternion Add(Quaternion a, Quaternion b) => Euler(a.euler.x + b.euler.x, a.euler.y + b.euler.y, a.euler.z + b.euler.z);
		internal static Quaternion Sub(Quaternion a, Quaternion b) => Euler(a.euler.x - b.euler.x, a.euler.y - b.euler.y, a.euler.z - b.euler.z);
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1) { }
		public static Color white => new Color(1, 1, 1);
		public static Color black => new Color(0, 0, 0);
		public static Color red => new Color(1, 0, 0);
		public static Color blue => new Color(0, 0, 1);
		public static Color green => new Color(0, 1, 0);
		public static Color yellow => new Color(1, 0.92156863f, 0.015686275f);
	}

	public static class Mathf
	{
		public static float Abs(float f) => Math.Abs(f);
		public static int FloorToInt(float f) => (int)Math.Floor(f);
		public static int CeilToInt(float f) => (int)Math.Ceiling(f);
		public static float Clamp01(float f) => f < 0 ? 0 : f > 1 ? 1 : f;
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask m) => m.value;
		public static implicit operator LayerMask(int i) => new LayerMask { value = i };
	}

	public struct Bounds
	{
		public Vector3 center, size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
		public Vector3 min => center - size / 2;
		public Vector3 max => center + size / 2;
	}
}
