// Stand-in for the engine's Bounds, Ray and Plane (UnityEngine).
namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 center, extents;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
		public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}

	public struct Plane
	{
		public Vector3 normal;
		public float distance;
		public Plane(Vector3 inNormal, Vector3 inPoint) { normal = inNormal.normalized; distance = -Vector3.Dot(normal, inPoint); }

		// True when the ray hits the plane in front of its origin; enter is the distance along the ray.
		public bool Raycast(Ray ray, out float enter)
		{
			float vd = Vector3.Dot(ray.direction, normal), nd = -Vector3.Dot(ray.origin, normal) - distance;
			if (System.Math.Abs(vd) < 1E-06f) { enter = 0f; return false; }
			enter = nd / vd;
			return enter > 0f;
		}
	}
}
