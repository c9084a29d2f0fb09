/*
 * Drives a networked zombie as a state machine of Idle, Patrolling, HuntingPlayer and Dead. The
 * master client decides the transitions and broadcasts them through the ChangeZombieState RPC, so
 * every client applies the same state, speed, destination, animation and sound. Awake reads the
 * zone's view id from the instantiation data, parents the zombie under that zone and registers it
 * in a static table, and a client that enables a zombie asks the master for its position and
 * state. Position and health are streamed in OnPhotonSerializeView, and the local copy is warped
 * when drift grows large. The master puts the zombie to sleep at zero health and wakes it later by
 * time of day or by server time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

[RequireComponent( typeof( NavMeshAgent ) )]
public class Zombie : MonoBehaviour {
    public NavMeshAgent agent;
    public PhotonView PView;
    public Animator Animator;
    public AudioSource Audio;
    public AudioSource ChaseAudio;
    float lastAnimatorTime;

    /// <summary>
    /// Cleared until the first serialized update arrives, which guarantees that the first sync
    /// re-enables the agent and tries to warp it.
    /// </summary>
    bool initialSet = false;

    public enum ZombieType {
        Infected,
        Mutant,
    }

    public enum ZombieState {
        Idle,
        Patrolling,
        HuntingPlayer,
        Dead,
    }

    /// <summary>
    /// Chooses which pair of static speeds Awake copies into runSpeed and walkSpeed.
    /// </summary>
    public ZombieType Type;

    /// <summary>
    /// Its integer value also indexes StateSounds and is sent to the Animator's state parameter.
    /// </summary>
    public ZombieState currentState;
    /// <summary>
    /// View id of the hunted player in NetworkPlayerMove.AllPlayersByViewId, or -1 while
    /// patrolling.
    /// </summary>
    public int TargetPlayerId;
    public int TargetWaypointId;
    public int MaxHealth;
    public float currentHealth;
    /// <summary>
    /// All three ranges are squared distances compared with sqrMagnitude values; the patrol limit
    /// is measured from the Waypoints container's position.
    /// </summary>
    public float TargetMaxDistanceFromPatrolAreaSqr;
    public float TargetGainAlwaysDistanceSqr;
    public float TargetGainMaxDistanceSqr;

    /// <summary>
    /// Awake copies these into per-zombie fields, so changing them only affects zombies created
    /// afterwards.
    /// </summary>
    public static float zombieRunSpeed = 5.0f; // Run Speed for infected zombies
    public static float zombieWalkSpeed = 2.0f; // Walk Speed for infected zombies
    public static float mutantRunSpeed = 5.0f; // Run Speed for mutant zombies
    public static float mutantWalkSpeed = 2.0f; // Walk Speed for mutant zombies
    private float runSpeed = 5.0f; // Run Speed for attached zombie
    private float walkSpeed = 2.0f; // Walk Speed for attached zombie

    public float damageDone = 100.0f; // Damage done by zombies when attacking

    private Vector2 smoothDeltaPosition = Vector2.zero;
    private Vector2 velocity = Vector2.zero;

    [Serializable]
    public class ZombieAudio {
        public AudioClip[] Clips;
        public bool Loop;
    }

    /// <summary>
    /// Indexed by ZombieState value, so it needs one entry per state; an entry with no clips leaves
    /// the current audio playing.
    /// </summary>
    public List<ZombieAudio> StateSounds;
    /// <summary>
    /// Time.time of the last state change; a hunt can only be abandoned once 4 seconds have passed
    /// since then.
    /// </summary>
    float stateTimer;

    /// <summary>
    /// Set only after a successful sight raycast, after which further sight checks wait one second.
    /// </summary>
    float lastRaycast;

    public AudioClip Attack;

    public Transform Waypoints;

    public static Dictionary<int, Zombie> AllZombiesById = new Dictionary<int, Zombie>();

    void Awake() {
        // The spawning zone passes its view id as the first instantiation value; if that zone is
        // not registered, the dictionary lookup throws.
        int parentZoneId = (int)PView.instantiationData[0];
        ZombieAreaManager parentZone = ZombieAreaManager.AllZonesById[parentZoneId];
        transform.SetParent( parentZone.ZombiesContainer );

        Waypoints = parentZone.WaypointsContainer;

        // Add throws on a duplicate view id; OnDestroy removes the entry.
        AllZombiesById.Add( PView.viewID, this );

        if (this.Type == ZombieType.Infected) {
            runSpeed = Zombie.zombieRunSpeed;
            walkSpeed = Zombie.zombieWalkSpeed;
        } else if (this.Type == ZombieType.Mutant) {
            runSpeed = mutantRunSpeed;
            walkSpeed = mutantWalkSpeed;
        }

    }

    void Start() {
        // Starts with the agent not moving the transform, so OnAnimatorMove copies nextPosition
        // into it instead.
        agent.updatePosition = false;
        lastAnimatorTime = Time.time;
    }

    void OnEnable() {
        // Each non-owner client asks the master on enable for position, destination and state,
        // passing its own player id so the replies go to it alone.
        if(!PView.isMine) {
            PView.RPC( "OnStartGetPosition", PhotonTargets.MasterClient, transform.position, agent.destination, PhotonNetwork.player.ID );
            PView.RPC( "OnStartGetState", PhotonTargets.MasterClient, PhotonNetwork.player.ID );
        }
    }

    void OnDestroy() {
        AllZombiesById.Remove( PView.viewID );
    }

    /// <summary>
    /// Returns a random child index of Waypoints. When KOTH_Gas.I is set, it takes up to 32 random
    /// picks and returns the first pick for which IsInside is true. Otherwise it returns the pick
    /// closest to ActiveCentre, starting from index 0.
    /// </summary>
    int GetWaypointIndex {
        get {
            if(KOTH_Gas.I != null) {
                int i = 0;
                int fallback = 0;
                float closestDist = float.MaxValue;
                while(i++ < 32) {
                    int id = UnityEngine.Random.Range( 0, Waypoints.childCount );

                    if(KOTH_Gas.I.IsInside( Waypoints.GetChild( id ).position )) {
                        return id;
                    } else {
                        float dist = (KOTH_Gas.I.ActiveCentre - Waypoints.GetChild( id ).position).magnitude;
                        if(dist < closestDist) {
                            fallback = id;
                            closestDist = dist;
                        }
                    }
                }

                return fallback;
            }

            return UnityEngine.Random.Range( 0, Waypoints.childCount );
        }
    }

    void Update() {
        if(!this.PView.isMine) {
            // A client warps once drift from the last master position exceeds 2 units (4 squared)
            // and a navmesh point lies within 5 units of the shifted position.
            if(this.clientPositionDelta.sqrMagnitude > 4.0f) {
                NavMeshHit hit;
                if(NavMesh.SamplePosition( transform.position + this.clientPositionDelta, out hit, 5.0f, NavMesh.AllAreas ))
                {
                    agent.Warp( this.lastMasterPosition );

                    this.clientPositionDelta = Vector3.zero;
                }
            }
        }

        if(agent.enabled) {
            if(currentState == ZombieState.Idle) {
                waitIdleTimer -= Time.deltaTime;

                // The timer runs down on every client, but only the master ends idling and sends a
                // patrol waypoint.
                if(PhotonNetwork.isMasterClient && waitIdleTimer < 0.0f) {
                    PView.RPC( "ChangeZombieState", PhotonTargets.All, (int)ZombieState.Patrolling, GetWaypointIndex, 0.0f );
                }
            } else if(currentState == ZombieState.Patrolling) {
                // Outside half of the squared patrol limit the zombie runs; a limit of 400 makes
                // it run beyond about 14.1 units from the container.
                if((transform.position - Waypoints.transform.position).sqrMagnitude > TargetMaxDistanceFromPatrolAreaSqr * 0.5f) {
                    agent.speed = runSpeed;
                } else {
                    agent.speed = walkSpeed;
                }

                if(PhotonNetwork.isMasterClient) {
                    // Within about 0.84 units of the destination (0.7 squared), the zombie idles
                    // for 2 to 5 seconds; the waypoint index sent along is not used by Idle.
                    if((agent.destination - transform.position).sqrMagnitude < 0.7) {
                        PView.RPC( "ChangeZombieState", PhotonTargets.All, (int)ZombieState.Idle, GetWaypointIndex, UnityEngine.Random.Range( 2.0f, 5.0f ) );
                    } else {
                        foreach(NetworkPlayerMove npm in NetworkPlayerMove.AllPlayersByViewId.Values) {
                            Vector3 vectorToPlayer = npm.transform.position - transform.position;
                            float sqrDist = vectorToPlayer.sqrMagnitude;
                            // Near players are acquired without a sight check, but only while the
                            // zombie is well inside the zone: its squared distance from the
                            // container must be below half the limit minus the always-gain range.
                            // Later players in the loop may send further hunting RPCs, which
                            // ChangeZombieState drops once the zombie is already hunting.
                            if(sqrDist < TargetGainAlwaysDistanceSqr) {
                                if((transform.position - Waypoints.transform.position).sqrMagnitude < TargetMaxDistanceFromPatrolAreaSqr * 0.5f - TargetGainAlwaysDistanceSqr) {
                                    PView.RPC( "ChangeZombieState", PhotonTargets.All, (int)ZombieState.HuntingPlayer, npm.photonView.viewID, 0.0f );
                                    Debug.Log( "Target acquired - within minimum range" );
                                    continue;
                                }
                            }

                            // Farther players need the zombie to face them, with a dot product
                            // above 0.15 (about 81 degrees off forward), and a ray whose first hit
                            // lies on the player layer.
                            if(sqrDist < TargetGainMaxDistanceSqr) {
                                if((transform.position - Waypoints.transform.position).sqrMagnitude < TargetMaxDistanceFromPatrolAreaSqr * 0.5f - TargetGainAlwaysDistanceSqr) {
                                    //within max distance to target and zone
                                    bool facingTowards = Vector3.Dot( transform.forward, vectorToPlayer.normalized ) > 0.15f;

                                    if(facingTowards) {
                                        RaycastHit hit;
                                        Ray r = new Ray( transform.position, vectorToPlayer );

                                        if(Time.time - lastRaycast > 1.0f && Physics.Raycast( r, out hit, TargetGainMaxDistanceSqr ) && hit.collider.gameObject.layer == LayerMask.NameToLayer( "player" )) {
                                            PView.RPC( "ChangeZombieState", PhotonTargets.All, (int)ZombieState.HuntingPlayer, npm.photonView.viewID, 0.0f );
                                            lastRaycast = Time.time;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            } else if(currentState == ZombieState.HuntingPlayer) {
                // A target missing from the player table makes the master send the zombie back to
                // patrolling; this includes the -1 id sent when no attacker was found.
                if(NetworkPlayerMove.AllPlayersByViewId.TryGetValue( TargetPlayerId, out NetworkPlayerMove aliveTarget )) {
                    // Steers only when layer 0 of the Animator is not in a transition.
                    if(!Animator.IsInTransition( 0 )) {
                        if(!Animator.GetCurrentAnimatorStateInfo( 0 ).IsName( "Alerted" )) {
                            Vector3 toTarget = aliveTarget.transform.position - transform.position;
                            Animator.SetFloat( "distanceToTarget", toTarget.magnitude );

                            // Beyond 1 unit, the agent chases a point 0.8 units short of the
                            // target. Within 1 unit, agent rotation is switched off and the body
                            // is turned by hand toward the target on the horizontal plane.
                            if(toTarget.sqrMagnitude > 1.0f) {
                                agent.updateRotation = true;

                                // always run to this target
                                Vector3 shortOfTarget = aliveTarget.transform.position - transform.position;
                                agent.SetDestination( aliveTarget.transform.position - shortOfTarget.normalized * 0.8f );

                                if(!ChaseAudio.isPlaying) {
                                    ChaseAudio.Play();
                                }
                            } else {
                                // facing check happens here
                                agent.updateRotation = false;

                                Vector3 facing = (aliveTarget.transform.position - transform.position);
                                facing.y = 0;
                                facing = facing.normalized;

                                transform.rotation = Quaternion.LookRotation( facing );

                                if(ChaseAudio.isPlaying) {
                                    ChaseAudio.Stop();
                                }
                            }
                        } else {
                            // alerted, need to specify where the target is facing
                            transform.rotation = Quaternion.LookRotation( (aliveTarget.transform.position - transform.position).normalized, Vector3.up );
                            // While the Alerted animation plays, the zombie stands still and faces
                            // the target.
                            agent.SetDestination( transform.position );
                        }
                    }

                    // gives up after some time
                    if(PhotonNetwork.isMasterClient && Time.time - stateTimer > 4.0f) {
                        // After 4 seconds in the state, the master gives up if the target is
                        // farther than the square root of 2500 plus twice the squared gain range.
                        // For example, a squared gain of 900 gives about 65.6 units. It also gives
                        // up if the zombie has left the full patrol limit.
                        if((transform.position - aliveTarget.transform.position).sqrMagnitude > 2500.0f + TargetGainMaxDistanceSqr * 2.0f) { // distance lost for hunting
                            PView.RPC( "ChangeZombieState", PhotonTargets.All, (int)ZombieState.Patrolling, GetWaypointIndex, 0.0f );
                        }
                        else if((transform.position - Waypoints.transform.position).sqrMagnitude > TargetMaxDistanceFromPatrolAreaSqr) {
                            PView.RPC( "ChangeZombieState", PhotonTargets.All, (int)ZombieState.Patrolling, GetWaypointIndex, 0.0f );
                        }
                    }
                } else {
                    if(PhotonNetwork.isMasterClient) {
                        PView.RPC( "ChangeZombieState", PhotonTargets.All, (int)ZombieState.Patrolling, GetWaypointIndex, 0.0f );
                    }
                }
            }

            // Beyond 250 units from the local player, the Animator is off and the agent moves the
            // transform directly; closer in, OnAnimatorMove applies nextPosition.
            if(LocalPlayerMove.Instance != null && (LocalPlayerMove.Instance.transform.position - transform.position).sqrMagnitude > 250.0f * 250.0f) {
                Animator.enabled = false;
                agent.updatePosition = true;
            } else {
                Animator.enabled = true;
                agent.updatePosition = false;
            }

            {
                // Feeds the Animator the normalized movement direction in the zombie's local
                // frame; a zero delta normalizes to zero.
                Vector3 worldDeltaPosition = agent.nextPosition - transform.position;
                worldDeltaPosition.y = 0;
                worldDeltaPosition.Normalize();

                float dx = Vector3.Dot( transform.right, worldDeltaPosition );
                float dy = Vector3.Dot( transform.forward, worldDeltaPosition );
                Vector2 deltaPosition = new Vector2( dx, dy );

                Animator.SetFloat( "velX", deltaPosition.y );
                Animator.SetFloat( "velY", deltaPosition.x );
            }
        }

        if(PhotonNetwork.isMasterClient) {
            // The master records its own position, which OnPhotonSerializeView streams to the
            // other clients.
            this.lastMasterPosition = transform.position;

            // When health reaches zero, the zombie makes one Dead transition. With the day/night
            // manager the wake-up value is a time of day in hours; without it, the wake-up is a
            // server timestamp in milliseconds, 1 to 10 minutes ahead.
            if(currentHealth <= 0 && currentState != ZombieState.Dead) {
                if(GameManager.instance.UseDayNightManager) {
                    // At night the zombie waits 0.25 to 0.75 hours, and by day 1 to 3 hours. A
                    // night value past 23.99 is redrawn near the start of the day, so tod 23.8
                    // plus 0.5 becomes a new draw such as 0.5.
                    if(DayNightMan.instance.tod < 6.0f || DayNightMan.instance.tod > 18.0f) {
                        timeOfDayWakeup = DayNightMan.instance.tod + UnityEngine.Random.Range( 0.25f, 0.75f );
                        if(timeOfDayWakeup > 23.99f) {
                            timeOfDayWakeup = UnityEngine.Random.Range( 0.25f, 0.75f );
                        }
                    } else {
                        timeOfDayWakeup = DayNightMan.instance.tod + UnityEngine.Random.Range( 1f, 3f );
                    }
                } else {
                    timeOfDayWakeup = PhotonNetwork.ServerTimestamp + UnityEngine.Random.Range( 60, 60 * 10 ) * 1000.0f;
                }

                PView.RPC( "ChangeZombieState", PhotonTargets.All, (int)ZombieState.Dead, 0, timeOfDayWakeup );
            } else if(currentState == ZombieState.Dead) {
                // With a wake-up of 0.5 and a tod of 23.9, tod is larger but the difference of
                // 23.4 is not under 12, so the zombie waits until 0.5 the next day.
                if(GameManager.instance.UseDayNightManager) {
                    if(DayNightMan.instance.tod > timeOfDayWakeup && DayNightMan.instance.tod - timeOfDayWakeup < 12.0f) { // a wake-up wrapped past midnight waits for the new day
                        PView.RPC( "ChangeZombieState", PhotonTargets.All, (int)ZombieState.Idle, 0, UnityEngine.Random.Range( 2.0f, 5.0f ) );
                    }
                } else {
                    if(PhotonNetwork.ServerTimestamp > timeOfDayWakeup) {
                        PView.RPC( "ChangeZombieState", PhotonTargets.All, (int)ZombieState.Idle, 0, UnityEngine.Random.Range( 2.0f, 5.0f ) );
                    }
                }
            }
        }
    }

    //state and transform initialization
    [PunRPC]
    public void OnStartGetPosition( Vector3 position, Vector3 destination, int playerId ) {
        // Runs on both sides. The master replies only to the asking player, sending its own
        // position and destination with -1 as the player id. The receiver snaps both values to
        // navmesh within 5 units, and each one is skipped if no navmesh point is found.
        if(PhotonNetwork.isMasterClient) {
            PhotonPlayer player = null;
            // Linear search of the player list by id; an unknown id ends the call silently.
            foreach(PhotonPlayer p in PhotonNetwork.playerList) {
                if(p.ID == playerId) {
                    player = p;
                    break;
                }
            }

            if(player == null) {
                return;
            }


            PView.RPC( "OnStartGetPosition", player, this.transform.position, agent.destination, -1 );
        } else {
            NavMeshHit hit;
            if(NavMesh.SamplePosition( position, out hit, 5.0f, NavMesh.AllAreas ))
            {
                agent.Warp( hit.position );
                this.transform.position = hit.position;
            }
            if(NavMesh.SamplePosition( destination, out hit, 5.0f, NavMesh.AllAreas ))
            {
                agent.SetDestination( hit.position );
            }
        }
    }

    [PunRPC]
    public void OnStartGetState( int playerId ) {
        PhotonPlayer player = null;
        foreach(PhotonPlayer p in PhotonNetwork.playerList) {
            if(p.ID == playerId) {
                player = p;
                break;
            }
        }

        if(player == null) {
            return;
        }

        if(this.currentState == ZombieState.Dead) {
            PView.RPC( "ChangeZombieState", player, (int)ZombieState.Dead, 0, timeOfDayWakeup );
        } else if(this.currentState == ZombieState.HuntingPlayer) {
            PView.RPC( "ChangeZombieState", player, (int)ZombieState.HuntingPlayer, TargetPlayerId, 0f );
        } else if(this.currentState == ZombieState.Idle) {
            PView.RPC( "ChangeZombieState", player, (int)ZombieState.Idle, TargetPlayerId, waitIdleTimer );
        } else if(this.currentState == ZombieState.Patrolling) {
            PView.RPC( "ChangeZombieState", player, (int)ZombieState.Patrolling, TargetWaypointId, 0f );
        } else {
            Debug.LogError( "State not supported" );
        }
    }

    [PunRPC]
    public void ChangeZombieState( int newState, int targetId, float time ) {
        // Inactive zombies ignore state changes and catch up through the requests sent from
        // OnEnable.
        if(!this.gameObject.activeInHierarchy) {
            return;
        }

        if(!Enum.IsDefined( typeof( ZombieState ), newState )) {
            return;
        }

        ZombieState state = (ZombieState)newState;

        if(ChaseAudio.isPlaying) {
            ChaseAudio.Stop();
        }

        agent.updateRotation = true;

        if(state == ZombieState.HuntingPlayer) {
            // Hunting requests for a dead or already hunting zombie are dropped, so the first
            // target sticks.
            if(currentState == ZombieState.Dead || currentState == ZombieState.HuntingPlayer) {
                return;
            }

            if(GameManager.instance.UseDayNightManager) {
                // At night (before 6 or after 18), hunters run 1.5 times faster: a runSpeed of 5
                // gives 7.5.
                agent.speed = DayNightMan.instance.tod < 6 || DayNightMan.instance.tod > 18 ? 1.5f * runSpeed : runSpeed;
            } else {
                agent.speed = runSpeed;
            }

            //TargetId should not be invalid (-1) at this stage
            TargetPlayerId = targetId;
            NetworkPlayerMove.AllPlayersByViewId.TryGetValue( TargetPlayerId, out NetworkPlayerMove aliveTarget );
        } else if(state == ZombieState.Patrolling) {
            // An out-of-range waypoint index drops the whole change, including the animation and
            // sound updates.
            if(targetId < 0 || targetId >= Waypoints.childCount) {
                return;
            }

            TargetWaypointId = targetId;

            agent.speed = walkSpeed;

            TargetPlayerId = -1;
            agent.enabled = true;
            agent.updateRotation = true;
            agent.updatePosition = true;

            Transform wp = Waypoints.GetChild( TargetWaypointId );
            NavMeshHit hit;

            // Samples navmesh within 10 units of the waypoint.
            if(gameObject.activeInHierarchy && NavMesh.SamplePosition( wp.position, out hit, 10.0f, NavMesh.AllAreas )) {
                agent.SetDestination( hit.position );
            } else {
                Debug.LogError( "Unable to set patrol target position - no navmesh sample possible" );
            }
        } else if(state == ZombieState.Dead) {
            // With the agent disabled, the movement block in Update is skipped until an Idle
            // change re-enables it.
            agent.enabled = false;

            timeOfDayWakeup = time;
        } else if(state == ZombieState.Idle) {
            agent.enabled = true;

            waitIdleTimer = time;

            agent.speed = 0;

            // Health is restored to MaxHealth only when waking from Dead.
            if(currentState == ZombieState.Dead) {
                currentHealth = MaxHealth;
            }
        }

        Animator.SetInteger( "state", (int)state );

        currentState = state;
        stateTimer = Time.time;

        // Looks up the sound entry for the state just set.
        ZombieAudio zombieAudio = this.StateSounds[(int)currentState];
        if(zombieAudio.Clips.Length > 0) {
            Audio.Stop();
            Audio.clip = zombieAudio.Clips[UnityEngine.Random.Range( 0, zombieAudio.Clips.Length )];
            Audio.loop = zombieAudio.Loop;
            Audio.Play();
        }
    }

    /// <summary>
    /// Remaining idle seconds; Update counts it down, and OnStartGetState sends it to players who
    /// ask.
    /// </summary>
    float waitIdleTimer = 0;

    /// <summary>
    /// Holds either hours of day or a server millisecond timestamp, depending on
    /// UseDayNightManager.
    /// </summary>
    float timeOfDayWakeup = 0;

    /// <summary>
    /// Gap between the last received master position and the local position, set in
    /// OnPhotonSerializeView and consumed in Update.
    /// </summary>
    Vector3 clientPositionDelta;
    Vector3 lastMasterPosition;

    void OnAnimatorMove() {
        // When the agent does not move the transform, this callback applies the agent's simulated
        // position on each animator step.
        if(!agent.updatePosition) {
            transform.position = agent.nextPosition;
            this.lastAnimatorTime = Time.time;
        }
    }

    void OnPhotonSerializeView( PhotonStream stream, PhotonMessageInfo info ) {
        // Serialize writes on the owner and reads on the other clients, so both fields must keep
        // the same order on both sides.
        stream.Serialize( ref this.lastMasterPosition );
        stream.Serialize( ref this.currentHealth );

        if(!PView.isMine) {
            if(this.gameObject.activeInHierarchy) {
                this.clientPositionDelta = this.lastMasterPosition - this.transform.position;
                // On the first update, or when drift exceeds 4 units (16 squared), the agent is
                // re-enabled and warped if navmesh lies within 5 units of the master position.
                if(!this.initialSet || this.clientPositionDelta.sqrMagnitude > 16.0f) { this.initialSet = true;
                    this.agent.enabled = true;
                    this.agent.updatePosition = true;
                    this.agent.updateRotation = true;

                    NavMeshHit hit;
                    if(NavMesh.SamplePosition( lastMasterPosition, out hit, 5.0f, NavMesh.AllAreas ))
                    {
                        agent.Warp( this.lastMasterPosition );
                        this.clientPositionDelta  = Vector3.zero;
                    }
                }
            }
        }
    }

    [PunRPC]
    void TakeHit(int damageDone, int attackerId, Vector3 hitPoint ) {
        // Of the values 0 to 99, 51 to 99 pick the first hit sound and the rest pick the second.
        if(UnityEngine.Random.Range( 0, 100 ) > 50)
            SoundManager.instance.playSound( "zombiegothit1", hitPoint, UnityEngine.Random.Range( 0.8f, 1.2f ) );
        else
            SoundManager.instance.playSound( "zombiegothit2", hitPoint, UnityEngine.Random.Range( 0.8f, 1.2f ) );


        DamageMan.instance.showBloodSpurtZombie( hitPoint );
        // Runs on every client, so each copy subtracts the same damage; the master's value is also
        // streamed to the others.
        currentHealth -= damageDone;
        if(PhotonNetwork.isMasterClient && currentHealth > 0) {
            // The master aims the zombie at the attacker's player object, matched by owner id; if
            // there is no match, it sends -1.
            PView.RPC( "ChangeZombieState", PhotonTargets.All, (int)ZombieState.HuntingPlayer, new List<NetworkPlayerMove>( NetworkPlayerMove.AllPlayersByViewId.Values ).Find( p => p.photonView.ownerId == attackerId )?.photonView.viewID ?? -1, 0.0f );
        }
    }

    public void TakeHitFromLocalPlayer(int damageDone, int attackerId, Vector3 hitPoint ) {
        // Called on the attacking client; dead zombies ignore hits.
        if(currentState == ZombieState.Dead) return;

        PView.RPC( "TakeHit", PhotonTargets.All, damageDone, attackerId, hitPoint );

        // Grants credit only for the hit that crossed zero, judged by currentHealth as read after
        // the RPC call. For example, health 30 and damage 40 leave -10, and -10 + 40 > 0 passes.
        if(currentHealth <= 0.0f && currentHealth + damageDone > 0.0f) {
            aa.instance.ppzkills++;
            // Infected zombies earn 1 coin and any other type earns 2; the ppzkills counter rises
            // either way.
            if(Type == ZombieType.Infected) {
                aa.instance.ppzcoins++;
                if(UI_PlayerHudChatSystem.I != null) {
                    UI_PlayerHudChatSystem.I.AddChat( "Game", "You knocked out a Zombie for 1 Z-coin" );
                }
            } else {
                aa.instance.ppzcoins += 2;
                if(UI_PlayerHudChatSystem.I != null) {
                    UI_PlayerHudChatSystem.I.AddChat( "Game", "You knocked out a Mutant for 2 Z-coins" );
                }
            }
        }
    }
}
