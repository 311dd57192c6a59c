// Stand-in for the engine's Renderer, MeshRenderer, SkinnedMeshRenderer, MeshFilter and Mesh (UnityEngine): hold values, draw nothing.
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true, castShadows = true, receiveShadows = true;
		Material[] m_materials = new Material[0];
		bool[] m_own = new bool[0];	// slot holds this renderer's own material (made on first get, or set through material/materials)

		public Material[] sharedMaterials
		{
			get { return (Material[])m_materials.Clone(); }
			set { m_materials = value == null ? new Material[0] : (Material[])value.Clone(); m_own = new bool[m_materials.Length]; }
		}
		public Material sharedMaterial
		{
			get { return m_materials.Length > 0 ? m_materials[0] : null; }
			set { if (m_materials.Length == 0) sharedMaterials = new Material[1]; m_materials[0] = value; m_own[0] = false; }
		}
		public Material material
		{
			get { return m_materials.Length > 0 ? Own(0) : null; }
			set { sharedMaterial = value; m_own[0] = true; }
		}
		public Material[] materials
		{
			get { for (int i = 0; i < m_materials.Length; i++) Own(i); return (Material[])m_materials.Clone(); }
			set { sharedMaterials = value; for (int i = 0; i < m_own.Length; i++) m_own[i] = true; }
		}
		Material Own(int i)
		{
			// The copy comes from Instantiate, so its name ends in "(Clone)", where Unity names a
			// renderer's own material with " (Instance)".
			if (!m_own[i] && m_materials[i] != null) m_materials[i] = Instantiate(m_materials[i]);
			m_own[i] = true;
			return m_materials[i];
		}

		/// World box: a TextMesh's text, else the mesh's bounds through the transform.
		public virtual Bounds bounds
		{
			get
			{
				TextMesh t = GetComponent<TextMesh>();
				if (t != null) return t.LocalBounds(out Vector3 c, out Vector3 s) ? ToWorld(transform, c, s) : new Bounds(transform.position, Vector3.zero);
				MeshFilter f = GetComponent<MeshFilter>();
				return MeshBounds(f != null ? f.sharedMesh : null);
			}
		}
		internal Bounds MeshBounds(Mesh m) { return m == null ? new Bounds(transform.position, Vector3.zero) : ToWorld(transform, m.bounds.center, m.bounds.size); }

		/// The axis-aligned world box around a local box.
		internal static Bounds ToWorld(Transform t, Vector3 center, Vector3 size)
		{
			Vector3 min = Vector3.zero, max = Vector3.zero;
			Matrix4x4 m = t.localToWorldMatrix;
			for (int i = 0; i < 8; i++)
			{
				Vector3 p = m.MultiplyPoint3x4(center + new Vector3(size.x * ((i & 1) - 0.5f), size.y * (((i >> 1) & 1) - 0.5f), size.z * (((i >> 2) & 1) - 0.5f)));
				if (i == 0) { min = max = p; continue; }
				min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
				max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
			}
			return new Bounds((min + max) * 0.5f, max - min);
		}

		internal override void OnCloned(Component original)
		{
			m_materials = (Material[])m_materials.Clone();
			m_own = new bool[m_materials.Length];
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Transform[] bones = new Transform[0];
		public bool updateWhenOffscreen;
		public Mesh sharedMesh;
		/// <summary>
		/// Only the mesh's bounds through this renderer's transform: bones and updateWhenOffscreen
		/// play no part, while Unity can compute the box from the skinned pose.
		/// </summary>
		public override Bounds bounds { get { return MeshBounds(sharedMesh); } }
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	public class Mesh : Object
	{
		Vector3[] m_vertices = new Vector3[0];
		/// <summary>
		/// Plain fields here: setting triangles or colors never checks indices or lengths against
		/// the vertices, and setting triangles does not recalculate bounds, both of which Unity's
		/// setters do.
		/// </summary>
		public int[] triangles = new int[0];
		public Color[] colors = new Color[0];
		public Bounds bounds;

		public Vector3[] vertices { get { return (Vector3[])m_vertices.Clone(); } set { m_vertices = value ?? new Vector3[0]; RecalculateBounds(); } }
		public int vertexCount { get { return m_vertices.Length; } }

		public void RecalculateBounds()
		{
			if (m_vertices.Length == 0) { bounds = new Bounds(); return; }
			Vector3 min = m_vertices[0], max = m_vertices[0];
			foreach (Vector3 p in m_vertices)
			{
				min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
				max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
			}
			bounds = new Bounds((min + max) * 0.5f, max - min);
		}

		protected internal override Object CloneAsset()
		{
			Mesh m = (Mesh)base.CloneAsset();
			m.m_vertices = (Vector3[])m_vertices.Clone();
			m.triangles = (int[])triangles.Clone();
			m.colors = (Color[])colors.Clone();
			return m;
		}
	}
}
