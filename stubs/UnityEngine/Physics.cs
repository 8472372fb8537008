// Stand-in for UnityEngine's physics, plain: colliders are boxes or spheres by their bounds;
// raycasts and overlaps test enabled colliders by layer mask; each fixed step moves non-kinematic
// rigidbodies (which stop on static colliders) and sends trigger and collision messages to
// overlapping pairs.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 center;
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		public virtual Bounds bounds { get { return new Bounds(transform.TransformPoint(center), transform.lossyScale); } }

		internal virtual bool Raycast(Vector3 origin, Vector3 dir, out float distance)
		{
			Bounds b = bounds;
			float tMin = 0f, tMax = float.MaxValue;
			distance = 0f;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(dir[i]) < 1e-8f)
				{
					if (origin[i] < b.min[i] || origin[i] > b.max[i]) return false;
					continue;
				}
				float t1 = (b.min[i] - origin[i]) / dir[i], t2 = (b.max[i] - origin[i]) / dir[i];
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				tMin = Mathf.Max(tMin, t1);
				tMax = Mathf.Min(tMax, t2);
				if (tMin > tMax) return false;
			}
			// A ray that starts inside the box does not hit it, as in the engine.
			distance = tMin;
			return tMin > 0f;
		}

		internal virtual float DistanceTo(Vector3 p)
		{
			Bounds b = bounds;
			Vector3 c = new Vector3(Mathf.Clamp(p.x, b.min.x, b.max.x), Mathf.Clamp(p.y, b.min.y, b.max.y), Mathf.Clamp(p.z, b.min.z, b.max.z));
			return (c - p).magnitude;
		}

		internal bool Overlaps(Collider other)
		{
			if (other is SphereCollider s) return DistanceTo(s.bounds.center) <= s.WorldRadius;
			if (this is SphereCollider) return other.Overlaps(this);
			Bounds a = bounds, b = other.bounds;
			for (int i = 0; i < 3; i++)
				if (a.max[i] < b.min[i] || b.max[i] < a.min[i]) return false;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); } }
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); } }
		public override Bounds bounds { get { float d = WorldRadius * 2f; return new Bounds(transform.TransformPoint(center), new Vector3(d, d, d)); } }

		internal override bool Raycast(Vector3 origin, Vector3 dir, out float distance)
		{
			Vector3 oc = origin - bounds.center;
			float r = WorldRadius, b = Vector3.Dot(oc, dir), c = oc.sqrMagnitude - r * r;
			distance = 0f;
			if (c <= 0f) return false;
			float disc = b * b - c;
			if (b > 0f || disc < 0f) return false;
			distance = -b - Mathf.Sqrt(disc);
			return true;
		}

		internal override float DistanceTo(Vector3 p) { return Mathf.Max(0f, (p - bounds.center).magnitude - WorldRadius); }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public float distance { get; internal set; }
		public Vector3 point { get; set; }
		public Vector3 normal { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float drag, mass = 1f;

		public bool isKinematic, useGravity = true;

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			switch (mode)
			{
				case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
				case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				default: velocity += force; break;
			}
		}

		public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier, ForceMode mode)
		{
			Vector3 d = transform.position - position;
			float dist = d.magnitude;
			if (radius > 0f && dist > radius) return;
			float scale = radius > 0f ? 1f - dist / radius : 1f;
			// The upwards modifier is added to the direction here, while Unity instead lowers the
			// explosion's position by that amount, so the push's size and angle differ.
			Vector3 dir = (d.normalized + Vector3.up * upwardsModifier).normalized;
			AddForce(dir * force * scale, mode);
		}
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		public const int DefaultRaycastLayers = ~0;
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static List<Collider> Colliders(int layerMask)
		{
			return Object.FindObjectsOfType<Collider>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0).ToList();
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.MaxValue, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(origin, direction, out RaycastHit _, maxDistance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.MaxValue, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = default(RaycastHit);
			Vector3 dir = direction.normalized;
			float best = maxDistance;
			bool found = false;
			foreach (Collider c in Colliders(layerMask))
			{
				if (!c.Raycast(origin, dir, out float d) || d > best) continue;
				best = d;
				found = true;
				Vector3 point = origin + dir * d;
				// The normal points from the collider's center to the hit point, unlike Unity,
				// which gives the surface normal: for a box, the normal of the face that was hit.
				hitInfo = new RaycastHit { collider = c, distance = d, point = point, normal = (point - c.bounds.center).normalized };
			}
			return found;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
		{
			return Colliders(layerMask).Where(c => c.DistanceTo(position) <= radius).ToArray();
		}

		internal static void Step(float dt)
		{
			List<Collider> all = Colliders(~0);
			// Each collider's body is looked up once a step, not once a pair.
			Dictionary<Collider, Rigidbody> bodies = all.ToDictionary(c => c, c => c.attachedRigidbody);
			List<Collider> statics = all.Where(c => !c.isTrigger && bodies[c] == null).ToList();
			var now = new HashSet<(Collider, Collider)>();
			foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
			{
				if (rb.isKinematic) continue;
				if (rb.useGravity) rb.velocity += gravity * dt;
				if (rb.drag > 0f) rb.velocity *= Mathf.Clamp01(1f - rb.drag * dt);
				Vector3 before = rb.transform.position;
				rb.transform.position += rb.velocity * dt;
				// A body comes to rest on a static collider instead of passing through it, and touches it.
				Collider[] own = rb.GetComponentsInChildren<Collider>().Where(c => c.enabled && !c.isTrigger).ToArray();
				var hits = own.SelectMany(c => statics.Where(s => c.Overlaps(s)).Select(s => Pair(c, s))).ToList();
				if (hits.Count > 0)
				{
					// A body that would enter a static collider goes back to where it stood and
					// loses all its velocity, while Unity resolves the contact and keeps any
					// sliding or bouncing motion.
					rb.transform.position = before;
					rb.velocity = Vector3.zero;
					now.UnionWith(hits);
				}
			}
			foreach (var pair in now)
				if (!touching.Contains(pair)) SendPair(pair.Item1, pair.Item2, "OnCollisionEnter", true);
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					Rigidbody ra = bodies[a], rb = bodies[b];
					if (a.gameObject == b.gameObject || (ra == null && rb == null) || ra == rb) continue;
					if (!a.Overlaps(b)) continue;
					var pair = Pair(a, b);
					if (!now.Add(pair)) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					bool entered = !touching.Contains(pair);
					// Neither OnCollisionStay nor OnCollisionExit is ever sent in this stub,
					// though Unity sends both.
					if (trigger) SendPair(a, b, entered ? "OnTriggerEnter" : "OnTriggerStay", false);
					else if (entered) SendPair(a, b, "OnCollisionEnter", true);
				}
			foreach (var pair in touching)
			{
				if (now.Contains(pair) || !pair.Item1 || !pair.Item2) continue;
				if (pair.Item1.isTrigger || pair.Item2.isTrigger) SendPair(pair.Item1, pair.Item2, "OnTriggerExit", false);
			}
			touching = now;
		}

		static (Collider, Collider) Pair(Collider a, Collider b)
		{
			return a.instanceId < b.instanceId ? (a, b) : (b, a);
		}

		static void SendPair(Collider a, Collider b, string message, bool collision)
		{
			Send(a, message, collision ? (object)new Collision { collider = b } : b);
			if (a && b) Send(b, message, collision ? (object)new Collision { collider = a } : a);
		}

		static void Send(Collider self, string message, object arg)
		{
			var targets = new List<GameObject> { self.gameObject };
			Rigidbody rb = self.attachedRigidbody;
			if (rb != null && rb.gameObject != self.gameObject) targets.Add(rb.gameObject);
			foreach (GameObject go in targets)
				foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
					if (mb.isActiveAndEnabled) Messages.Send(mb, message, arg);
		}
	}
}

namespace UnityEngine.AI
{
	public struct NavMeshHit
	{
		public Vector3 position;
	}

	public static class NavMesh
	{
		public const int AllAreas = -1;
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{

			// This always succeeds with the given position unchanged and ignores maxDistance and
			// areaMask, unlike Unity, which snaps to the nearest navmesh point and returns false
			// when none lies within maxDistance.
			hit = new NavMeshHit { position = sourcePosition };
			return true;
		}
	}

	// Walks straight to its destination at its speed, keeping its radius clear of the other agents.
	public class NavMeshAgent : Behaviour
	{
		/// <summary>
		/// baseOffset is never read here, though Unity raises the agent's drawn position by it.
		/// </summary>
		public float speed = 3.5f, angularSpeed = 120f, baseOffset, radius = 0.5f;
		public bool isStopped;
		public Vector3 destination { get; private set; }
		bool hasPath;

		public bool SetDestination(Vector3 target)
		{
			if (float.IsNaN(target.x) || float.IsInfinity(target.x) || float.IsNaN(target.z) || float.IsInfinity(target.z)) return false;
			destination = target;
			hasPath = true;
			return true;
		}

		internal void Step(float dt, NavMeshAgent[] agents)
		{
			if (!hasPath || isStopped || !isActiveAndEnabled || speed <= 0f) return;
			Vector3 d = destination - transform.position;
			d.y = 0f;
			if (d.magnitude <= 0.01f) return;
			transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(d), angularSpeed * dt);
			Vector3 next = Vector3.MoveTowards(transform.position, new Vector3(destination.x, transform.position.y, destination.z), speed * dt);
			foreach (NavMeshAgent other in agents)
			{
				if (other == this || !other.isActiveAndEnabled) continue;
				Vector3 apart = next - other.transform.position;
				apart.y = 0f;
				float clear = radius + other.radius;
				if (apart.magnitude >= clear) continue;
				if (apart.magnitude < 0.01f) apart = -transform.forward;
				next = new Vector3(other.transform.position.x, next.y, other.transform.position.z) + apart.normalized * clear;
			}
			transform.position = next;
		}
	}
}
