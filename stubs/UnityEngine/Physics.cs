// Stand-in for the Unity engine's physics: box and sphere colliders, raycasts with layer masks, trigger and
// collision messages from overlaps, CharacterController movement over the terrain up to solid colliders, and
// Rigidbody velocity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum CollisionFlags { None = 0, Sides = 1, Below = 4 }
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Rigidbody attachedRigidbody => gameObjectRef.GetComponentInParent<Rigidbody>();
		/// <summary>World-space box that the collider fills.</summary>
		internal virtual Bounds WorldBounds => new Bounds(transform.position, Vector3.Scale(transform.lossyScale, Vector3.one));
		public Bounds bounds => WorldBounds;
		internal virtual bool RayHit(Ray ray, out float dist, out Vector3 normal)
		{
			Bounds b = WorldBounds;
			return RayBox(ray, b.min, b.max, out dist, out normal);
		}
		internal static bool RayBox(Ray ray, Vector3 min, Vector3 max, out float dist, out Vector3 normal)
		{
			// as in Unity, a ray that starts inside a collider does not hit it
			if (new Bounds((min + max) * 0.5f, max - min).Contains(ray.origin)) { dist = 0; normal = Vector3.zero; return false; }
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity; normal = Vector3.zero; Vector3 n = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				float o = ray.origin[i], d = ray.direction[i];
				if (Math.Abs(d) < 1e-8f) { if (o < min[i] || o > max[i]) { dist = 0; return false; } continue; }
				float t1 = (min[i] - o) / d, t2 = (max[i] - o) / d;
				float sign = -1f;
				if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; sign = 1f; }
				if (t1 > tmin) { tmin = t1; n = Vector3.zero; n[i] = sign; }
				tmax = Math.Min(tmax, t2);
				if (tmin > tmax) { dist = 0; return false; }
			}
			if (tmax < 0) { dist = 0; return false; }
			dist = Math.Max(tmin, 0f); normal = n;
			return true;
		}
		/// <summary>
		/// Clamps the point into the world bounds box for every collider kind, so for a sphere or a
		/// rotated box it lands on that box, not on the shape's surface as in Unity.
		/// </summary>
		public Vector3 ClosestPoint(Vector3 p) { Bounds b = WorldBounds; return Vector3.Max(b.min, Vector3.Min(b.max, p)); }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero, size = Vector3.one;
		/// <summary>
		/// Rays meet this axis-aligned box through the base RayHit, so a rotated box is hit across
		/// its whole enclosing box, where Unity tests the rotated box itself.
		/// </summary>
		internal override Bounds WorldBounds
		{
			get
			{
				Vector3 c = transform.TransformPoint(center);
				Vector3 h = size * 0.5f, e = Vector3.zero;
				Vector3 s = transform.lossyScale; Quaternion r = transform.rotation;
				foreach (Vector3 axis in new[] { Vector3.right * h.x * s.x, Vector3.up * h.y * s.y, Vector3.forward * h.z * s.z })
				{
					Vector3 w = r * axis; e += new Vector3(Math.Abs(w.x), Math.Abs(w.y), Math.Abs(w.z));
				}
				return new Bounds(c, e * 2f);
			}
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
		internal override Bounds WorldBounds => new Bounds(transform.TransformPoint(center), Vector3.one * WorldRadius * 2f);
		internal override bool RayHit(Ray ray, out float dist, out Vector3 normal)
		{
			Vector3 c = transform.TransformPoint(center), oc = ray.origin - c; float r = WorldRadius;
			float b = Vector3.Dot(oc, ray.direction), cc = oc.sqrMagnitude - r * r, disc = b * b - cc;
			dist = 0; normal = Vector3.zero;
			if (disc < 0 || cc < 0) return false;
			float sq = (float)Math.Sqrt(disc), t = -b - sq;
			if (t < 0) t = -b + sq;
			if (t < 0) return false;
			dist = t; normal = (ray.GetPoint(dist) - c).normalized;
			return true;
		}
	}

	/// <summary>
	/// A capsule is hit by rays and overlaps as this box, not as Unity's rounded shape.
	/// </summary>
	public class CapsuleCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f, height = 2f;
		public int direction = 1;
		internal override Bounds WorldBounds
		{
			get
			{
				Vector3 s = transform.lossyScale; Vector3 size = new Vector3(radius * 2f, radius * 2f, radius * 2f); size[direction] = Math.Max(height, radius * 2f);
				return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z))));
			}
		}
	}

	public class CharacterController : Collider
	{
		public float height = 2f, radius = 0.5f;
		public Vector3 center = Vector3.zero;
		public bool isGrounded { get; private set; }
		public Vector3 velocity { get; private set; }
		public CollisionFlags collisionFlags { get; private set; }
		internal override Bounds WorldBounds => new Bounds(transform.TransformPoint(center), new Vector3(radius * 2f, height, radius * 2f));

		public CollisionFlags Move(Vector3 motion)
		{
			if (!enabled) return CollisionFlags.None;
			Vector3 start = transform.position;
			Vector3 p = start + motion;
			collisionFlags = CollisionFlags.None;
			// the step stops at a solid collider that it would enter, other than the controller's own and its children's
			// and those on moving rigidbodies (the host's loose items and cars, whose rough boxes would catch it); as a
			// box does, it slides along the face of the collider that it meets, where nothing stops that
			Vector3 side = new Vector3(motion.x, 0, motion.z);
			Bounds from = WorldBounds, to = new Bounds(from.center + side, from.size);
			bool Blocks(Collider c) => !c.isTrigger && to.Intersects(c.WorldBounds) && !from.Intersects(c.WorldBounds)
				&& !c.transform.IsChildOf(transform) && (c.attachedRigidbody?.isKinematic ?? true);
			Collider met = Physics.Live().FirstOrDefault(Blocks);
			if (met != null)
			{
				Bounds m = met.WorldBounds;
				if (from.max.x < m.min.x || from.min.x > m.max.x) side.x = 0; else side.z = 0;
				to = new Bounds(from.center + side, from.size);
				if (Physics.Live().Any(Blocks)) side = Vector3.zero;
				p = new Vector3(start.x + side.x, p.y, start.z + side.z);
				collisionFlags = CollisionFlags.Sides;
			}
			float ground = Physics.GroundHeight(p);
			if (p.y <= ground) { p.y = ground; collisionFlags |= CollisionFlags.Below; }
			isGrounded = (collisionFlags & CollisionFlags.Below) != 0;
			transform.position = p;
			velocity = Time.deltaTime > 0 ? (p - start) / Time.deltaTime : Vector3.zero;
			return collisionFlags;
		}
		public bool SimpleMove(Vector3 speed)
		{
			Vector3 v = new Vector3(speed.x, 0, speed.z) * Time.deltaTime;
			v.y = Physics.gravity.y * Time.deltaTime;
			Move(v);
			return isGrounded;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1f, drag;
		public bool useGravity = true, isKinematic, detectCollisions = true;
		public Vector3 centerOfMass;
		public void AddForce(Vector3 f, ForceMode mode)
		{
			if (isKinematic) return;
			switch (mode)
			{
				case ForceMode.Force: velocity += f / mass * Time.fixedDeltaTime; break;
				case ForceMode.Acceleration: velocity += f * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: velocity += f / mass; break;
				default: velocity += f; break;
			}
		}
		public void AddRelativeForce(Vector3 f, ForceMode mode) { AddForce(transform.TransformDirection(f), mode); }
		public void AddTorque(float x, float y, float z) { AddTorque(new Vector3(x, y, z)); }
		public void AddTorque(Vector3 t) { AddTorque(t, ForceMode.Force); }
		/// <summary>
		/// Torque changes angularVelocity directly, with no inertia tensor or mass, unlike Unity;
		/// Force and Acceleration both scale by fixedDeltaTime.
		/// </summary>
		public void AddTorque(Vector3 t, ForceMode mode) { if (!isKinematic) angularVelocity += mode == ForceMode.Impulse || mode == ForceMode.VelocityChange ? t : t * Time.fixedDeltaTime; }

		/// <summary>
		/// A body stops only at the terrain height and passes through other colliders, which
		/// Unity's solver would push it out of; centerOfMass is not used.
		/// </summary>
		internal void Integrate(float dt)
		{
			if (isKinematic) return;
			if (useGravity) velocity += Physics.gravity * dt;
			if (drag > 0) velocity *= Math.Max(0f, 1f - drag * dt);
			Vector3 p = transform.position + velocity * dt;
			float ground = Physics.GroundHeight(p);
			if (p.y < ground) { p.y = ground; if (velocity.y < 0) velocity.y = 0; }
			transform.position = p;
			if (angularVelocity.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
		}
	}

	public struct ContactPoint { public Vector3 point, normal; public Collider thisCollider, otherCollider; }
	public class Collision
	{
		public Collider collider;
		public GameObject gameObject => collider?.gameObject;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts = new ContactPoint[0];
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		public const int DefaultRaycastLayers = -5;
		static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
		static bool hooked;

		/// <summary>Height of the ground under a point: the active terrain, else zero.</summary>
		public static float GroundHeight(Vector3 p)
		{
			Terrain t = Terrain.activeTerrain;
			return t != null ? t.transform.position.y + t.SampleHeight(p) : float.NegativeInfinity;
		}

		internal static IEnumerable<Collider> Live() => Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled && !(c is TerrainCollider));

		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => Raycast(ray.origin, ray.direction, out hit, maxDistance, layerMask);
		public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => Raycast(ray.origin, ray.direction, out _, maxDistance, layerMask);
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit[] all = RaycastAll(origin, direction, maxDistance, layerMask);
			hit = all.FirstOrDefault();
			return all.Length > 0;
		}
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			var ray = new Ray(origin, direction);
			var hits = new List<RaycastHit>();
			foreach (Collider c in Live())
			{
				// Triggers are always skipped, while Unity hits them by default through
				// queriesHitTriggers; the hits come back sorted by distance, which Unity's
				// RaycastAll does not promise.
				if (c.isTrigger || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (c.RayHit(ray, out float d, out Vector3 n) && d <= maxDistance)
					hits.Add(new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d), normal = n });
			}
			Terrain t = Terrain.activeTerrain;
			if (t != null && (layerMask & (1 << t.gameObject.layer)) != 0 && ray.direction.y < -1e-6f)
			{
				// The terrain counts as a flat plane at the height under the origin, with an up
				// normal, so a slanting ray over sloped ground meets it elsewhere than Unity's
				// terrain.
				float h = GroundHeight(origin), d = (origin.y - h) / -ray.direction.y;
				TerrainCollider tc = t.GetComponent<TerrainCollider>();
				if (d >= 0 && d <= maxDistance && tc != null) hits.Add(new RaycastHit { collider = tc, distance = d, point = ray.GetPoint(d), normal = Vector3.up });
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		/// <summary>One physics step: rigidbodies move, then overlaps send trigger and collision messages.</summary>
		internal static void Step()
		{
			if (!hooked) { hooked = true; Engine.OnReset += () => contacts.Clear(); }
			float dt = Time.deltaTime;
			foreach (Rigidbody rb in Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Rigidbody>()).ToList())
				if (!rb.isDestroyed) rb.Integrate(dt);
			List<Collider> live = Live().ToList();
			// each collider's box and body once a step, then the pairs
			Bounds[] box = live.Select(c => c.WorldBounds).ToArray();
			Rigidbody[] body = live.Select(c => c.attachedRigidbody).ToArray();
			bool[] moves = live.Select((c, i) => c is CharacterController || body[i] != null).ToArray();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count; j++)
				{
					Collider a = live[i], b = live[j];
					if (!moves[i] && !moves[j]) continue;
					if (a.gameObject == b.gameObject) continue;
					if (body[i] != null && body[i] == body[j]) continue;
					if (box[i].Intersects(box[j])) now.Add(a.instanceId < b.instanceId ? (a, b) : (b, a));
				}
			foreach (var p in now)
				Send(p, contacts.Contains(p) ? "Stay" : "Enter");
			foreach (var p in contacts.ToList())
				if (!now.Contains(p)) Send(p, "Exit");
			contacts.Clear();
			contacts.UnionWith(now);
		}

		static void Send((Collider a, Collider b) p, string phase)
		{
			bool trigger = p.a.isTrigger || p.b.isTrigger;
			if (!trigger && (p.a is CharacterController || p.b is CharacterController)) return;
			SendTo(p.a, p.b, trigger, phase);
			SendTo(p.b, p.a, trigger, phase);
		}

		static void SendTo(Collider self, Collider other, bool trigger, string phase)
		{
			if (self.isDestroyed || other.isDestroyed) return;
			// Each contact gets a fixed up normal and the closest point of the other collider's
			// box, where Unity reports the real contact points and normals.
			object arg = trigger ? (object)other : new Collision { collider = other, relativeVelocity = (other.attachedRigidbody?.velocity ?? Vector3.zero) - (self.attachedRigidbody?.velocity ?? Vector3.zero), contacts = new[] { new ContactPoint { point = other.ClosestPoint(self.transform.position), normal = Vector3.up, thisCollider = self, otherCollider = other } } };
			string msg = (trigger ? "OnTrigger" : "OnCollision") + phase;
			var targets = new List<GameObject> { self.gameObject };
			Rigidbody rb = self.attachedRigidbody;
			if (rb != null && rb.gameObject != self.gameObject) targets.Add(rb.gameObject);
			foreach (GameObject g in targets)
				if (!g.isDestroyed && g.activeInHierarchy)
					foreach (Component c in g.components.ToList())
						if (c is MonoBehaviour mb) Engine.Message(mb, msg, arg, true);
		}
	}
}
