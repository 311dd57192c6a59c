// Stand-in for the engine's Transform (UnityEngine): hierarchy, local and world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps a tree of local position, rotation and scale, and works out world values by walking up
	/// the parents and composing TRS matrices and rotations; setting parent keeps the world pose,
	/// as Unity's parent setter does.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		internal Transform() { }

		public Transform parent
		{
			get { return m_parent; }
			set
			{
				if (m_parent == value) return;
				Vector3 p = position; Quaternion r = rotation; Vector3 s = lossyScale;
				if (m_parent != null) m_parent.m_children.Remove(this);
				m_parent = value;
				if (value != null) value.m_children.Add(this);
				position = p; rotation = r;
				Vector3 ps = value == null ? Vector3.one : value.lossyScale;
				localScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
			}
		}
		static float Div(float a, float b) { return b == 0 ? a : a / b; }
		public Transform root { get { return m_parent == null ? this : m_parent.root; } }

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 m = Matrix4x4.TRS(localPosition, localRotation, localScale);
				return m_parent == null ? m : m_parent.localToWorldMatrix * m;
			}
		}
		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		public Vector3 position
		{
			get { return m_parent == null ? localPosition : m_parent.TransformPoint(localPosition); }
			set { localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return m_parent == null ? localRotation : m_parent.rotation * localRotation; }
			set { localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value.x, value.y, value.z); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value.x, value.y, value.z); } }
		/// <summary>
		/// Multiplies the scales axis by axis and ignores rotation, so under a rotated, unevenly
		/// scaled parent this can differ from Unity, whose lossyScale takes the rotation into
		/// account.
		/// </summary>
		public Vector3 lossyScale
		{
			get
			{
				if (m_parent == null) return localScale;
				Vector3 p = m_parent.lossyScale;
				return new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
			}
		}
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p) { return localToWorldMatrix.MultiplyPoint3x4(p); }
		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
		public Vector3 InverseTransformPoint(Vector3 p) { return worldToLocalMatrix.MultiplyPoint3x4(p); }
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

		public void LookAt(Transform target) { LookAt(target.position); }
		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 0) rotation = Quaternion.LookRotation(d);
		}
		public void Rotate(float x, float y, float z) { localRotation = localRotation * Quaternion.Euler(x, y, z); }
		public void Translate(Vector3 d) { position = position + TransformDirection(d); }

		public int childCount { get { return m_children.Count; } }
		public Transform GetChild(int i) { return m_children[i]; }
		public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }
		public Transform FindChild(string path) { return Find(path); }
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.m_children) if (c.gameObject.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.m_parent) if (t == p) return true; return false; }
	}
}
