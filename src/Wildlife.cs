using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(PhotonView))]
[RequireComponent(typeof(CharacterController))]
[RequireComponent(typeof(Animator))]
public class Wildlife : MonoBehaviour
{

    public enum MentalState
    {
        Calm,
        Nervous,
        Fleeing,
        Dying
    }

    public enum AnimalType
    {
        Rabbit,
        Stag
    }
    //The state the ai is currently in
    public MentalState CurrentState;

    //Distance (from player in meters) at which point animal begins walking away.
    public int NervousDistance;
    //Distance (from player in meters) at which point animal begins running away.
    public int FleeingDistance;
    //Maximum health of the animal
    public int Health;

    //Current health of ai
    private float currentHealth;

    //The amount of time the ai will continue being nervous or fleeing
    public float StateRetainTimer;

    //The photon view of this animal
    [HideInInspector]
    public PhotonView PView;

    //The id of the parent wildlife manager
    [HideInInspector]
    public int ParentWildlifeZone;

    //Reference to character controller
    private CharacterController Controller;

    //Reference to the animator
    private Animator Anim;

    //Run speed of the animal
    public float RunSpeed;

    //Walk speed of the animal
    public float WalkSpeed;

    //Current timer of state
    private float currentStateTimer;

    //Destination of ai
    private Vector3? TargetPosition;
    //This dictionary is for all wildlife objects -> id
    public static Dictionary<int, Wildlife> AllAnimalsById = new Dictionary<int, Wildlife>();
    //The current velocity of falling
    private float fallVelocity;

    //The predicted amount of movement that will happen in the updates between server messages.
    private Vector3 clientPositionDelta;
    //The last sent and received position of the transform (via serialization OnPhotonSerializeView)
    private Vector3 lastMasterPosition;

    //Animal type
    public AnimalType Type;


    //Caches certain components, prepares animal for network instantiation
    private void Awake()
    {
        PView = GetComponent<PhotonView>();
        Controller = GetComponent<CharacterController>();
        Anim = GetComponent<Animator>();
    }

    //Finishes preparing for network instantiation
    private void Start()
    {
        AllAnimalsById.Add(PView.viewID, this);
        object[] instantiationData = PView.instantiationData;

        ParentWildlifeZone = System.Convert.ToInt32(instantiationData[0]);
        WildlifeManager wMan;

        if (WildlifeManager.AllWildlifeManagersById.TryGetValue(ParentWildlifeZone, out wMan))
        {
            transform.SetParent(wMan.transform);
        }
        else
        {
            Debug.LogError("Unable to find parent zone associated with newly spanwed animal");
            PhotonNetwork.Destroy(gameObject);
            return;
        }

        currentHealth = Health;
    }

    private void OnEnable()
    {
        StartCoroutine("Logic");
    }

    private void OnDestroy()
    {
        AllAnimalsById.Remove(PView.viewID);
    }

    //This function is the main ai logic that occurs less often.  Checks to see if the 'master' (instantiator of object) can switch the animal into nervous, and then flee states.  Calculates the distances from player, determines when to flee, when to chill.
    private IEnumerator Logic()
    {
        yield return new WaitForEndOfFrame();
        float nervousSquare = NervousDistance * NervousDistance;
        float fleeingSquare = FleeingDistance * FleeingDistance;
        while (gameObject != null && gameObject.activeInHierarchy)
        {
            yield return new WaitForSeconds(0.5f);

            //Only the instantiator of this prefab may run logic -- all other movements are just a smoothly interpolated version of this
            if (PView.isMine)
            {
                //Handle check for death
                if (CurrentState == MentalState.Dying)
                    yield break;

                //Updates the last known position of the transform -- used for interpolation later
                lastMasterPosition = transform.position;

                //Goes through all players, gets distance from ai
                foreach (NetworkPlayerMove player in NetworkPlayerMove.AllPlayersByViewId.Values)
                {
                    //If it is within fleeing distance
                    if ((player.transform.position - transform.position).sqrMagnitude < fleeingSquare)
                    {
                        //Change to fleeing state, unless already fleeing
                        if (CurrentState != MentalState.Fleeing)
                        {
                            //This RPC change the animal's state, similating the same action on all connected clients.
                            PView.RPC("ChangeAnimalState", PhotonTargets.All, (int)MentalState.Fleeing);
                        }
                        currentStateTimer = StateRetainTimer;
                    }
                    //Determine if animal should be walking instead (a fleeing animal flees until its timer runs out)
                    else if (CurrentState != MentalState.Fleeing && (player.transform.position - transform.position).sqrMagnitude < nervousSquare)
                    {
                        //Change to nervous state, unless already in nervous state
                        if (CurrentState != MentalState.Nervous)
                        {
                            //This RPC change the animal's state, similating the same action on all connected clients.
                            PView.RPC("ChangeAnimalState", PhotonTargets.All, (int)MentalState.Nervous);
                        }
                        currentStateTimer = StateRetainTimer;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Applies the passed damage to the animal, if damage reduces health below 0, the Die RPC is called
    /// </summary>
    /// <param name="damage"></param>
    [PunRPC]
    public void RegisterHit(int damage)
    {
        //Handle hit damage registration on master client
        if (PView.isMine)
        {
            currentHealth -= damage;
            if (currentHealth < 0 && CurrentState != MentalState.Dying)
            {
                //Begin now dying sequence
                PView.RPC("Die", PhotonTargets.All, null);
            }
        }
    }

    /// <summary>
    /// Starts death sequence, animations and disable collider
    /// </summary>
    [PunRPC]
    void Die()
    {
        StartCoroutine("DeathSequence");
    }

    /// <summary>
    /// Controls logic of animal death, after dying animation is played and all meat is in a good spot, the animal slowly sinks into the ground.
    /// </summary>
    IEnumerator DeathSequence()
    {
        CurrentState = MentalState.Dying;
        Anim.CrossFade("Death", 0.1f);
        Controller.enabled = false;
        //Wait for dying animation to finish
        while (Anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.99f)
        {
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForSeconds(5.0f);
        float decayStart = Time.time;
        float last = Time.time;
        float delta = 0.0f;

        //Spawn meat
        if (PhotonNetwork.isMasterClient)
        {
            if (Type == AnimalType.Rabbit)
            {
                InvManager.instance.SpawnSmallMeat(transform.position);
            }
            else if (Type == AnimalType.Stag)
            {
                InvManager.instance.SpawnSmallMeat(transform.position + new Vector3(Random.Range(-0.5f, 0.5f), 0.5f, Random.Range(-0.5f, 0.5f)));
                InvManager.instance.SpawnSmallMeat(transform.position + new Vector3(Random.Range(-0.5f, 0.5f), 0.5f, Random.Range(-0.5f, 0.5f)));
                InvManager.instance.SpawnSmallMeat(transform.position + new Vector3(Random.Range(-0.5f, 0.5f), 0.5f, Random.Range(-0.5f, 0.5f)));
                InvManager.instance.SpawnSmallMeat(transform.position + new Vector3(Random.Range(-0.5f, 0.5f), 0.5f, Random.Range(-0.5f, 0.5f)));
            }
        }

        while ((Time.time - decayStart) < 5.0f)
        {
            delta = Time.time - last;
            transform.position = new Vector3(transform.position.x, transform.position.y - delta, transform.position.z);
            last = Time.time;
            yield return new WaitForEndOfFrame();
        }

        if (PView.isMine)
        {
            PhotonNetwork.Destroy(this.gameObject);
        }
    }

    private void Update()
    {
        if (CurrentState == MentalState.Dying)
            return;

        if (PView.isMine)
        {
            currentStateTimer -= Time.deltaTime;

            if (currentHealth < Health)
                currentHealth += Time.deltaTime * 0.25f;
        }

        if (!Controller.isGrounded)
        {
            fallVelocity += Time.deltaTime * -9.8f;
            if (fallVelocity <= -10.0f)
            {
                fallVelocity = -10.0f;
            }
        }
        else
        {
            fallVelocity = 0.0f;
        }

        //If the state's duration was over
        if (PView.isMine && currentStateTimer <= 0)
        {
            //If we are currently fleeing, return to nervous.
            if (CurrentState == MentalState.Fleeing)
            {
                //Similate the same state change on all connected clients
                PView.RPC("ChangeAnimalState", PhotonTargets.All, (int)MentalState.Nervous);
            }
            //If we are currently nervous, return to calm
            else if (CurrentState == MentalState.Nervous)
            {
                //Similate the same state change on all connected clients
                PView.RPC("ChangeAnimalState", PhotonTargets.All, (int)MentalState.Calm);
            }
                //If we are currently calm
            else if (CurrentState == MentalState.Calm)
            {
                //If we have reached our destination, look around for a new place
                if (!TargetPosition.HasValue)
                {
                    WildlifeManager wMan = transform.parent.GetComponent<WildlifeManager>();
                    PView.RPC("SetMovementTarget", PhotonTargets.All, wMan.GetPointWithin(transform.position, 5, 20));
                }
                else
                {
                    //We are still moving, add a bit of breathing room before considering ourselves 'stuck'
                    currentStateTimer = StateRetainTimer;
                }
            }
        }

        Vector3 desiredVel = Vector3.zero;

        if (TargetPosition.HasValue)
        {
            //Get direction to move
            desiredVel = (TargetPosition.Value - transform.position).normalized;

            //Handle speed
            if (CurrentState == MentalState.Calm || CurrentState == MentalState.Nervous)
                desiredVel *= WalkSpeed;
            else if (CurrentState == MentalState.Fleeing)
                desiredVel *= RunSpeed;
        }

        //If we are not the master client, apply correction velocity
        if (!PView.isMine)
        {
            Vector3 corr = clientPositionDelta * Time.deltaTime;
            clientPositionDelta -= corr;
            desiredVel += corr;
        }

        //Apply gravity
        if (!Controller.isGrounded || desiredVel.sqrMagnitude > 0)
        {
            desiredVel.y = fallVelocity;
            Controller.SimpleMove(desiredVel);
        }
        else
        {
            transform.rotation = Quaternion.identity;
            Controller.SimpleMove(Vector3.zero);
        }



        //Prevent useless animals
        if (transform.position.y < -100)
        {
            PhotonNetwork.Destroy(gameObject);
            Debug.LogError("Animal " + this.name + " fell through ground");
        }
        //Determine when a destination is reached, inform master
        else if (PView.isMine && TargetPosition.HasValue)
        {
            if ((TargetPosition.Value - transform.position).magnitude < 2.0f)
            {
                //If currently calm, wait a bit before considering ourselves stuck
                if (CurrentState == MentalState.Calm)
                {
                    currentStateTimer = Random.Range(StateRetainTimer * 0.5f, StateRetainTimer);
                }
                PView.RPC("SetMovementTarget", PhotonTargets.All, new object[] { null });
            }
        }
    }

    //Sets the destination of the animal and the matching animation.  Invoked over network.
    [PunRPC]
    void SetMovementTarget(Vector3? position)
    {
        TargetPosition = position;

        //If we are now heading to a null point
        if (!TargetPosition.HasValue)
        {
            //If still fleeing, get new fleeing point
            if (CurrentState == MentalState.Fleeing)
            {
                WildlifeManager WMan = transform.parent.GetComponent<WildlifeManager>();
                if (PView.isMine) PView.RPC("SetMovementTarget", PhotonTargets.All, WMan.GetPointWithin(transform.position, 30, 150));
            }
            //If in nervous state, turn off walking and use nervous animation
            else if (CurrentState == MentalState.Nervous)
            {
                Anim.CrossFade("Nervous", 0.2f);
            }
            else
            {
                Anim.CrossFade("Idle", 0.2f);
            }
        }
        else
        {
            //If are heading to calm location, make sure the correct walking animation plays
            if (CurrentState == MentalState.Calm)
            {
                Anim.CrossFade("Walk", 0.2f);
                transform.rotation = Quaternion.LookRotation((position.Value - transform.position).normalized, Vector3.up);
            }
            //If we are in a nervous state, change animation to walk
            else if (CurrentState == MentalState.Nervous)
            {
                Anim.CrossFade("Walk", 0.2f);
                transform.rotation = Quaternion.LookRotation((position.Value - transform.position).normalized, Vector3.up);
            }
                //If we are currently fleeing, set the animation to run
            else if (CurrentState == MentalState.Fleeing)
            {
                Anim.CrossFade("Run", 0.2f);
                transform.rotation = Quaternion.LookRotation((position.Value - transform.position).normalized, Vector3.up);
            }
        }
    }

    //Switches state and updates timer
    [PunRPC]
    void ChangeAnimalState(int param)
    {
        currentStateTimer = StateRetainTimer;
        CurrentState = (MentalState)param;
        Debug.Log(gameObject.name + " to state -> " + CurrentState.ToString());

        //When we start fleeing, start a new path away from player
        if (CurrentState == MentalState.Fleeing)
        {
            WildlifeManager WMan = transform.parent.GetComponent<WildlifeManager>();
            if (PView.isMine)
            {
                PView.RPC("SetMovementTarget", PhotonTargets.All, WMan.GetPointWithin(transform.position, 30, 150));
            }
        }
        else if (CurrentState == MentalState.Nervous)
        {
            Anim.CrossFade("Nervous", 0.2f);
            if (PView.isMine) PView.RPC("SetMovementTarget", PhotonTargets.All, new object[] { null });
        }
    }

    //The lag reducing 'magic' of this class
    private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        //Using Photon's serialization the server confirms the ACTUAL position
        stream.Serialize(ref lastMasterPosition);

        //If we are not the master client, we use this as a correction velocity, to make sure clients match this position
        if (!PView.isMine)
        {
            clientPositionDelta = lastMasterPosition - transform.position;
        }
        //The animal itself and master clients do not need this position, the predictive movement gets them there in time.
    }
}
