// Stand-in for Unity's navigation (UnityEngine.AI): the mesh is everywhere, agents walk straight to their destination.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.AI
{
	public struct NavMeshHit
	{
		public Vector3 position;
		public Vector3 normal;
		public float distance;
		public int mask;
		public bool hit;
	}

	public static class NavMesh
	{
		public const int AllAreas = -1;
		/// <summary>
		/// Always true here, just dropping the point onto the ground; maxDistance and areaMask are
		/// ignored, whereas Unity returns false when no mesh point lies within maxDistance.
		/// </summary>
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			Vector3 p = sourcePosition;
			float g = Physics.GroundHeight(p);
			if (!float.IsInfinity(g)) p.y = g;
			hit = new NavMeshHit { position = p, normal = Vector3.up, distance = Mathf.Abs(p.y - sourcePosition.y), mask = 1, hit = true };
			return true;
		}
	}

	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f, stoppingDistance;
		public bool updatePosition = true, updateRotation = true;
		Vector3 dest;
		bool hasDest;
		Vector3 next;
		bool nextSet;
		public bool isStopped { get; set; }
		public Vector3 velocity { get; private set; }
		public Vector3 destination { get { return hasDest ? dest : nextPosition; } set { SetDestination(value); } }
		public Vector3 nextPosition { get { return nextSet ? next : transform.position; } set { next = value; nextSet = true; } }
		public Vector3 steeringTarget => hasDest ? dest : nextPosition;

		/// <summary>
		/// Always true here, and no path is planned: the agent walks straight at the target over
		/// the ground.
		/// </summary>
		public bool SetDestination(Vector3 target) { dest = target; hasDest = true; return true; }
		public bool Warp(Vector3 p) { transform.position = p; next = p; nextSet = true; hasDest = false; return true; }

		void Step(float dt)
		{
			if (!nextSet || updatePosition) { next = transform.position; nextSet = true; }
			velocity = Vector3.zero;
			if (!hasDest || isStopped) return;
			Vector3 to = dest - next; to.y = 0;
			float d = to.magnitude;
			if (d <= Mathf.Max(stoppingDistance, 0.01f)) return;
			Vector3 step = to / d * Mathf.Min(speed * dt, d - stoppingDistance > 0 ? d - stoppingDistance : d);
			next += step;
			float g = Physics.GroundHeight(next);
			if (!float.IsInfinity(g)) next.y = g;
			velocity = dt > 0 ? step / dt : Vector3.zero;
			if (updatePosition) transform.position = next;
			if (updateRotation && step.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(step);
		}

		static readonly List<NavMeshAgent> all = new List<NavMeshAgent>();
		static bool hooked;
		internal override void OnEngineAwake()
		{
			if (!hooked) { hooked = true; Engine.FrameHooks += Tick; Engine.OnReset += () => all.Clear(); }
			all.Add(this);
			next = transform.position; nextSet = true;
		}
		static void Tick()
		{
			all.RemoveAll(a => a.isDestroyed);
			foreach (NavMeshAgent a in all.ToList()) if (a.isActiveAndEnabled) a.Step(Time.deltaTime);
		}
	}
}
