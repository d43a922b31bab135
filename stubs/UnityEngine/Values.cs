// Stand-in for the Unity engine (not Unity's code): vectors, colours, rectangles, bounds, Mathf,
// Random and LayerMask, as the scripts use them.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float p_x, float p_y) { x = p_x; y = p_y; }
		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
		public static float Distance(Vector2 p_a, Vector2 p_b) { return (p_a - p_b).magnitude; }
		public static Vector2 MoveTowards(Vector2 p_current, Vector2 p_target, float p_maxDistanceDelta)
		{
			return Vector3.MoveTowards(p_current, p_target, p_maxDistanceDelta);
		}
		public static Vector2 operator +(Vector2 p_a, Vector2 p_b) { return new Vector2(p_a.x + p_b.x, p_a.y + p_b.y); }
		public static Vector2 operator -(Vector2 p_a, Vector2 p_b) { return new Vector2(p_a.x - p_b.x, p_a.y - p_b.y); }
		public static Vector2 operator *(Vector2 p_a, float p_d) { return new Vector2(p_a.x * p_d, p_a.y * p_d); }
		public static implicit operator Vector3(Vector2 p_v) { return new Vector3(p_v.x, p_v.y, 0); }
		public static implicit operator Vector2(Vector3 p_v) { return new Vector2(p_v.x, p_v.y); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float p_x, float p_y, float p_z) { x = p_x; y = p_y; z = p_z; }
		public Vector3(float p_x, float p_y) { x = p_x; y = p_y; z = 0; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public void Set(float p_x, float p_y, float p_z) { x = p_x; y = p_y; z = p_z; }
		public static float Distance(Vector3 p_a, Vector3 p_b) { return (p_a - p_b).magnitude; }
		public static Vector3 MoveTowards(Vector3 p_current, Vector3 p_target, float p_maxDistanceDelta)
		{
			Vector3 toTarget = p_target - p_current;
			float distance = toTarget.magnitude;
			if (distance <= p_maxDistanceDelta || distance == 0f) return p_target;
			return p_current + toTarget / distance * p_maxDistanceDelta;
		}
		public static Vector3 operator +(Vector3 p_a, Vector3 p_b) { return new Vector3(p_a.x + p_b.x, p_a.y + p_b.y, p_a.z + p_b.z); }
		public static Vector3 operator -(Vector3 p_a, Vector3 p_b) { return new Vector3(p_a.x - p_b.x, p_a.y - p_b.y, p_a.z - p_b.z); }
		public static Vector3 operator *(Vector3 p_a, float p_d) { return new Vector3(p_a.x * p_d, p_a.y * p_d, p_a.z * p_d); }
		public static Vector3 operator /(Vector3 p_a, float p_d) { return new Vector3(p_a.x / p_d, p_a.y / p_d, p_a.z / p_d); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public static Quaternion identity { get { return new Quaternion { w = 1 }; } }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float p_r, float p_g, float p_b, float p_a) { r = p_r; g = p_g; b = p_b; a = p_a; }
		public Color(float p_r, float p_g, float p_b) : this(p_r, p_g, p_b, 1f) { }
		public static Color white { get { return new Color(1, 1, 1); } }
		public static Color red { get { return new Color(1, 0, 0); } }
		public static Color green { get { return new Color(0, 1, 0); } }
		public static Color blue { get { return new Color(0, 0, 1); } }
		public static Color yellow { get { return new Color(1, 0.92f, 0.016f); } }
		public static Color cyan { get { return new Color(0, 1, 1); } }
		public static Color magenta { get { return new Color(1, 0, 1); } }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float p_x, float p_y, float p_width, float p_height) { x = p_x; y = p_y; width = p_width; height = p_height; }
		public float xMax { get { return x + width; } }
		public float yMax { get { return y + height; } }
	}

	public struct Bounds
	{
		public Vector3 min, max;
		/// <summary>
		/// Takes the corners min and max in this stub, while Unity's constructor takes a center and
		/// a size: (0,0,0) and (2,2,2) span 0 to 2 here but -1 to 1 in Unity.
		/// </summary>
		public Bounds(Vector3 p_min, Vector3 p_max) { min = p_min; max = p_max; }
		public Vector3 center { get { return (min + max) / 2f; } }
		public Vector3 size { get { return max - min; } }
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask p_mask) { return p_mask.value; }
		public static implicit operator LayerMask(int p_value) { return new LayerMask { value = p_value }; }
	}

	public static class Mathf
	{
		public static float Abs(float p_f) { return Math.Abs(p_f); }
		/// <summary>
		/// An empty argument list throws here, where Unity's Mathf.Min returns 0.
		/// </summary>
		public static float Min(params float[] p_values) { float min = p_values[0]; foreach (float v in p_values) min = Math.Min(min, v); return min; }
		public static float Clamp(float p_value, float p_min, float p_max) { return p_value < p_min ? p_min : p_value > p_max ? p_max : p_value; }
		public static float Lerp(float p_a, float p_b, float p_t) { return p_a + (p_b - p_a) * Clamp(p_t, 0f, 1f); }
		public static float SmoothStep(float p_from, float p_to, float p_t)
		{
			p_t = Clamp(p_t, 0f, 1f);
			p_t = -2f * p_t * p_t * p_t + 3f * p_t * p_t;
			return p_to * p_t + p_from * (1f - p_t);
		}
		public static bool Approximately(float p_a, float p_b)
		{
			return Math.Abs(p_b - p_a) < Math.Max(1E-06f * Math.Max(Math.Abs(p_a), Math.Abs(p_b)), float.Epsilon * 8f);
		}
		public static int FloorToInt(float p_f) { return (int)Math.Floor(p_f); }
		public static int CeilToInt(float p_f) { return (int)Math.Ceiling(p_f); }
	}

	public static class Random
	{
		static System.Random s_random = new System.Random();
		/// <summary>
		/// The seed goes to System.Random, so a given seed yields other numbers than it does in
		/// Unity.
		/// </summary>
		public static void InitState(int p_seed) { s_random = new System.Random(p_seed); }
		// Int bounds: max exclusive.
		public static int Range(int p_min, int p_max) { return p_max <= p_min ? p_min : s_random.Next(p_min, p_max); }
		/// <summary>
		/// NextDouble stays below 1, so apart from rounding the max is never drawn here, but
		/// Unity's float Range includes it.
		/// </summary>
		public static float Range(float p_min, float p_max) { return p_min + (float)s_random.NextDouble() * (p_max - p_min); }
	}
}
