// Stand-in for the Unity engine, not the engine: vectors, rotations and colours.
using System;
using N = System.Numerics;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero => new(0, 0, 0);
		public static Vector3 one => new(1, 1, 1);
		public static Vector3 up => new(0, 1, 0);
		public static Vector3 down => new(0, -1, 0);
		public static Vector3 left => new(-1, 0, 0);
		public static Vector3 right => new(1, 0, 0);
		public static Vector3 back => new(0, 0, -1);

		public float magnitude => (float)Math.Sqrt(Dot(this, this));
		public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
		internal N.Vector3 Num => new N.Vector3(x, y, z);

		public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float f) => new(a.x * f, a.y * f, a.z * f);
		public static Vector3 operator /(Vector3 a, float f) => new(a.x / f, a.y / f, a.z / f);
		public static bool operator ==(Vector3 a, Vector3 b) => Dot(a - b, a - b) < 1e-10f;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
		public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";

		internal static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

		public static float Angle(Vector3 a, Vector3 b) {
			float d = a.magnitude * b.magnitude;
			return d < 1e-15f ? 0 : (float)(Math.Acos(Math.Clamp(Dot(a, b) / d, -1, 1)) * 180 / Math.PI);
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
	}

	public struct Quaternion {
		const float Deg = (float)Math.PI / 180;
		internal N.Quaternion q;

		Quaternion(N.Quaternion q) { this.q = q; }

		public static Quaternion identity => new(N.Quaternion.Identity);

		internal static Quaternion AngleAxis(float degrees, Vector3 axis) =>
			new Quaternion(N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(axis.Num), degrees * Deg));

		internal static Quaternion Inverse(Quaternion a) => new(N.Quaternion.Inverse(a.q));

		// About z, then x, then y, as in Unity.
		public static Quaternion Euler(float x, float y, float z) => new(N.Quaternion.CreateFromYawPitchRoll(y * Deg, x * Deg, z * Deg));

		public static Quaternion FromToRotation(Vector3 from, Vector3 to) {
			N.Vector3 a = N.Vector3.Normalize(from.Num), b = N.Vector3.Normalize(to.Num), axis = N.Vector3.Cross(a, b);
			float dot = Math.Clamp(N.Vector3.Dot(a, b), -1, 1);
			if (axis.Length() < 1e-6f) {
				if (dot > 0) {
					return identity;
				}
				axis = N.Vector3.Cross(a, Math.Abs(a.X) < 0.9f ? N.Vector3.UnitX : N.Vector3.UnitY);
			}
			return new Quaternion(N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(axis), (float)Math.Acos(dot)));
		}

		public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => new(N.Quaternion.Lerp(a.q, b.q, Math.Clamp(t, 0, 1)));

		public static Quaternion operator *(Quaternion a, Quaternion b) => new(a.q * b.q);

		public static Vector3 operator *(Quaternion a, Vector3 v) {
			N.Vector3 r = N.Vector3.Transform(v.Num, a.q);
			return new Vector3(r.X, r.Y, r.Z);
		}
	}

	public struct Color {
		public float r, g, b, a;

		public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1; }

		public static Color white => new(1, 1, 1);
		public static Color black => new(0, 0, 0);
		public static Color red => new(1, 0, 0);
		public static Color green => new(0, 1, 0);

		/// <summary>
		/// Components print in default number format, such as RGBA(1, 0, 0, 1), unlike Unity, which
		/// prints three decimals.
		/// </summary>
		public override string ToString() => $"RGBA({r}, {g}, {b}, {a})";
	}

	public struct Rect {
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

		public bool Contains(Vector3 p) => p.x >= x && p.x < x + width && p.y >= y && p.y < y + height;
	}

	public static class Random {
		static readonly System.Random s_random = new System.Random();

		/// <summary>
		/// The maximum is never returned here, unlike Unity, whose float Range includes it.
		/// </summary>
		public static float Range(float min, float max) => min + (float)s_random.NextDouble() * (max - min);

		/// <summary>
		/// Random Euler angles do not give evenly spread rotations, unlike Unity's rotation, which
		/// is uniform.
		/// </summary>
		public static Quaternion rotation => Quaternion.Euler(Range(0, 360), Range(0, 360), Range(0, 360));
	}
}
