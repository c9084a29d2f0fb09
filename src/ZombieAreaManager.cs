/*
 * Manages a zone of networked zombies. Start optionally drops the waypoints onto surfaces below
 * them, registers the zone by view id so that Zombie.Awake can find it, and starts a coroutine
 * that runs every two seconds. On the master, each tick turns the zombie container off when the
 * nearest player is beyond 250 units, and otherwise tops up the zombies one per tick. Other
 * clients toggle the container by the local player's distance alone.
 */
using UnityEngine;
using UnityEngine.AI;
using Photon;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class ZombieAreaManager : MonoBehaviour {
    public PhotonView PView;

    public static Dictionary<int, ZombieAreaManager> AllZonesById = new Dictionary<int, ZombieAreaManager>();

    /// <summary>
    /// Added to every zone's ZombieCount when deciding whether to spawn.
    /// </summary>
    public static int ExtraZombieCount = 0;
    /// <summary>
    /// Spawning is gated on this flag only for the prefab named Mutant.
    /// </summary>
    public static bool MutantsEnabled = false;

    public string ZombiePrefabName;

    public Transform WaypointsContainer;

    public Transform ZombiesContainer;

    public int ZombieCount;

    /// <summary>
    /// With this set, a waypoint that no downward ray hits within 100 units is deactivated.
    /// </summary>
    public bool RaytracePositionToSurfaceAtStart;

    void Start() {
        if(RaytracePositionToSurfaceAtStart) {
            foreach(Transform t in WaypointsContainer) {
                Ray r = new Ray( t.position, Vector3.down );
                RaycastHit rh;
                if(Physics.Raycast( r, out rh, 100.0f, 278528 )) {
                    t.position = rh.point;
                } else {
                    t.gameObject.SetActive( false );
                }
            }
        }

        // Zombie.Awake looks zones up in this table by the id sent as instantiation data; a
        // duplicate id throws.
        AllZonesById.Add( PView.viewID, this );

        StartCoroutine( "MasterLogic" );
    }

    void OnDestroy() {
        AllZonesById.Remove( PView.viewID );
    }

    IEnumerator MasterLogic() {
        while(gameObject.activeInHierarchy) {
            yield return new WaitForSeconds( 2.0f );

            if(PhotonNetwork.isMasterClient) {
                // Zero doubles as "not set", so with no players the value stays zero and the
                // container is switched on.
                float lowestSqrDist = 0;

                //get sqr dist to closest player
                foreach(NetworkPlayerMove npm in NetworkPlayerMove.AllPlayersByViewId.Values) {
                    float d = (transform.position - npm.transform.position).sqrMagnitude;
                    if(lowestSqrDist == 0 || d < lowestSqrDist) {
                        lowestSqrDist = d;
                    }
                }


                if(lowestSqrDist > 250.0f * 250.0f) {
                    //turn off
                    ZombiesContainer.gameObject.SetActive( false );
                } else {
                    //turn on and spawn maybe

                    if(!ZombiesContainer.gameObject.activeInHierarchy) {
                        ZombiesContainer.gameObject.SetActive( true );
                    }

                    // Makes at most one spawn attempt per tick; the child count includes inactive
                    // zombies.
                    if(ZombiesContainer.childCount < ZombieCount + ExtraZombieCount) {
                        this.SpawnZombieIfPossible();
                    }
                }
            } else {
                if(LocalPlayerMove.Instance != null) {
                    if((LocalPlayerMove.Instance.transform.position - this.transform.position).sqrMagnitude < 250.0f * 250.0f) {
                        this.ZombiesContainer.gameObject.SetActive( true );
                    } else {
                        this.ZombiesContainer.gameObject.SetActive( false );
                    }
                }
            }
        }
    }

    void SpawnZombieIfPossible() {
        if(ZombiePrefabName == "Mutant" && !MutantsEnabled) {
            return;
        }

        // Picks one random waypoint per attempt; a rejected pick waits for the next tick.
        Transform wp = WaypointsContainer.GetChild( UnityEngine.Random.Range( 0, WaypointsContainer.childCount ) );

        //Check distances for this waypoint
        float lowestSqrDist = 0;

        //get sqr dist to closest player
        foreach(NetworkPlayerMove npm in NetworkPlayerMove.AllPlayersByViewId.Values) {
            float d = (wp.position - npm.transform.position).sqrMagnitude;
            if(lowestSqrDist == 0 || d < lowestSqrDist) {
                lowestSqrDist = d;
            }
        }

        // Spawns only 20 to 500 units from the nearest player, so zombies never appear right
        // beside a player.
        if(lowestSqrDist > 500.0f * 500.0f) {
            return;
        }

        if(lowestSqrDist < 20.0f * 20.0f) {
            return;
        }

        NavMeshHit hit;
        // The waypoint needs navmesh within 1 unit; the zone's view id becomes the instantiation
        // data that Zombie.Awake reads.
        if(NavMesh.SamplePosition( wp.transform.position, out hit, 1.0f, NavMesh.AllAreas ))
        {
            PhotonNetwork.InstantiateSceneObject( ZombiePrefabName, hit.position, Quaternion.identity, 0, new object[] { PView.viewID } );
        }
    }
}
