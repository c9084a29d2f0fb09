/*
 * Keeps a population of rabbits and stags inside a box-shaped area, networked through Photon.
 * Start registers the manager in a static table by view id and starts a coroutine that runs once
 * per second. Each tick counts the child Wildlife objects per type and shows or hides them
 * depending on whether any player is within 500 units. On the master client, each tick also spawns
 * a scene object for any type that is below its cap once that type's randomized respawn time has
 * passed. GetPointWithin picks points by casting rays down onto the terrain layer inside the box.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine.AI;

[RequireComponent( typeof( PhotonView ), typeof( BoxCollider ) )]
public class WildlifeManager : MonoBehaviour {
	PhotonView PView;

	BoxCollider SpawnArea;

	/// <summary>
	/// Cap per animal type, indexed by the integer value of Wildlife.Type; its length also sizes
	/// the per-type timer and count arrays in MasterLogic.
	/// </summary>
	public int[] MaxAnimals;
	/// <summary>
	/// Bounds in seconds of the random delay added to PhotonNetwork.time before the next spawn of a
	/// type.
	/// </summary>
	public float MinRespawnTime;
	public float MaxRespawnTime;

	// Use this for initialization
	void Start() {
		SpawnArea = GetComponent<BoxCollider>();
		PView = GetComponent<PhotonView>();

		StartCoroutine( "MasterLogic" );

		// Add throws if this view id is already registered; OnDestroy removes the entry again.
		AllWildlifeManagersById.Add( PView.viewID, this );
	}

	void OnDestroy() {
		AllWildlifeManagersById.Remove( PView.viewID );
	}

	public static Dictionary<int, WildlifeManager> AllWildlifeManagersById = new Dictionary<int, WildlifeManager>();

	/// <summary>
	/// Returns a terrain point in the box, making up to 20 attempts. With a current position, the
	/// candidate is a horizontal offset of random length between the two separations; without one,
	/// it is a uniform x/z inside the bounds. If no attempt succeeds, it returns the last terrain
	/// hit, or else the current position, or the origin when neither exists.
	/// </summary>
	public Vector3 GetPointWithin( Vector3? currentPosition, float minimumSeparation, float maximumSeparation ) {
		int i = 0;
		Vector3 pos;

		Vector3 fallback = currentPosition.HasValue ? currentPosition.Value : Vector3.zero;

		while(i++ < 20) {
			if(currentPosition.HasValue) {
				float dist = Random.Range( minimumSeparation, maximumSeparation );
				// Flattening the random direction and then normalizing gives a horizontal unit
				// vector, so dist is the exact horizontal offset: dist 6 moves the point 6 units
				// in x/z.
				Vector3 dir = Random.onUnitSphere;
				dir.y = 0.0f;
				dir.Normalize();
				dir *= dist;

				pos.x = currentPosition.Value.x + dir.x;
				pos.z = currentPosition.Value.z + dir.z;
				// Rays start at the top of the box and reach 500 units down.
				pos.y = SpawnArea.bounds.max.y;

				// A candidate outside the box in x or z uses up an attempt without casting a ray.
				if (pos.x < SpawnArea.bounds.min.x || pos.x > SpawnArea.bounds.max.x || pos.z < SpawnArea.bounds.min.z || pos.z > SpawnArea.bounds.max.z) {
					continue;
				}
			} else {
				pos.x = Random.Range( SpawnArea.bounds.min.x, SpawnArea.bounds.max.x );
				pos.z = Random.Range( SpawnArea.bounds.min.z, SpawnArea.bounds.max.z );
				pos.y = SpawnArea.bounds.max.y;
			}

			RaycastHit rh;
			if(Physics.Raycast( pos, Vector3.down, out rh, 500.0f, 1 << LayerMask.NameToLayer( "terrain" ) )) {
				pos = rh.point;
				fallback = pos;

				if (currentPosition.HasValue) {
					// The terrain hit can differ in height, so the full 3D distance is checked
					// again. For example, with a range of 2 to 5, an offset of 4 horizontal and 4
					// vertical gives about 5.66 and is rejected, though it still becomes the
					// fallback.
					float dist = (rh.point - (Vector3)(currentPosition)).magnitude;
					
					if(currentPosition.HasValue && (dist < minimumSeparation || dist > maximumSeparation)) {
						continue;
					}
				}
				
				return pos;
			}
		}

		return fallback;
	}

	IEnumerator MasterLogic() {
		// The array starts zero-filled, so on the first master tick every type is already due.
		double[] nextAnimalSpawnTime = new double[this.MaxAnimals.Length];

		while(gameObject.activeInHierarchy) {
			yield return new WaitForSeconds( 1.0f );

			bool enableAnimals = false;
			foreach(var p in NetworkPlayerMove.AllPlayersByViewId.Values) {
				// Compared squared, so any player within 500 units switches the animals on.
				if((p.transform.position - transform.position).sqrMagnitude < 500.0f * 500.0f) {
					enableAnimals = true;
					break;
				}
			}

			int[] liveAnimals = new int[MaxAnimals.Length];
			foreach(Transform t in transform) {
				Wildlife wl = t.GetComponent<Wildlife>();
				if(wl == null)
					continue;
				// The Type value indexes the counts, and hidden animals still count toward the
				// cap.
				liveAnimals[(int)(wl.Type)]++;
				wl.gameObject.SetActive( enableAnimals );
			}

			// Non-master clients keep pushing their timers forward, so a client that becomes
			// master waits a full random delay before it spawns.
			if(!PhotonNetwork.isMasterClient) {
				for(int i = 0; i < MaxAnimals.Length; i++) {
					nextAnimalSpawnTime[i] = PhotonNetwork.time + Random.Range( MinRespawnTime, MaxRespawnTime );
				}

				continue;
			}

			for(int i = 0; i < MaxAnimals.Length; i++) {
				// At most one animal per type is spawned per tick.
				if(nextAnimalSpawnTime[i] < PhotonNetwork.time && liveAnimals[i] < MaxAnimals[i]) {
					if(i == 0) {
						nextAnimalSpawnTime[i] = PhotonNetwork.time + Random.Range( MinRespawnTime, MaxRespawnTime );
						// A null position means anywhere in the box; the manager's view id travels
						// as instantiation data.
						PhotonNetwork.InstantiateSceneObject( "Rabbit", GetPointWithin( null, 0, 10000 ), Quaternion.identity, 0, new object[] { PView.viewID } );
					} else if(i == 1) {
						nextAnimalSpawnTime[i] = PhotonNetwork.time + Random.Range( MinRespawnTime, MaxRespawnTime );
						PhotonNetwork.InstantiateSceneObject( "Stag", GetPointWithin( null, 0, 10000 ), Quaternion.identity, 0, new object[] { PView.viewID } );
					} else {
						Debug.LogError( "Unsupported animal type for instantiation" );
					}
				}
			}
		}
	}
}
