// Stand-in for the Unity engine's value types (Unity 4 API), only the members the game's scripts
// call: the engine itself can't be had here.
using System;

namespace UnityEngine {
	/// <summary>
	/// Vector, rotation, colour and rectangle values with maths and random helpers, as record
	/// structs whose == compares every field exactly, whereas Unity's Vector3 and Quaternion ==
	/// accept values within a small tolerance.
	/// </summary>
	public record struct Vector2 (float x, float y) {
		public static implicit operator Vector2 (Vector3 v) => new Vector2(v.x, v.y);
		public static implicit operator Vector3 (Vector2 v) => new Vector3(v.x, v.y, 0);
	}

	public record struct Vector3 (float x, float y, float z) {
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		internal float magnitude => MathF.Sqrt(x * x + y * y + z * z);
		internal static Vector3 Cross (Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

		// The direction turns spherically, the length is interpolated; t is clamped to 0..1.
		public static Vector3 Slerp (Vector3 a, Vector3 b, float t) {
			t = Math.Clamp(t, 0, 1);
			float ma = a.magnitude, mb = b.magnitude;
			if (ma == 0 || mb == 0) return a + (b - a) * t;
			Vector3 da = a * (1 / ma), db = b * (1 / mb);
			float angle = MathF.Acos(Math.Clamp(da.x * db.x + da.y * db.y + da.z * db.z, -1, 1));
			Vector3 dir = MathF.Sin(angle) < 1e-5f ? da + (db - da) * t
				: (da * MathF.Sin((1 - t) * angle) + db * MathF.Sin(t * angle)) * (1 / MathF.Sin(angle));
			return dir * ((ma + (mb - ma) * t) / dir.magnitude);
		}
	}

	public record struct Quaternion (float x, float y, float z, float w) {
		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		internal static Quaternion AngleAxis (float degrees, Vector3 axis) {
			float half = degrees * MathF.PI / 360, s = MathF.Sin(half) / axis.magnitude;
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, MathF.Cos(half));
		}

		internal static Quaternion Inverse (Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

		// Turned about z, then x, then y, as the engine does.
		public static Quaternion Euler (float x, float y, float z) =>
			AngleAxis(y, new Vector3(0, 1, 0)) * AngleAxis(x, new Vector3(1, 0, 0)) * AngleAxis(z, new Vector3(0, 0, 1));

		public static Quaternion operator * (Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
			a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator * (Quaternion q, Vector3 v) {
			Vector3 u = new Vector3(q.x, q.y, q.z), t = Vector3.Cross(u, v) * 2;
			return v + t * q.w + Vector3.Cross(u, t);
		}
	}

	public record struct Color (float r, float g, float b, float a) {
		public Color (float r, float g, float b) : this(r, g, b, 1) {}
		public static Color white => new Color(1, 1, 1, 1);
	}

	public record struct Rect (float x, float y, float width, float height);

	public static class Mathf {
		public static int FloorToInt (float f) => (int)MathF.Floor(f);
		public static float Repeat (float t, float length) => t - MathF.Floor(t / length) * length;
		public static float Sin (float f) => MathF.Sin(f);
		public static float Abs (float f) => MathF.Abs(f);
		public static int Abs (int value) => Math.Abs(value);
	}

	public static class Random {
		static System.Random generator = new System.Random();
		public static int seed { set { generator = new System.Random(value); } }
		public static int Range (int min, int max) => min >= max ? min : generator.Next(min, max);
		/// <summary>
		/// NextDouble stays below 1, so this never returns max; Unity's float Range can return max.
		/// </summary>
		public static float Range (float min, float max) => min + (float)generator.NextDouble() * (max - min);
	}
}
