// Stand-in for the engine's Vector3 (UnityEngine).
using System;

namespace UnityEngine
{
	/// <summary>
	/// Three-float vector with arithmetic, products and interpolation; == allows a squared-distance
	/// tolerance while Equals is exact, and Normalize turns any length under 1E-05 into zero.
	/// </summary>
	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) { this.x = x; this.y = y; z = 0f; }

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }

		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }
		public Vector3 normalized { get { Vector3 v = this; v.Normalize(); return v; } }
		public void Normalize() { float m = magnitude; this = m > 1E-05f ? this / m : zero; }

		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
		/// <summary>
		/// A zero vector normalizes to zero here, so the dot is 0 and the angle comes out as 90,
		/// whereas Unity returns 0 when either vector is near zero.
		/// </summary>
		public static float Angle(Vector3 from, Vector3 to)
		{
			float d = Dot(from.normalized, to.normalized);
			return (float)Math.Acos(d < -1f ? -1f : d > 1f ? 1f : d) * Mathf.Rad2Deg;
		}
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = t < 0f ? 0f : t > 1f ? 1f : t;
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}
		// Interpolates direction by angle and length linearly.
		public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
		{
			t = t < 0f ? 0f : t > 1f ? 1f : t;
			float ma = a.magnitude, mb = b.magnitude;
			if (ma < 1E-05f || mb < 1E-05f) return Lerp(a, b, t);
			Vector3 na = a / ma, nb = b / mb;
			float d = Dot(na, nb);
			if (d > 0.9995f) return Lerp(na, nb, t).normalized * (ma + (mb - ma) * t);
			Vector3 perp = nb - na * d;
			if (perp.sqrMagnitude < 1E-10f)
			{
				perp = Cross(na, Math.Abs(na.x) < 0.9f ? right : up);
				d = -1f;
			}
			float th = (float)Math.Acos(d < -1f ? -1f : d) * t;
			Vector3 dir = na * (float)Math.Cos(th) + perp.normalized * (float)Math.Sin(th);
			return dir * (ma + (mb - ma) * t);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 9.999999E-11f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

		public override bool Equals(object o) { return o is Vector3 v && x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z); }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2; }
		public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}
}
