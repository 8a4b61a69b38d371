// Stand-in for the Unity engine, which can't be had here: its maths, rotations by System.Numerics.
using System;
using N = System.Numerics;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 right => new Vector3(1, 0, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public static Vector3 back => new Vector3(0, 0, -1);

		public float this[int index]
		{
			get { return index == 0 ? x : index == 1 ? y : z; }
			set { if (index == 0) x = value; else if (index == 1) y = value; else z = value; }
		}

		public float sqrMagnitude => Dot(this, this);
		public float magnitude => (float)Math.Sqrt(sqrMagnitude);
		public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : zero;

		public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => a * d;

		internal N.Vector3 numerics => new N.Vector3(x, y, z);
		internal static Vector3 From(N.Vector3 v) => new Vector3(v.X, v.Y, v.Z);

		public override string ToString() => FormattableString.Invariant($"({x:0.00}, {y:0.00}, {z:0.00})");
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		/// <summary>Degrees, applied as Unity does: Z, then X, then Y.</summary>
		public static Quaternion Euler(float x, float y, float z) => Axis(Vector3.up, y) * Axis(Vector3.right, x) * Axis(Vector3.forward, z);
		public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 z = forward.normalized, x = Vector3.Cross(upwards, z).normalized, y = Vector3.Cross(z, x);
			return From(N.Quaternion.CreateFromRotationMatrix(new N.Matrix4x4(x.x, x.y, x.z, 0, y.x, y.y, y.z, 0, z.x, z.y, z.z, 0, 0, 0, 0, 1)));
		}

		public static Quaternion operator *(Quaternion a, Quaternion b) => From(a.numerics * b.numerics);
		public static Vector3 operator *(Quaternion q, Vector3 v) => Vector3.From(N.Vector3.Transform(v.numerics, q.numerics));

		static Quaternion Axis(Vector3 axis, float degrees) => From(N.Quaternion.CreateFromAxisAngle(axis.numerics, degrees * (float)Math.PI / 180));
		internal N.Quaternion numerics => new N.Quaternion(x, y, z, w);
		static Quaternion From(N.Quaternion q) => new Quaternion(q.X, q.Y, q.Z, q.W);
	}

	public struct Matrix4x4
	{
		N.Matrix4x4 matrix;

		public static Matrix4x4 identity => new Matrix4x4 { matrix = N.Matrix4x4.Identity };

		public static Matrix4x4 TRS(Vector3 position, Quaternion rotation, Vector3 scale) => new Matrix4x4
		{
			matrix = N.Matrix4x4.CreateScale(scale.numerics) * N.Matrix4x4.CreateFromQuaternion(rotation.numerics) * N.Matrix4x4.CreateTranslation(position.numerics)
		};

		public Vector3 MultiplyPoint(Vector3 point) => Vector3.From(N.Vector3.Transform(point.numerics, matrix));
	}

	/// <summary>Labels are placed by their corner alone.</summary>
	public struct Rect
	{
		public float x, y;

		/// <summary>
		/// Width and height are dropped here, unlike Unity's Rect, which keeps them.
		/// </summary>
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; }
	}

	/// <summary>Nothing is drawn in colour.</summary>
	public struct Color
	{
		/// <summary>
		/// An all-zero colour here, not Unity's opaque red.
		/// </summary>
		public static Color red => new Color();
	}

	public static class Mathf
	{
		/// <summary>1 for zero, as in Unity.</summary>
		public static float Sign(float f) => f >= 0 ? 1 : -1;
		public static float Abs(float f) => Math.Abs(f);
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		/// <summary>
		/// Reseeds System.Random, so a seed gives other numbers than the same seed would in Unity.
		/// </summary>
		public static int seed { set { random = new System.Random(value); } }
		/// <summary>max left out, as in Unity.</summary>
		public static int Range(int min, int max) => random.Next(min, max);
		/// <summary>max included, as in Unity.</summary>
		public static float Range(float min, float max) => min + (max - min) * (random.Next(16777217) / 16777216f);
	}
}
