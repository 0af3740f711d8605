// Stand-in for Unity's physics: sphere/box colliders, OnCollisionEnter for moving spheres, and ray casts; no dynamics.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		[NonSerialized] internal readonly List<Collider> m_Touching = new List<Collider>();

		internal bool Active { get { return enabled && !m_Destroyed && m_GameObject.IsLive; } }

		// Distance along the ray to the hit, or -1.
		internal virtual float Cast(Ray ray) { return -1f; }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		[NonSerialized] internal Vector3? m_LastPosition;

		internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }

		internal float WorldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
			}
		}

		internal override float Cast(Ray ray)
		{
			Vector3 oc = ray.origin - WorldCenter;
			float r = WorldRadius, b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - r * r, disc = b * b - q;
			if (disc < 0f) return -1f;
			float t = -b - Mathf.Sqrt(disc);
			// An origin inside the sphere (q <= 0) gives a hit at distance 0 here, while Unity's
			// ray casts do not detect a collider that contains the ray's origin.
			return t >= 0f ? t : q <= 0f ? 0f : -1f;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal Vector3 Closest(Vector3 p)
		{
			Vector3 l = transform.InverseTransformPoint(p), h = size * 0.5f;
			var c = new Vector3(Mathf.Clamp(l.x, center.x - h.x, center.x + h.x), Mathf.Clamp(l.y, center.y - h.y, center.y + h.y), Mathf.Clamp(l.z, center.z - h.z, center.z + h.z));
			return c == l ? p : transform.TransformPoint(c);
		}

		internal override float Cast(Ray ray)
		{
			Vector3 o = transform.InverseTransformPoint(ray.origin), d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
			Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
			float t0 = 0f, t1 = float.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < min[i] || o[i] > max[i]) return -1f;
					continue;
				}
				float a = (min[i] - o[i]) / d[i], b = (max[i] - o[i]) / d[i];
				if (a > b) { float s = a; a = b; b = s; }
				t0 = Mathf.Max(t0, a);
				t1 = Mathf.Min(t1, b);
				if (t0 > t1) return -1f;
			}
			// Because t0 starts at 0, an origin inside the box also gives a hit at distance 0,
			// unlike Unity, which ignores a collider whose volume contains the ray's origin.
			return t0;
		}
	}

	/// <summary>
	/// Carries no data in this stub, while Unity's Collision reports the other collider, the
	/// contact points and the relative velocity; every script receives this empty instance.
	/// </summary>
	public class Collision { }

	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public struct LayerMask
	{
		public int value { get; }
		public static implicit operator int(LayerMask mask) { return mask.value; }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;

		static List<Collider> Colliders()
		{
			var list = new List<Collider>();
			foreach (Component c in EngineLoop.s_Components) if (c is Collider col && col.Active) list.Add(col);
			return list;
		}

		// A moved sphere newly overlapping another collider: OnCollisionEnter on both objects' scripts.
		internal static void StepCollisions()
		{
			List<Collider> all = Colliders();
			foreach (Collider c in all)
			{
				c.m_Touching.RemoveAll(o => !o.Active || !Overlap(c, o));
			}
			var events = new List<KeyValuePair<Collider, Collider>>();
			foreach (Collider c in all)
			{
				// Only a sphere collider that moved since the last step can start a contact here,
				// and Overlap never reports box against box, whereas Unity reports contacts
				// between any collider shapes when a rigidbody is moving.
				if (!(c is SphereCollider s)) continue;
				Vector3 p = s.transform.position;
				bool moved = s.m_LastPosition.HasValue && s.m_LastPosition.Value != p;
				s.m_LastPosition = p;
				if (!moved) continue;
				foreach (Collider o in all)
				{
					if (o == c || o.m_GameObject == c.m_GameObject || c.m_Touching.Contains(o) || !Overlap(c, o)) continue;
					c.m_Touching.Add(o);
					o.m_Touching.Add(c);
					events.Add(new KeyValuePair<Collider, Collider>(c, o));
				}
			}
			foreach (var e in events)
			{
				Notify(e.Key, e.Value);
				Notify(e.Value, e.Key);
			}
		}

		static bool Overlap(Collider a, Collider b)
		{
			if (a is SphereCollider sa) return Touches(sa, b);
			if (b is SphereCollider sb) return Touches(sb, a);
			return false;
		}

		static bool Touches(SphereCollider s, Collider o)
		{
			Vector3 c = s.WorldCenter;
			if (o is SphereCollider so)
			{
				float r = s.WorldRadius + so.WorldRadius;
				return (so.WorldCenter - c).sqrMagnitude < r * r;
			}
			return o is BoxCollider b && (b.Closest(c) - c).sqrMagnitude < s.WorldRadius * s.WorldRadius;
		}

		// Like Unity, disabled scripts get collision messages too.
		static void Notify(Collider self, Collider other)
		{
			if (self.m_Destroyed || other.m_Destroyed) return;
			var col = new Collision();
			foreach (Component c in self.m_GameObject.m_Components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.m_Destroyed || mb.m_Script.OnCollisionEnter == null) continue;
				var m = mb.m_Script.OnCollisionEnter;
				if (m.GetParameters().Length == 1) Script.Call(m, mb, col, true);
				else Script.Call(m, mb);
			}
		}

		public static RaycastHit[] RaycastAll(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			var hits = new List<RaycastHit>();
			foreach (Collider c in Colliders())
			{
				if ((layerMask & (1 << c.m_GameObject.layer)) == 0) continue;
				float t = c.Cast(ray);
				if (t >= 0f && t <= distance) hits.Add(new RaycastHit { point = ray.GetPoint(t), distance = t, collider = c });
			}
			return hits.ToArray();
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = default(RaycastHit);
			bool any = false;
			foreach (RaycastHit h in RaycastAll(ray, distance, layerMask))
			{
				if (!any || h.distance < hitInfo.distance) hitInfo = h;
				any = true;
			}
			return any;
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(start, end - start), out hitInfo, (end - start).magnitude, layerMask);
		}
	}
}
