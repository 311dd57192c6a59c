// Stand-in for the engine's physics (UnityEngine): Rigidbody, colliders as simple shapes, collisions, casts; plain, no engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
	}

	public class Collision
	{
		public Collider collider;
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	/// A collider's world shape: a sphere swept along a segment (a, b, r), or an axis-aligned box.
	internal struct Shape
	{
		public bool box;
		public Vector3 a, b, min, max;
		public float r;
		public static Shape Capsule(Vector3 a, Vector3 b, float r) { return new Shape { a = a, b = b, r = r }; }
		public static Shape Box(Bounds bb) { return new Shape { box = true, min = bb.min, max = bb.max }; }
		public Shape Moved(Vector3 d) { Shape s = this; s.a += d; s.b += d; s.min += d; s.max += d; return s; }
		public void Box(out Vector3 lo, out Vector3 hi)
		{
			if (box) { lo = min; hi = max; return; }
			Vector3 r3 = Vector3.one * r;
			lo = new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z)) - r3;
			hi = new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z)) + r3;
		}
	}

	public class Rigidbody : Component
	{
		internal static readonly List<Rigidbody> s_all = new List<Rigidbody>();
		public Vector3 velocity;
		public bool useGravity = true, freezeRotation;
		public float drag, mass = 1f;
		internal Vector3 m_force;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		/// Acts for one of the engine's fixed time steps (0.02 s), at the next physics step.
		public void AddForce(Vector3 force) { m_force += force; }

		/// Would this body's colliders hit something moving distance along direction? Triggers are not hit.
		public bool SweepTest(Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			bool any = false;
			Vector3 dir = direction.normalized;
			foreach (Collider c in GetComponents<Collider>())
			{
				if (!c.live || c.isTrigger) continue;
				foreach (Collider o in Collider.s_all.ToArray())
				{
					float at;
					if (!o.live || o.isTrigger || o.attachedRigidbody == this || Physics.Ignored(c, o)) continue;
					if (Physics.Sweep(c.shape, dir, distance, o.shape, out at) && (!any || at < hitInfo.distance))
					{
						hitInfo = new RaycastHit { collider = o, distance = at, point = transform.position + dir * at };
						any = true;
					}
				}
			}
			return any;
		}

		internal override void OnAddedToGameObject() { if (!gameObject.isPrefab && !s_all.Contains(this)) s_all.Add(this); }
		internal override void OnRemoved() { s_all.Remove(this); }
	}

	public class Collider : Component
	{
		internal static readonly List<Collider> s_all = new List<Collider>();
		public bool enabled = true, isTrigger;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody r = t.GetComponent<Rigidbody>();
					if (r != null) return r;
				}
				return null;
			}
		}
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		internal virtual Shape shape { get { return Shape.Box(bounds); } }
		internal bool live { get { return enabled && !m_destroyed && gameObject.activeInHierarchy; } }
		internal bool Raycast(Ray ray, out float dist) { return Physics.RayShape(ray, shape, 1e5f, out dist); }
		internal float scale { get { Vector3 s = transform.lossyScale; return Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }

		internal override void OnAddedToGameObject() { if (!gameObject.isPrefab && !s_all.Contains(this)) s_all.Add(this); }
		internal override void OnRemoved() { s_all.Remove(this); }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero, size = Vector3.one;
		public override Bounds bounds { get { return Renderer.ToWorld(transform, center, size); } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public override Bounds bounds { get { Shape s = shape; return new Bounds(s.a, Vector3.one * (2f * s.r)); } }
		internal override Shape shape { get { Vector3 c = transform.TransformPoint(center); return Shape.Capsule(c, c, radius * scale); } }
	}

	/// Upright (along the local y axis).
	public class CapsuleCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f, height = 2f;
		public override Bounds bounds
		{
			get
			{
				Shape s = shape;
				Vector3 min = new Vector3(Math.Min(s.a.x, s.b.x), Math.Min(s.a.y, s.b.y), Math.Min(s.a.z, s.b.z)) - Vector3.one * s.r;
				Vector3 max = new Vector3(Math.Max(s.a.x, s.b.x), Math.Max(s.a.y, s.b.y), Math.Max(s.a.z, s.b.z)) + Vector3.one * s.r;
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}
		internal override Shape shape
		{
			get
			{
				Vector3 half = Vector3.up * Math.Max(0f, height * 0.5f - radius);
				Vector3 s = transform.lossyScale;
				return Shape.Capsule(transform.TransformPoint(center + half), transform.TransformPoint(center - half), radius * Math.Max(Math.Abs(s.x), Math.Abs(s.z)));
			}
		}
	}

	/// The mesh's bounds as a box.
	public class MeshCollider : Collider
	{
		public override Bounds bounds
		{
			get
			{
				MeshFilter f = GetComponent<MeshFilter>();
				Mesh m = f != null ? f.sharedMesh : null;
				return m == null ? base.bounds : Renderer.ToWorld(transform, m.bounds.center, m.bounds.size);
			}
		}
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		const float Bounce = 0.5f;
		static readonly HashSet<long> s_ignored = new HashSet<long>();
		static HashSet<long> s_touching = new HashSet<long>();

		static long Key(Collider a, Collider b)
		{
			int x = a.GetInstanceID(), y = b.GetInstanceID();
			return x < y ? (long)x << 32 | (uint)y : (long)y << 32 | (uint)x;
		}
		public static void IgnoreCollision(Collider collider1, Collider collider2) { s_ignored.Add(Key(collider1, collider2)); }
		internal static bool Ignored(Collider a, Collider b) { return s_ignored.Contains(Key(a, b)); }

		/// Every collider the ray meets within distance (triggers too; not one the ray starts inside), nearest first.
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance)
		{
			Ray ray = new Ray(origin, direction);
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Collider.s_all)
			{
				float d;
				if (c.live && RayShape(ray, c.shape, distance, out d)) hits.Add(new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) });
			}
			hits.Sort((x, y) => x.distance.CompareTo(y.distance));
			return hits.ToArray();
		}

		/// Every collider the capsule (point1, point2, radius) meets moving distance along direction; not those it starts in.
		public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float distance)
		{
			Shape s = Shape.Capsule(point1, point2, radius);
			Vector3 dir = direction.normalized;
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Collider.s_all)
			{
				float d;
				if (c.live && Sweep(s, dir, distance, c.shape, out d)) hits.Add(new RaycastHit { collider = c, distance = d, point = (point1 + point2) * 0.5f + dir * d });
			}
			hits.Sort((x, y) => x.distance.CompareTo(y.distance));
			return hits.ToArray();
		}

		/// The nearest live collider under the ray on a layer in layerMask (mouse picking), else null.
		internal static Collider PickCollider(Ray ray, int layerMask)
		{
			Collider best = null;
			float bestDist = float.MaxValue, d;
			foreach (Collider c in Collider.s_all)
				if (c.live && (layerMask & 1 << c.gameObject.layer) != 0 && RayShape(ray, c.shape, 1e5f, out d) && d < bestDist) { best = c; bestDist = d; }
			return best;
		}

		/// One step: rigidbodies fall (gravity), slow (drag) and move, in sub-steps short enough not to pass through
		/// things; a moving body's collider that overlaps another is pushed out and its velocity reflected (losing energy).
		/// Then OnCollisionEnter (first contact) or OnCollisionStay goes to both objects; triggers and ignored pairs are skipped.
		internal static void Step(float dt)
		{
			List<Rigidbody> bodies = Rigidbody.s_all.FindAll(r => r.gameObject.activeInHierarchy);
			float fastest = 0f;
			foreach (Rigidbody b in bodies)
			{
				b.velocity += b.m_force * (0.02f / b.mass);
				b.m_force = Vector3.zero;
				fastest = Math.Max(fastest, (b.velocity + (b.useGravity ? gravity * dt : Vector3.zero)).magnitude);
			}
			int n = Math.Clamp((int)Math.Ceiling(fastest * dt / 0.05f), 1, 16);
			float h = dt / n;
			// The colliders that can touch, with their bodies; those of no body keep their shape for the step.
			List<Collider> cols = Collider.s_all.FindAll(c => c.live && !c.isTrigger);
			Rigidbody[] owners = cols.ConvertAll(c => c.attachedRigidbody).ToArray();
			Shape[] shapes = cols.ConvertAll(c => c.shape).ToArray();
			Dictionary<long, Collider[]> touching = new Dictionary<long, Collider[]>();
			for (int i = 0; i < n; i++)
			{
				foreach (Rigidbody b in bodies)
				{
					// Exact for gravity: the position moves by the mean of the old and new velocity.
					Vector3 v = b.velocity;
					if (b.useGravity) b.velocity += gravity * h;
					b.velocity *= Math.Clamp(1f - b.drag * h, 0f, 1f);
					if (b.velocity.sqrMagnitude > 0f || v.sqrMagnitude > 0f) b.position = b.position + (v + b.velocity) * (0.5f * h);
				}
				Contacts(bodies, cols, owners, shapes, touching);
			}
			foreach (KeyValuePair<long, Collider[]> kv in touching)
			{
				string msg = s_touching.Contains(kv.Key) ? "OnCollisionStay" : "OnCollisionEnter";
				Collider c = kv.Value[0], o = kv.Value[1];
				if (c && o) c.gameObject.SendToBehaviours(msg, new Collision { collider = o });
				if (c && o) o.gameObject.SendToBehaviours(msg, new Collision { collider = c });
			}
			s_touching = new HashSet<long>(touching.Keys);
		}

		static void Contacts(List<Rigidbody> bodies, List<Collider> cols, Rigidbody[] owners, Shape[] shapes, Dictionary<long, Collider[]> touching)
		{
			for (int i = 0; i < cols.Count; i++) if (owners[i] != null && bodies.Contains(owners[i])) shapes[i] = cols[i].shape;
			HashSet<long> done = new HashSet<long>();
			for (int i = 0; i < cols.Count; i++)
			{
				Rigidbody b = owners[i];
				if (b == null || !bodies.Contains(b)) continue;
				for (int j = 0; j < cols.Count; j++)
				{
					Rigidbody ob = owners[j];
					long k = Key(cols[i], cols[j]);
					Vector3 nrm;
					float depth;
					if (ob == b || !Near(shapes[i], shapes[j]) || s_ignored.Contains(k) || !done.Add(k) || !Overlap(shapes[i], shapes[j], out nrm, out depth)) continue;
					touching[k] = new[] { cols[i], cols[j] };
					if (ob == null || !bodies.Contains(ob)) { Push(b, nrm, depth); continue; }
					Push(b, nrm, depth * 0.5f);
					Push(ob, -nrm, depth * 0.5f);
				}
			}
		}

		/// Do the boxes round two shapes meet?
		static bool Near(Shape x, Shape y)
		{
			Vector3 xmin, xmax, ymin, ymax;
			x.Box(out xmin, out xmax);
			y.Box(out ymin, out ymax);
			return xmin.x <= ymax.x && ymin.x <= xmax.x && xmin.y <= ymax.y && ymin.y <= xmax.y && xmin.z <= ymax.z && ymin.z <= xmax.z;
		}

		static void Push(Rigidbody b, Vector3 n, float depth)
		{
			b.position = b.position + n * depth;
			float vn = Vector3.Dot(b.velocity, n);
			if (vn < 0f) b.velocity -= n * (vn * (vn < -0.5f ? 1f + Bounce : 1f));
		}

		/// Does x overlap y? n points from y towards x; depth is how far x must move along n to part.
		internal static bool Overlap(Shape x, Shape y, out Vector3 n, out float depth)
		{
			Vector3 p, q;
			if (!x.box && !y.box)
			{
				SegSeg(x.a, x.b, y.a, y.b, out p, out q);
				return Apart(p, q, x.r + y.r, out n, out depth);
			}
			if (!x.box)
			{
				SegBox(x.a, x.b, y.min, y.max, out p, out q);
				if ((p - q).sqrMagnitude > 1e-10f) return Apart(p, q, x.r, out n, out depth);
				// The segment goes into the box: out through the nearest face.
				float[] d = { y.max.x - p.x, p.x - y.min.x, y.max.y - p.y, p.y - y.min.y, y.max.z - p.z, p.z - y.min.z };
				Vector3[] f = { Vector3.right, -Vector3.right, Vector3.up, -Vector3.up, Vector3.forward, -Vector3.forward };
				int best = 2;
				for (int i = 0; i < 6; i++) if (d[i] < d[best]) best = i;
				n = f[best];
				depth = d[best] + x.r;
				return true;
			}
			if (!y.box)
			{
				bool hit = Overlap(y, x, out n, out depth);
				n = -n;
				return hit;
			}
			float ox = Math.Min(x.max.x, y.max.x) - Math.Max(x.min.x, y.min.x);
			float oy = Math.Min(x.max.y, y.max.y) - Math.Max(x.min.y, y.min.y);
			float oz = Math.Min(x.max.z, y.max.z) - Math.Max(x.min.z, y.min.z);
			n = Vector3.zero;
			depth = Math.Min(ox, Math.Min(oy, oz));
			if (ox <= 0f || oy <= 0f || oz <= 0f) return false;
			Vector3 towards = (x.min + x.max - y.min - y.max) * 0.5f;
			n = depth == ox ? Vector3.right * Math.Sign(towards.x) : depth == oy ? Vector3.up * Math.Sign(towards.y) : Vector3.forward * Math.Sign(towards.z);
			if (n == Vector3.zero) n = Vector3.up;
			return true;
		}

		static bool Apart(Vector3 p, Vector3 q, float r, out Vector3 n, out float depth)
		{
			float d = (p - q).magnitude;
			n = d > 1e-6f ? (p - q) / d : Vector3.up;
			depth = r - d;
			return depth > 1e-5f;
		}

		/// Moving s along dir (unit) up to dist: the first distance it overlaps other; false when it overlaps from the start.
		internal static bool Sweep(Shape s, Vector3 dir, float dist, Shape other, out float at)
		{
			Vector3 n;
			float depth;
			at = 0f;
			if (Overlap(s, other, out n, out depth)) return false;
			Vector3 e = s.max - s.min;
			float step = Math.Max(0.05f, s.box ? Math.Min(e.x, Math.Min(e.y, e.z)) * 0.5f : s.r * 0.5f);
			int k = Math.Clamp((int)Math.Ceiling(dist / step), 1, 2000);
			for (int i = 1; i <= k; i++)
			{
				at = dist * i / k;
				if (Overlap(s.Moved(dir * at), other, out n, out depth)) return true;
			}
			return false;
		}

		/// Ray against a shape within maxDist; a ray that starts inside does not hit it.
		internal static bool RayShape(Ray ray, Shape s, float maxDist, out float dist)
		{
			Vector3 o = ray.origin, d = ray.direction;
			dist = 0f;
			if (s.box)
			{
				float tmin = 0f, tmax = maxDist;
				bool inside = true;
				for (int i = 0; i < 3; i++)
				{
					float oi = C(o, i), di = C(d, i), lo = C(s.min, i), hi = C(s.max, i);
					inside &= oi >= lo && oi <= hi;
					if (Math.Abs(di) < 1e-8f) { if (oi < lo || oi > hi) return false; continue; }
					float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
					tmin = Math.Max(tmin, Math.Min(t1, t2));
					tmax = Math.Min(tmax, Math.Max(t1, t2));
					if (tmin > tmax) return false;
				}
				dist = tmin;
				return !inside;
			}
			Vector3 p, q, a;
			SegSeg(o, o + d * maxDist, s.a, s.b, out p, out q);
			float d2 = (p - q).sqrMagnitude, r2 = s.r * s.r;
			a = s.a + (s.b - s.a) * ClosestT(s.a, s.b, o);
			if (d2 >= r2 || (o - a).sqrMagnitude < r2) return false;
			dist = Math.Max(0f, Vector3.Dot(p - o, d) - (float)Math.Sqrt(r2 - d2));
			return dist <= maxDist;
		}

		static float C(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }
		static float ClosestT(Vector3 a, Vector3 b, Vector3 p)
		{
			Vector3 ab = b - a;
			float l = Vector3.Dot(ab, ab);
			return l < 1e-12f ? 0f : Math.Clamp(Vector3.Dot(p - a, ab) / l, 0f, 1f);
		}
		static Vector3 Clamp(Vector3 p, Vector3 min, Vector3 max) { return new Vector3(Math.Clamp(p.x, min.x, max.x), Math.Clamp(p.y, min.y, max.y), Math.Clamp(p.z, min.z, max.z)); }

		/// Closest points p on segment a1-b1 and q on a2-b2.
		static void SegSeg(Vector3 a1, Vector3 b1, Vector3 a2, Vector3 b2, out Vector3 p, out Vector3 q)
		{
			Vector3 d1 = b1 - a1, d2 = b2 - a2, r = a1 - a2;
			float a = Vector3.Dot(d1, d1), e = Vector3.Dot(d2, d2), f = Vector3.Dot(d2, r), s = 0f, t = 0f;
			if (a <= 1e-12f) t = e <= 1e-12f ? 0f : Math.Clamp(f / e, 0f, 1f);
			else
			{
				float c = Vector3.Dot(d1, r);
				if (e <= 1e-12f) s = Math.Clamp(-c / a, 0f, 1f);
				else
				{
					float b = Vector3.Dot(d1, d2), den = a * e - b * b;
					s = den > 1e-12f ? Math.Clamp((b * f - c * e) / den, 0f, 1f) : 0f;
					t = (b * s + f) / e;
					if (t < 0f) { t = 0f; s = Math.Clamp(-c / a, 0f, 1f); }
					else if (t > 1f) { t = 1f; s = Math.Clamp((b - c) / a, 0f, 1f); }
				}
			}
			p = a1 + d1 * s;
			q = a2 + d2 * t;
		}

		/// Closest points p on segment a-b and q in the box (by alternating projection).
		static void SegBox(Vector3 a, Vector3 b, Vector3 min, Vector3 max, out Vector3 p, out Vector3 q)
		{
			p = a + (b - a) * ClosestT(a, b, (min + max) * 0.5f);
			for (int i = 0; i < 4; i++) p = a + (b - a) * ClosestT(a, b, Clamp(p, min, max));
			q = Clamp(p, min, max);
		}
	}
}
