// Part of the host program that plays the engine's part: the fight area's prefabs: the zombies ("Zombie" and
// "Mutant"), the animals ("Rabbit" and "Stag"), the player's punching hands and his weapon's swing.
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using static Host.Build;

namespace Host
{
	public static partial class Prefabs
	{
		static void Fight(GameObject player)
		{
			PhotonNetwork.Prefabs["Zombie"] = ZombiePrefab("Zombie", Zombie.ZombieType.Infected, 300, 100f);
			PhotonNetwork.Prefabs["Mutant"] = ZombiePrefab("Mutant", Zombie.ZombieType.Mutant, 800, 200f);
			PhotonNetwork.Prefabs["Rabbit"] = Animal("Rabbit", Wildlife.AnimalType.Rabbit, 0.4f, 50, 12, 6, 7f, 1.5f);
			PhotonNetwork.Prefabs["Stag"] = Animal("Stag", Wildlife.AnimalType.Stag, 1.8f, 300, 30, 15, 9f, 2f);
			// a punch reaches 0.9 m ahead; a held weapon rests raised at head height, drawn back out of a near zombie's
			// box, and a swing carries it 1 m ahead (over a zombie's outheld arms) and back
			Transform weapon = Find(player, "weapon").transform;
			weapon.localPosition = new Vector3(0, 1.75f, -0.9f);
			Add<Swing>(player, w => { w.weapon = weapon; w.clips = Find(player, "playerModel").GetComponent<Animation>(); });
			foreach (string hand in new[] { "leftHandTrigger", "rightHandTrigger" })
			{
				GameObject h = Find(player, hand);
				h.transform.localPosition += new Vector3(0, 0, 0.4f);
				h.GetComponent<SphereCollider>().radius = 0.2f;
				Add<punchTrigger>(h);
			}
		}

		/// <summary>A zombie as Zombie and ZombieWeapon use it: a body on layer "zombie", its arms held out 0.6 m, and
		/// its hitting hand at their end.</summary>
		static GameObject ZombiePrefab(string name, Zombie.ZombieType type, int health, float damage)
		{
			GameObject z = Prefab(name, typeof(PhotonView), typeof(NavMeshAgent), typeof(Animator), typeof(BoxCollider), typeof(AudioSource));
			z.tag = "zombie";
			z.layer = LayerMask.NameToLayer("zombie");
			BoxCollider body = z.GetComponent<BoxCollider>();
			body.center = new Vector3(0, 1f, 0.1f);
			body.size = new Vector3(0.8f, 2f, 1f);
			// the Animator's "state" follows Zombie.ZombieState: Idle, Patrolling, HuntingPlayer, Dead
			Animator animator = z.GetComponent<Animator>();
			string[] states = { "Idle", "Walk", "Run", "Dead" };
			animator.runtimeAnimatorController = new RuntimeAnimatorController { states = states, intTransitions = states.Select((s, i) => ("state", i, s)).ToList() };
			AudioSource chase = Obj("ChaseAudio", z, typeof(AudioSource)).GetComponent<AudioSource>();
			chase.clip = new AudioClip { name = "zombieChase" };
			chase.loop = true;
			GameObject hand = Obj("ZombieWeapon", z, typeof(SphereCollider));
			hand.transform.localPosition = new Vector3(0, 1.2f, 0.3f);
			SphereCollider reach = hand.GetComponent<SphereCollider>();
			reach.isTrigger = true;
			reach.radius = 0.3f;
			PhotonView view = z.GetComponent<PhotonView>();
			Zombie zombie = Add<Zombie>(z, c =>
			{
				c.PView = view; c.agent = z.GetComponent<NavMeshAgent>(); c.Animator = animator;
				c.Audio = z.GetComponent<AudioSource>(); c.ChaseAudio = chase;
				c.Type = type; c.MaxHealth = health; c.currentHealth = health; c.damageDone = damage;
				c.TargetMaxDistanceFromPatrolAreaSqr = 80f * 80f;
				c.TargetGainAlwaysDistanceSqr = 12f * 12f;
				c.TargetGainMaxDistanceSqr = 30f * 30f;
				c.StateSounds = new[] { ("zombieIdle", true), ("zombieMoan", true), ("zombieScream", false), ("zombieDie", false) }
					.Select(s => new Zombie.ZombieAudio { Clips = new[] { new AudioClip { name = s.Item1 } }, Loop = s.Item2 }).ToList();
			});
			view.observed = zombie;
			view.ObservedComponents.Add(zombie);
			Add<ZombieWeapon>(hand, w => { w.collider = reach; w.parentZombie = zombie; });
			return z;
		}

		/// <summary>What the hit clip does to the weapon bone in a scene: forward into reach and back while it plays.</summary>
		class Swing : MonoBehaviour
		{
			public Transform weapon;
			public Animation clips;

			void LateUpdate()
			{
				AnimationState hit = clips["hitAnimation"];
				Vector3 p = weapon.localPosition;
				p.z = -0.9f + (hit.enabled ? 1.7f * Mathf.Sin(Mathf.PI * hit.normalizedTime) : 0f);
				weapon.localPosition = p;
			}
		}

		/// <summary>An animal on layer "animal", walking on its CharacterController.</summary>
		static GameObject Animal(string name, Wildlife.AnimalType type, float height, int health, int nervous, int fleeing, float run, float walk)
		{
			GameObject a = Prefab(name, typeof(PhotonView), typeof(CharacterController), typeof(Animator));
			a.layer = LayerMask.NameToLayer("animal");
			CharacterController cc = a.GetComponent<CharacterController>();
			cc.height = height;
			cc.radius = height * 0.4f;
			cc.center = new Vector3(0, height * 0.5f, 0);
			a.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { states = new[] { "Idle", "Walk", "Run", "Nervous", "Death" } };
			Wildlife w = Add<Wildlife>(a, l =>
			{
				l.Type = type; l.Health = health; l.NervousDistance = nervous; l.FleeingDistance = fleeing;
				l.StateRetainTimer = 5f; l.RunSpeed = run; l.WalkSpeed = walk;
			});
			PhotonView view = a.GetComponent<PhotonView>();
			view.observed = w;
			view.ObservedComponents.Add(w);
			return a;
		}
	}
}
