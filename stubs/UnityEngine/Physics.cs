// Stand-in for Unity's physics: colliders (2D/3D), hit tests, layers, rigidbodies and trigger/collision messages.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public struct Ray
	{
		private Vector3 m_origin;
		private Vector3 m_direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			m_origin = origin;
			m_direction = direction.normalized;
		}

		public Vector3 origin { get { return m_origin; } }
		public Vector3 direction { get { return m_direction; } }

		public Vector3 GetPoint(float distance)
		{
			return m_origin + m_direction * distance;
		}
	}

	public struct RaycastHit
	{
		internal Collider m_collider;
		internal Vector3 m_point;
		internal float m_distance;

		public Collider collider { get { return m_collider; } }
		public Transform transform { get { return m_collider != null ? m_collider.transform : null; } }
		public Vector3 point { get { return m_point; } }
		public float distance { get { return m_distance; } }
	}

	public struct RaycastHit2D
	{
		internal Collider2D m_collider;
		internal Vector2 m_point;
		internal float m_distance;

		public Collider2D collider { get { return m_collider; } }
		public Vector2 point { get { return m_point; } }
		public float distance { get { return m_distance; } }

		public static implicit operator bool(RaycastHit2D hit)
		{
			return hit.m_collider != null;
		}
	}

	public struct LayerMask
	{
		private static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "LaserBeams" };

		private int m_mask;

		public int value { get { return m_mask; } set { m_mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_mask; }
		public static implicit operator LayerMask(int mask) { return new LayerMask { m_mask = mask }; }

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
				return -1;
			return Array.IndexOf(names, layerName);
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string layerName in layerNames)
			{
				int layer = NameToLayer(layerName);
				if (layer != -1)
					mask |= 1 << layer;
			}
			return mask;
		}
	}

	// 3D colliders. The base Collider has no shape (a blank placeholder): it never hits or overlaps anything.
	public class Collider : Component
	{
		[SerializeField] private bool m_enabled = true;
		[SerializeField] private bool m_isTrigger = false;

		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		public bool isTrigger { get { return m_isTrigger; } set { m_isTrigger = value; } }

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		internal virtual bool HasShape { get { return false; } }
	}

	public class BoxCollider : Collider
	{
		[SerializeField] private Vector3 m_center = Vector3.zero;
		[SerializeField] private Vector3 m_size = Vector3.one;

		public Vector3 center { get { return m_center; } set { m_center = value; } }
		public Vector3 size { get { return m_size; } set { m_size = value; } }

		// Axis-aligned box around the transformed corners (rotation included).
		public override Bounds bounds
		{
			get
			{
				Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
				Vector3 max = -min;
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = new Vector3(
						m_center.x + ((i & 1) == 0 ? -0.5f : 0.5f) * m_size.x,
						m_center.y + ((i & 2) == 0 ? -0.5f : 0.5f) * m_size.y,
						m_center.z + ((i & 4) == 0 ? -0.5f : 0.5f) * m_size.z);
					Vector3 w = PhysicsWorld.LocalToWorld(transform, corner);
					min = new Vector3(Math.Min(min.x, w.x), Math.Min(min.y, w.y), Math.Min(min.z, w.z));
					max = new Vector3(Math.Max(max.x, w.x), Math.Max(max.y, w.y), Math.Max(max.z, w.z));
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}

		internal override bool HasShape { get { return true; } }
	}

	// 2D colliders. The base Collider2D has no shape (a blank placeholder): it never hits or overlaps anything.
	// Box and polygon shapes are tested as world-space polygons (rotation and scale included).
	public class Collider2D : Behaviour
	{
		[SerializeField] private bool m_isTrigger = false;
		[SerializeField] private Vector2 m_offset = Vector2.zero;

		public bool isTrigger { get { return m_isTrigger; } set { m_isTrigger = value; } }
		public Vector2 offset { get { return m_offset; } set { m_offset = value; } }

		// The shape's outline in local space (before offset); null for shapes that are not polygons.
		internal virtual Vector2[] LocalPolygon() { return null; }

		internal virtual bool HasShape { get { return LocalPolygon() != null; } }

		internal Vector2 ToWorld(Vector2 local)
		{
			return PhysicsWorld.LocalToWorld(transform, new Vector3(local.x, local.y, 0f));
		}

		private Vector2[] WorldPolygon()
		{
			Vector2[] local = LocalPolygon() ?? new Vector2[0];
			Vector2[] world = new Vector2[local.Length];
			for (int i = 0; i < local.Length; i++)
				world[i] = ToWorld(new Vector2(local[i].x + m_offset.x, local[i].y + m_offset.y));
			return world;
		}

		public virtual Bounds bounds
		{
			get
			{
				Vector2[] points = WorldPolygon();
				if (points.Length == 0)
					return new Bounds(transform.position, Vector3.zero);
				float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
				foreach (Vector2 p in points)
				{
					minX = Math.Min(minX, p.x); minY = Math.Min(minY, p.y);
					maxX = Math.Max(maxX, p.x); maxY = Math.Max(maxY, p.y);
				}
				return new Bounds(new Vector3((minX + maxX) * 0.5f, (minY + maxY) * 0.5f, transform.position.z), new Vector3(maxX - minX, maxY - minY, 0f));
			}
		}

		public virtual bool OverlapPoint(Vector2 point)
		{
			return PhysicsWorld.PolygonContains(WorldPolygon(), point);
		}

		// Distance along the normalised direction to the shape; 0 when the origin is inside.
		internal virtual bool Raycast(Vector2 origin, Vector2 direction, float maxDistance, out float distance)
		{
			Vector2[] poly = WorldPolygon();
			distance = 0f;
			if (PhysicsWorld.PolygonContains(poly, origin))
				return true;
			bool hit = false;
			distance = float.MaxValue;
			for (int i = 0; i < poly.Length; i++)
			{
				Vector2 a = poly[i], b = poly[(i + 1) % poly.Length];
				float ex = b.x - a.x, ey = b.y - a.y;
				float denom = direction.x * ey - direction.y * ex;
				if (Math.Abs(denom) < 1e-12f)
					continue;
				float ax = a.x - origin.x, ay = a.y - origin.y;
				float t = (ax * ey - ay * ex) / denom;
				float u = (ax * direction.y - ay * direction.x) / denom;
				if (t >= 0f && t <= maxDistance && u >= 0f && u <= 1f && t < distance)
				{
					distance = t;
					hit = true;
				}
			}
			return hit;
		}
	}

	public class BoxCollider2D : Collider2D
	{
		[SerializeField] private Vector2 m_size = Vector2.one;

		public Vector2 size { get { return m_size; } set { m_size = value; } }

		internal override Vector2[] LocalPolygon()
		{
			float hx = m_size.x * 0.5f, hy = m_size.y * 0.5f;
			return new[] { new Vector2(-hx, -hy), new Vector2(-hx, hy), new Vector2(hx, hy), new Vector2(hx, -hy) };
		}
	}

	public class PolygonCollider2D : Collider2D
	{
		[SerializeField] private Vector2[] m_points = new Vector2[0];

		public Vector2[] points { get { return m_points; } set { m_points = value; } }

		internal override Vector2[] LocalPolygon()
		{
			return m_points;
		}
	}

	public class CircleCollider2D : Collider2D
	{
		[SerializeField] private float m_radius = 0.5f;

		public float radius { get { return m_radius; } set { m_radius = value; } }

		internal Vector2 WorldCenter { get { return ToWorld(offset); } }

		internal float WorldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return m_radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
			}
		}

		public override Bounds bounds
		{
			get
			{
				Vector2 c = WorldCenter;
				float d = WorldRadius * 2f;
				return new Bounds(new Vector3(c.x, c.y, transform.position.z), new Vector3(d, d, 0f));
			}
		}

		public override bool OverlapPoint(Vector2 point)
		{
			Vector2 c = WorldCenter;
			float dx = point.x - c.x, dy = point.y - c.y, r = WorldRadius;
			return dx * dx + dy * dy <= r * r;
		}

		internal override bool Raycast(Vector2 origin, Vector2 direction, float maxDistance, out float distance)
		{
			Vector2 c = WorldCenter;
			float r = WorldRadius;
			float ox = origin.x - c.x, oy = origin.y - c.y;
			distance = 0f;
			float cc = ox * ox + oy * oy - r * r;
			if (cc <= 0f)
				return true;
			float b = ox * direction.x + oy * direction.y;
			float disc = b * b - cc;
			if (disc < 0f)
				return false;
			distance = -b - (float)Math.Sqrt(disc);
			return distance >= 0f && distance <= maxDistance;
		}

		internal override bool HasShape { get { return true; } }
	}

	public class Rigidbody : Component
	{
	}

	public class Rigidbody2D : Component
	{
		[SerializeField] private float m_gravityScale = 1f;
		[SerializeField] private Vector2 m_velocity = Vector2.zero;

		public float gravityScale { get { return m_gravityScale; } set { m_gravityScale = value; } }
		public Vector2 velocity { get { return m_velocity; } set { m_velocity = value; } }

		internal override void EngineFixedUpdate(float dt)
		{
			m_velocity = new Vector2(m_velocity.x, m_velocity.y + Physics2D.gravity.y * m_gravityScale * dt);
			transform.position = transform.position + new Vector3(m_velocity.x * dt, m_velocity.y * dt, 0f);
		}
	}

	public class Collision
	{
		private readonly Collider m_collider;

		internal Collision(Collider collider)
		{
			m_collider = collider;
		}

		public Collider collider { get { return m_collider; } }
		public GameObject gameObject { get { return m_collider.gameObject; } }
	}

	public class Collision2D
	{
		private readonly Collider2D m_collider;
		private readonly Collider2D m_otherCollider;

		internal Collision2D(Collider2D collider, Collider2D otherCollider)
		{
			m_collider = collider;
			m_otherCollider = otherCollider;
		}

		public Collider2D collider { get { return m_collider; } }
		public Collider2D otherCollider { get { return m_otherCollider; } }
		public GameObject gameObject { get { return m_collider.gameObject; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			float best = float.MaxValue;
			foreach (Collider collider in PhysicsWorld.Colliders3D())
			{
				if ((layerMask & (1 << collider.gameObject.layer)) == 0)
					continue;
				float t;
				if (PhysicsWorld.RayBox(ray.origin, ray.direction, collider.bounds, out t) && t <= maxDistance && t < best)
				{
					best = t;
					hitInfo = new RaycastHit { m_collider = collider, m_point = ray.GetPoint(t), m_distance = t };
				}
			}
			return hitInfo.m_collider != null;
		}
	}

	public static class Physics2D
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		private static Vector2 s_gravity = new Vector2(0f, -9.81f);

		public static Vector2 gravity { get { return s_gravity; } set { s_gravity = value; } }

		// The collider with the lowest z among those containing the point.
		public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers)
		{
			Collider2D found = null;
			foreach (Collider2D collider in PhysicsWorld.Colliders2D())
			{
				if ((layerMask & (1 << collider.gameObject.layer)) == 0 || !collider.OverlapPoint(point))
					continue;
				if (found == null || collider.transform.position.z < found.transform.position.z)
					found = collider;
			}
			return found;
		}

		public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(start, end - start, Vector2.Distance(start, end), layerMask);
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			float length = direction.magnitude;
			Vector2 dir = length > 0f ? new Vector2(direction.x / length, direction.y / length) : Vector2.zero;
			RaycastHit2D hit = new RaycastHit2D();
			float best = float.MaxValue;
			foreach (Collider2D collider in PhysicsWorld.Colliders2D())
			{
				if ((layerMask & (1 << collider.gameObject.layer)) == 0)
					continue;
				float t;
				bool found;
				if (length > 0f)
					found = collider.Raycast(origin, dir, distance, out t);
				else
				{
					t = 0f;
					found = collider.OverlapPoint(origin);
				}
				if (found && t < best)
				{
					best = t;
					hit = new RaycastHit2D { m_collider = collider, m_point = new Vector2(origin.x + dir.x * t, origin.y + dir.y * t), m_distance = t };
				}
			}
			return hit;
		}
	}

	// Stand-in only: the fixed-step overlap pass that raises OnTrigger*/OnCollision* messages, and shared geometry.
	internal static class PhysicsWorld
	{
		private sealed class Contact
		{
			public Component a, b;
			public bool trigger, is2D;
		}

		private sealed class PairComparer : IEqualityComparer<(Component, Component)>
		{
			public bool Equals((Component, Component) x, (Component, Component) y)
			{
				return (ReferenceEquals(x.Item1, y.Item1) && ReferenceEquals(x.Item2, y.Item2)) || (ReferenceEquals(x.Item1, y.Item2) && ReferenceEquals(x.Item2, y.Item1));
			}

			public int GetHashCode((Component, Component) p)
			{
				return RuntimeHelpers.GetHashCode(p.Item1) ^ RuntimeHelpers.GetHashCode(p.Item2);
			}
		}

		private static Dictionary<(Component, Component), Contact> contacts = new Dictionary<(Component, Component), Contact>(new PairComparer());

		internal static Vector3 LocalToWorld(Transform t, Vector3 local)
		{
			Vector3 s = t.lossyScale;
			return t.position + t.rotation * new Vector3(local.x * s.x, local.y * s.y, local.z * s.z);
		}

		internal static bool PolygonContains(Vector2[] poly, Vector2 p)
		{
			bool inside = false;
			for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
			{
				if ((poly[i].y > p.y) != (poly[j].y > p.y) &&
					p.x < (poly[j].x - poly[i].x) * (p.y - poly[i].y) / (poly[j].y - poly[i].y) + poly[i].x)
					inside = !inside;
			}
			return inside;
		}

		// Slab test of a ray against an axis-aligned box; like Unity, a ray starting inside does not hit it.
		internal static bool RayBox(Vector3 origin, Vector3 dir, Bounds box, out float distance)
		{
			distance = 0f;
			if (box.Contains(origin))
				return false;
			float tMin = 0f, tMax = float.PositiveInfinity;
			float[] o = { origin.x, origin.y, origin.z }, d = { dir.x, dir.y, dir.z };
			float[] lo = { box.min.x, box.min.y, box.min.z }, hi = { box.max.x, box.max.y, box.max.z };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-12f)
				{
					if (o[i] < lo[i] || o[i] > hi[i])
						return false;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				tMin = Math.Max(tMin, Math.Min(t1, t2));
				tMax = Math.Min(tMax, Math.Max(t1, t2));
				if (tMin > tMax)
					return false;
			}
			distance = tMin;
			return true;
		}

		internal static List<Collider2D> Colliders2D()
		{
			List<Collider2D> list = new List<Collider2D>();
			foreach (GameObject go in new List<GameObject>(GameObject.All))
			{
				if (go == null || !go.activeInHierarchy)
					continue;
				foreach (Collider2D c in go.GetComponents<Collider2D>())
					if (c.enabled && c.HasShape)
						list.Add(c);
			}
			return list;
		}

		internal static List<Collider> Colliders3D()
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in new List<GameObject>(GameObject.All))
			{
				if (go == null || !go.activeInHierarchy)
					continue;
				foreach (Collider c in go.GetComponents<Collider>())
					if (c.enabled && c.HasShape)
						list.Add(c);
			}
			return list;
		}

		private static bool Overlap(Bounds a, Bounds b, bool checkZ)
		{
			return a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y &&
				(!checkZ || (a.min.z < b.max.z && b.min.z < a.max.z));
		}

		private static bool Overlap2D(Collider2D a, Collider2D b)
		{
			if (!Overlap(a.bounds, b.bounds, false))
				return false;
			CircleCollider2D ca = a as CircleCollider2D, cb = b as CircleCollider2D;
			if (ca != null && cb != null)
			{
				Vector2 pa = ca.WorldCenter, pb = cb.WorldCenter;
				float r = ca.WorldRadius + cb.WorldRadius;
				return (pa.x - pb.x) * (pa.x - pb.x) + (pa.y - pb.y) * (pa.y - pb.y) < r * r;
			}
			return true;
		}

		internal static void FixedStep()
		{
			Dictionary<(Component, Component), Contact> current = new Dictionary<(Component, Component), Contact>(new PairComparer());

			List<Collider2D> c2 = Colliders2D();
			for (int i = 0; i < c2.Count; i++)
				for (int j = i + 1; j < c2.Count; j++)
				{
					Collider2D a = c2[i], b = c2[j];
					if (a.gameObject == b.gameObject || !Overlap2D(a, b))
						continue;
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger && a.GetComponentInParent<Rigidbody2D>() == null && b.GetComponentInParent<Rigidbody2D>() == null)
						continue;
					current[(a, b)] = new Contact { a = a, b = b, trigger = trigger, is2D = true };
				}

			List<Collider> c3 = Colliders3D();
			for (int i = 0; i < c3.Count; i++)
				for (int j = i + 1; j < c3.Count; j++)
				{
					Collider a = c3[i], b = c3[j];
					if (a.gameObject == b.gameObject || !Overlap(a.bounds, b.bounds, true))
						continue;
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger && a.GetComponentInParent<Rigidbody>() == null && b.GetComponentInParent<Rigidbody>() == null)
						continue;
					current[(a, b)] = new Contact { a = a, b = b, trigger = trigger, is2D = false };
				}

			Dictionary<(Component, Component), Contact> previous = contacts;
			contacts = current;

			foreach (KeyValuePair<(Component, Component), Contact> pair in current)
			{
				Contact old;
				bool stay = previous.TryGetValue(pair.Key, out old) && old.trigger == pair.Value.trigger;
				Send(pair.Value, stay ? "Stay" : "Enter");
				if (old != null && !stay)
					Send(old, "Exit");
			}
			foreach (KeyValuePair<(Component, Component), Contact> pair in previous)
				if (!current.ContainsKey(pair.Key))
					Send(pair.Value, "Exit");
		}

		private static void Send(Contact contact, string phase)
		{
			string name = (contact.trigger ? "OnTrigger" : "OnCollision") + phase + (contact.is2D ? "2D" : "");
			SendTo(contact.a, contact.b, name, contact);
			SendTo(contact.b, contact.a, name, contact);
		}

		private static void SendTo(Component self, Component other, string name, Contact contact)
		{
			if (self == null || other == null || !self.gameObject.activeInHierarchy)
				return;
			object arg;
			if (contact.trigger)
				arg = other;
			else if (contact.is2D)
				arg = new Collision2D((Collider2D)other, (Collider2D)self);
			else
				arg = new Collision((Collider)other);

			GameObject go = self.gameObject;
			go.SendMessageToComponents(name, arg);
			Component body = contact.is2D ? (Component)self.GetComponentInParent<Rigidbody2D>() : self.GetComponentInParent<Rigidbody>();
			if (body != null && body.gameObject != go && body.gameObject.activeInHierarchy)
				body.gameObject.SendMessageToComponents(name, arg);
		}
	}
}
