// Stand-in for the engine's Quaternion (UnityEngine): left-handed, Y up, Euler order Z, X, Y.
using System;

namespace UnityEngine
{
	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		public static Quaternion Euler(float x, float y, float z)
		{
			double hx = x * Mathf.Deg2Rad * 0.5, hy = y * Mathf.Deg2Rad * 0.5, hz = z * Mathf.Deg2Rad * 0.5;
			Quaternion qx = new Quaternion((float)Math.Sin(hx), 0f, 0f, (float)Math.Cos(hx));
			Quaternion qy = new Quaternion(0f, (float)Math.Sin(hy), 0f, (float)Math.Cos(hy));
			Quaternion qz = new Quaternion(0f, 0f, (float)Math.Sin(hz), (float)Math.Cos(hz));
			return qy * qx * qz;
		}

		// Degrees in 0..360, inverse of Euler.
		public Vector3 eulerAngles
		{
			get
			{
				Matrix4x4 m = Matrix4x4.TRS(Vector3.zero, this, Vector3.one);
				float s = -m.m12, ex, ey, ez;
				if (s >= 0.99999f || s <= -0.99999f)
				{
					ex = s > 0f ? 90f : -90f; ez = 0f;
					ey = (float)Math.Atan2(-m.m20, m.m00) * Mathf.Rad2Deg;
				}
				else
				{
					ex = (float)Math.Asin(s) * Mathf.Rad2Deg;
					ey = (float)Math.Atan2(m.m02, m.m22) * Mathf.Rad2Deg;
					ez = (float)Math.Atan2(m.m10, m.m11) * Mathf.Rad2Deg;
				}
				return new Vector3(Wrap(ex), Wrap(ey), Wrap(ez));
			}
		}
		static float Wrap(float a) { a %= 360f; if (a < 0f) a += 360f; return a >= 360f ? 0f : a + 0f; }

		public static Quaternion LookRotation(Vector3 forward) { return LookRotation(forward, Vector3.up); }
		public static Quaternion LookRotation(Vector3 forward, Vector3 up)
		{
			// A near-zero forward gives identity without a message here; Unity also returns
			// identity but logs that the viewing vector is zero.
			if (forward.sqrMagnitude < 1E-10f) return identity;
			Vector3 f = forward.normalized, r = Vector3.Cross(up, f);
			if (r.sqrMagnitude < 1E-10f) r = Vector3.Cross(Math.Abs(f.z) < 0.9f ? Vector3.forward : Vector3.right, f);
			r.Normalize();
			Vector3 u = Vector3.Cross(f, r);
			float m00 = r.x, m11 = u.y, m22 = f.z, t = m00 + m11 + m22;
			Quaternion q;
			if (t > 0f) { float s = (float)Math.Sqrt(t + 1f) * 2f; q = new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, 0.25f * s); }
			else if (m00 > m11 && m00 > m22) { float s = (float)Math.Sqrt(1f + m00 - m11 - m22) * 2f; q = new Quaternion(0.25f * s, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s); }
			else if (m11 > m22) { float s = (float)Math.Sqrt(1f + m11 - m00 - m22) * 2f; q = new Quaternion((u.x + r.y) / s, 0.25f * s, (f.y + u.z) / s, (f.x - r.z) / s); }
			else { float s = (float)Math.Sqrt(1f + m22 - m00 - m11) * 2f; q = new Quaternion((f.x + r.z) / s, (f.y + u.z) / s, 0.25f * s, (r.y - u.x) / s); }
			return q;
		}

		public static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }
		public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			t = t < 0f ? 0f : t > 1f ? 1f : t;
			float d = Dot(a, b);
			if (d < 0f) { d = -d; b = new Quaternion(-b.x, -b.y, -b.z, -b.w); }
			float ka, kb;
			if (d > 0.9995f) { ka = 1f - t; kb = t; }
			else
			{
				double th = Math.Acos(d), s = Math.Sin(th);
				ka = (float)(Math.Sin((1 - t) * th) / s); kb = (float)(Math.Sin(t * th) / s);
			}
			Quaternion q = new Quaternion(a.x * ka + b.x * kb, a.y * ka + b.y * kb, a.z * ka + b.z * kb, a.w * ka + b.w * kb);
			float n = (float)Math.Sqrt(Dot(q, q));
			return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}
		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3(q.x, q.y, q.z), t = Vector3.Cross(u, v) * 2f;
			return v + t * q.w + Vector3.Cross(u, t);
		}
		public static bool operator ==(Quaternion a, Quaternion b) { return Dot(a, b) > 0.999999f; }
		public static bool operator !=(Quaternion a, Quaternion b) { return !(a == b); }

		public override bool Equals(object o) { return o is Quaternion q && x == q.x && y == q.y && z == q.z && w == q.w; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2 ^ w.GetHashCode() >> 1; }
		public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
	}
}
