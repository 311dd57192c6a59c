// Stand-in for the engine's Matrix4x4 (UnityEngine): column vectors, m[row, column].
namespace UnityEngine
{
	public struct Matrix4x4
	{
		public float m00, m10, m20, m30, m01, m11, m21, m31, m02, m12, m22, m32, m03, m13, m23, m33;

		public float this[int row, int column]
		{
			get
			{
				// Unity throws on an index outside 0..3, but here row and column only fold into
				// one number: [4, 0] gives 4 and reads m01, and any sum outside 0..14, such as
				// [-1, 0] or [3, 4], reads m33; the setter folds the same way, so such a write
				// lands in m01 or m33 instead of throwing.
				switch (row + column * 4)
				{
					case 0: return m00; case 1: return m10; case 2: return m20; case 3: return m30;
					case 4: return m01; case 5: return m11; case 6: return m21; case 7: return m31;
					case 8: return m02; case 9: return m12; case 10: return m22; case 11: return m32;
					case 12: return m03; case 13: return m13; case 14: return m23; default: return m33;
				}
			}
			set
			{
				switch (row + column * 4)
				{
					case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break;
					case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break;
					case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break;
					case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; default: m33 = value; break;
				}
			}
		}

		public static Matrix4x4 identity { get { Matrix4x4 m = new Matrix4x4(); m.m00 = m.m11 = m.m22 = m.m33 = 1f; return m; } }

		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			float x = q.x, y = q.y, z = q.z, w = q.w;
			Matrix4x4 m = new Matrix4x4();
			m.m00 = (1f - 2f * (y * y + z * z)) * s.x; m.m01 = 2f * (x * y - w * z) * s.y; m.m02 = 2f * (x * z + w * y) * s.z;
			m.m10 = 2f * (x * y + w * z) * s.x; m.m11 = (1f - 2f * (x * x + z * z)) * s.y; m.m12 = 2f * (y * z - w * x) * s.z;
			m.m20 = 2f * (x * z - w * y) * s.x; m.m21 = 2f * (y * z + w * x) * s.y; m.m22 = (1f - 2f * (x * x + y * y)) * s.z;
			m.m03 = pos.x; m.m13 = pos.y; m.m23 = pos.z; m.m33 = 1f;
			return m;
		}

		public Matrix4x4 inverse
		{
			get
			{
				// Gauss-Jordan elimination with partial pivoting; a singular matrix gives zero.
				float[,] a = new float[4, 8];
				for (int i = 0; i < 4; i++) { for (int j = 0; j < 4; j++) a[i, j] = this[i, j]; a[i, i + 4] = 1f; }
				for (int c = 0; c < 4; c++)
				{
					int p = c;
					for (int i = c + 1; i < 4; i++) if (System.Math.Abs(a[i, c]) > System.Math.Abs(a[p, c])) p = i;
					if (a[p, c] == 0f) return new Matrix4x4();
					for (int j = 0; j < 8; j++) { float t = a[c, j]; a[c, j] = a[p, j]; a[p, j] = t; }
					float d = a[c, c];
					for (int j = 0; j < 8; j++) a[c, j] /= d;
					for (int i = 0; i < 4; i++)
						if (i != c) { float f = a[i, c]; for (int j = 0; j < 8; j++) a[i, j] -= f * a[c, j]; }
				}
				Matrix4x4 r = new Matrix4x4();
				for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) r[i, j] = a[i, j + 4];
				return r;
			}
		}

		public Vector3 MultiplyPoint(Vector3 v)
		{
			float w = 1f / (m30 * v.x + m31 * v.y + m32 * v.z + m33);
			return MultiplyPoint3x4(v) * w;
		}
		public Vector3 MultiplyPoint3x4(Vector3 v)
		{
			return new Vector3(m00 * v.x + m01 * v.y + m02 * v.z + m03, m10 * v.x + m11 * v.y + m12 * v.z + m13, m20 * v.x + m21 * v.y + m22 * v.z + m23);
		}
		public Vector3 MultiplyVector(Vector3 v)
		{
			return new Vector3(m00 * v.x + m01 * v.y + m02 * v.z, m10 * v.x + m11 * v.y + m12 * v.z, m20 * v.x + m21 * v.y + m22 * v.z);
		}

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			Matrix4x4 r = new Matrix4x4();
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++)
					r[i, j] = a[i, 0] * b[0, j] + a[i, 1] * b[1, j] + a[i, 2] * b[2, j] + a[i, 3] * b[3, j];
			return r;
		}
	}
}
