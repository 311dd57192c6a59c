// Stand-in for the engine's Vector2 (UnityEngine).
using System;

namespace UnityEngine
{
	/// <summary>
	/// Two-float vector with clamped interpolation, stepping and length clamping; it converts to
	/// and from Vector3 by zeroing or dropping z, and == allows a small squared-distance tolerance
	/// while Equals is exact.
	/// </summary>
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public float sqrMagnitude { get { return x * x + y * y; } }
		public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }

		public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
		{
			t = t < 0f ? 0f : t > 1f ? 1f : t;
			return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
		}
		public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta)
		{
			Vector2 d = target - current;
			float m = d.magnitude;
			return m <= maxDistanceDelta || m == 0f ? target : current + d / m * maxDistanceDelta;
		}

		public static Vector2 ClampMagnitude(Vector2 vector, float maxLength)
		{
			return vector.sqrMagnitude > maxLength * maxLength ? vector / vector.magnitude * maxLength : vector;
		}

		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator -(Vector2 a) { return new Vector2(-a.x, -a.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator *(float d, Vector2 a) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
		public static bool operator ==(Vector2 a, Vector2 b) { return (a - b).sqrMagnitude < 9.999999E-11f; }
		public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }

		public override bool Equals(object o) { return o is Vector2 v && x.Equals(v.x) && y.Equals(v.y); }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2; }
		public override string ToString() { return string.Format("({0:F1}, {1:F1})", x, y); }
	}
}
