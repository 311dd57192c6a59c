// Stand-in for the engine's Camera (UnityEngine): holds its settings and draws nothing; real projection maths.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		static readonly List<Camera> s_all = new List<Camera>();

		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public int cullingMask = -1;
		public float nearClipPlane = 0.3f, farClipPlane = 1000f, fieldOfView = 60f, orthographicSize = 5f;
		public bool orthographic;
		public RenderTexture targetTexture;

		public float fov { get { return fieldOfView; } set { fieldOfView = value; } }
		float pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		float pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
		public float aspect { get { return pixelWidth / pixelHeight; } }

		/// Enabled cameras of active scene objects, in the order they were made.
		public static Camera[] allCameras { get { return s_all.FindAll(c => c.isActiveAndEnabled).ToArray(); } }

		/// No tags here: the first enabled camera that is not the GUI camera (layer 30, culling 1 << 30), else any.
		public static Camera mainCamera
		{
			get
			{
				Camera any = null;
				foreach (Camera c in s_all)
				{
					if (!c.isActiveAndEnabled) continue;
					if (c.gameObject.layer != 30 && c.cullingMask != 1 << 30) return c;
					if (any == null) any = c;
				}
				return any;
			}
		}

		internal override void OnAddedToGameObject() { if (!gameObject.isPrefab && !s_all.Contains(this)) s_all.Add(this); }
		internal override void OnRemoved() { s_all.Remove(this); }

		public void Render() { gameObject.SendToBehaviours("OnPostRender"); }
		public void ResetAspect() { }
		public void ResetProjectionMatrix() { }
		public void ResetReplacementShader() { }
		public void ResetWorldToCameraMatrix() { }

		// Half height of the view at distance z in front of the camera.
		float HalfHeight(float z) { return orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = HalfHeight(l.z), w = h * aspect;
			return new Vector3(l.x / w * 0.5f + 0.5f, l.y / h * 0.5f + 0.5f, l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = HalfHeight(v.z), w = h * aspect;
			return transform.position + transform.rotation * new Vector3((v.x * 2f - 1f) * w, (v.y * 2f - 1f) * h, v.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z)); }

		internal Ray ScreenPointToRay(Vector3 s)
		{
			Vector3 o = ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane));
			return new Ray(o, orthographic ? transform.forward : o - transform.position);
		}
	}
}
