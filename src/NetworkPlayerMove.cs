/*
 * Synchronises a player over Photon: the owning client streams its LocalPlayerMove state on each
 * serialize tick, and every other client stores the received values and eases its copy toward
 * them. Remote copies lerp their own transform while walking, or the car at realCarNumber in
 * VehicleMan while driving, and turn the spine bone in LateUpdate. A change in the received player
 * state calls GameManager to put the remote player into or take it out of a car. Each instance is
 * registered by view id in AllPlayersByViewId from Start to OnDestroy, and die marks the player
 * dead locally and on the other clients, which halts remote updates.
 */
using UnityEngine;
using Photon;
using System.Collections.Generic;

public class NetworkPlayerMove : Photon.MonoBehaviour
{

    public bool correct = false;
    /// <summary>
    /// Seconds between hard corrections of a remote car; used only when correct is true.
    /// </summary>
    public float correctTime = 5;
    /// <summary>
    /// Multiplied by Time.deltaTime as the lerp factor, so 3 at 60 fps closes about 5% of the
    /// remaining gap each frame.
    /// </summary>
    public float poslerptime = 3;
    public float rotlerptime = 3;
    private float correctTimeCount = 0;

    int realPstate = 0;
    float realleftvert = 0;
    float realrighthorz = 0;
    Vector3 realPosition = Vector3.zero;
    Quaternion realRotation = Quaternion.identity;
    int realCarNumber = -1;
    string nname = "unknown rem";
    string realAnimLayer1 = string.Empty;
    string realAnimLayer2 = string.Empty;

    int oldPstate = 0;
    int oldCarNumber = -1;
    public GameObject zombieTarget;

    bool gotFirstUpdate = false;

    PlayerAnimations playerAnimations;

    public GameObject spineRotateBone;
    public GameObject weaponBone;

    public string state = "init";

    float currentXRotation = 0;
    float realSpineXRotation = 0;
    float lastXRotation = 0;
    float crot;

    LocalPlayerMove localMoveScript;

    bool isNaN1 = false;
    bool isNaN20 = false;

    /// <summary>
    /// Keyed by photonView.viewID; Dictionary.Add throws on a duplicate key, so only one instance
    /// per view id can register.
    /// </summary>
    public static Dictionary<int, NetworkPlayerMove> AllPlayersByViewId = new Dictionary<int, NetworkPlayerMove>();

    public GameObject remoteCollider;

    void Awake()
    {
    }

    void OnDestroy()
    {
        NetworkPlayerMove.AllPlayersByViewId.Remove(photonView.viewID);
    }

    // Use this for initialization
    void Start()
    {
        NetworkPlayerMove.AllPlayersByViewId.Add(photonView.viewID, this);

        playerAnimations = gameObject.GetComponent<PlayerAnimations>();

        if (photonView.isMine)
        {
           
            localMoveScript = gameObject.GetComponent<LocalPlayerMove>();
        }
        else
        {
            gameObject.name = "playerID" + photonView.ownerId;
        }

        // Local and remote copies alike are renamed from the owner id, e.g. owner 3 gives
        // "playerID3".
        gameObject.name = "playerID" + photonView.ownerId;
    }


    // Update is called once per frame
    void Update()
    {

        if (photonView.isMine)
        {
            //get my rotation info from local move
            if (localMoveScript)
            {
                currentXRotation = localMoveScript.currentXRotation;
            }


        }
        else
        {
            // not mine, so make this play 
            if (state == "dead")
            {
                return;
            }

            // Nothing is applied before the first packet, so a remote copy stays where it spawned
            // until data arrives.
            if (gotFirstUpdate == true)
            {
                if (realPstate == (int)PlayerState.PSTATE.PS_WALKING)
                {
                    currentXRotation = realSpineXRotation;
                    transform.position = Vector3.Lerp(transform.position, realPosition, Time.deltaTime * poslerptime);


                    // The rotation lerp is skipped while either quaternion has a NaN component or
                    // the received one is still identity, so Quaternion.Lerp never gets NaN input.
                    isNaN1 = float.IsNaN(realRotation.x + realRotation.y + realRotation.z + realRotation.w);
                    if (!isNaN1 && realRotation != Quaternion.identity)
                    {
                        isNaN1 = float.IsNaN(transform.rotation.x + transform.rotation.y + transform.rotation.z + transform.rotation.w);
                        if (!isNaN1)
                        {
                            transform.rotation = Quaternion.Lerp(transform.rotation, realRotation, Time.deltaTime * rotlerptime);

                        }
                    }
                }


                // The car index is range-checked against VehicleMan.instance.cars before any
                // indexing.
                if (realPstate == (int)PlayerState.PSTATE.PS_DRIVING && IsValidCarNumber(realCarNumber))
                {
                    if (correct == true)
                    {
                        // At most once per correctTime seconds, the car is snapped outright if it
                        // is over 5 units or 10 degrees off, before the usual lerp below.
                        if (Time.time > correctTimeCount)
                        {
                            correctTimeCount = Time.time + correctTime;
                            if (Vector3.Distance(VehicleMan.instance.cars[realCarNumber].transform.position, realPosition) > 5)
                            {
                                VehicleMan.instance.cars[realCarNumber].transform.position = realPosition;
                            }

                            if (Quaternion.Angle(VehicleMan.instance.cars[realCarNumber].transform.rotation, realRotation) > 10)
                            {
                                VehicleMan.instance.cars[realCarNumber].transform.rotation = realRotation;
                            }



                        }
                    }

                    VehicleMan.instance.cars[realCarNumber].transform.position = Vector3.Lerp(VehicleMan.instance.cars[realCarNumber].transform.position, realPosition, Time.deltaTime * poslerptime);
                    VehicleMan.instance.cars[realCarNumber].transform.rotation = Quaternion.Lerp(VehicleMan.instance.cars[realCarNumber].transform.rotation, realRotation, Time.deltaTime * rotlerptime);


                }

                playerAnimations.setAnimState(realAnimLayer1, realAnimLayer2);
            }
        }
    }



    void LateUpdate()
    {



        if (!photonView.isMine)
        {
            if (realPstate != (int)PlayerState.PSTATE.PS_WALKING)
                return;

            if (state == "dead")
                return;

            // Blends the spine angle from last frame's value toward the current one; with a 0.02
            // fixed step the factor is 0.4 of the gap, applied about the bone's local y axis.
            crot = Mathf.Lerp(lastXRotation, currentXRotation, Time.fixedDeltaTime * 20);
            spineRotateBone.transform.localRotation = Quaternion.Euler(0, crot, 0);
            lastXRotation = currentXRotation;

        }


    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {


        // Write and read orders must match value for value: ten values in the same sequence and
        // types.
        if (stream.isWriting)
        {

            stream.SendNext(localMoveScript.mypos);
            stream.SendNext(localMoveScript.myrot);
            stream.SendNext(localMoveScript.myleftvert);
            stream.SendNext(localMoveScript.myrighthorz);
            stream.SendNext(currentXRotation);
            // Null layer names are sent as empty strings so the receiver's string cast always gets
            // a string.
            if (localMoveScript.animlayer1 == null) { stream.SendNext(string.Empty); } else { stream.SendNext(localMoveScript.animlayer1); }
            if (localMoveScript.animlayer2 == null) { stream.SendNext(string.Empty); } else { stream.SendNext(localMoveScript.animlayer2); }
            stream.SendNext(localMoveScript.pstate);
            stream.SendNext(localMoveScript.carNumber);
            stream.SendNext(localMoveScript.gameObject.name);

        }
        else //receiving the data
        {
            realPosition = (Vector3)stream.ReceiveNext();
            realRotation = (Quaternion)stream.ReceiveNext();
            realleftvert = (float)stream.ReceiveNext();
            realrighthorz = (float)stream.ReceiveNext();
            realSpineXRotation = (float)stream.ReceiveNext();
            realAnimLayer1 = (string)stream.ReceiveNext();
            realAnimLayer2 = (string)stream.ReceiveNext();
            realPstate = (int)stream.ReceiveNext();
            realCarNumber = (int)stream.ReceiveNext();
            nname = (string)stream.ReceiveNext();

            // The first packet snaps a walking player straight to its pose instead of lerping
            // there from the spawn point.
            if (!gotFirstUpdate)
            {
                gotFirstUpdate = true;

                if (realPstate == (int)PlayerState.PSTATE.PS_WALKING)
                {
                    transform.position = realPosition;
                    transform.rotation = realRotation;
                    currentXRotation = realSpineXRotation;
                        }
               
            }


            // Any non-walking state counts as being in a car, as driver or otherwise as passenger;
            // on leaving, oldPstate and oldCarNumber still hold the previous seat and car because
            // they are updated only afterwards, so GameManager is told which car was left.
            if (realPstate != oldPstate)
            {
                
                if (realPstate != (int)PlayerState.PSTATE.PS_WALKING)
                {
                    
                        putincar();
                }
                else if(realPstate == (int)PlayerState.PSTATE.PS_WALKING)
                {
                    takeoutofcar();
                }
                oldPstate = realPstate;
            }

            if (realCarNumber != oldCarNumber)
            {
                oldCarNumber = realCarNumber;
            }

        }



    }

    void moveCar()
    {
        VehicleMan.instance.moveCar(realCarNumber, realPosition, realRotation);

    }

    private bool IsValidCarNumber(int carNumber)
    {
        System.Collections.ICollection cars = VehicleMan.instance.cars;
        return cars != null && carNumber >= 0 && carNumber < cars.Count;
    }

    void putincar()
    {
        if (realPstate == (int)PlayerState.PSTATE.PS_DRIVING)
        {
            GameManager.instance.remotePlayerInCar(transform.gameObject, "driving", realCarNumber);
        }
        else
        {
            GameManager.instance.remotePlayerInCar(transform.gameObject, "passenger", realCarNumber);
        }
    }

    void takeoutofcar()
    {
        if (oldPstate == (int)PlayerState.PSTATE.PS_DRIVING)
        {
            GameManager.instance.remotePlayerOutCar(transform.gameObject, "driving", oldCarNumber);
        }
        else
        {
            GameManager.instance.remotePlayerOutCar(transform.gameObject, "passenger", oldCarNumber);
        }
    }

    /// <summary>
    /// Marks this copy dead and sends rpc_setStateDead to the other clients, where Update and
    /// LateUpdate then stop moving the remote copy.
    /// </summary>
    public void die()
    {
        state = "dead";

        photonView.RPC("rpc_setStateDead", PhotonTargets.Others);
    }

    [PunRPC]
    public void rpc_setStateDead()
    {
        state = "dead";
    }

    void OnTriggerEnter(Collider c)
    {
        // Only the owning client reports entering or leaving a car-tagged trigger to GameManager.
        if (photonView.isMine)
        {
            if (c.gameObject.tag == "car")
            {
                GameManager.instance.enterTriggerVehicle(c.gameObject);
            }
        }
    }

    void OnTriggerExit(Collider c)
    {
        if (photonView.isMine)
        {
            if (c.gameObject.tag == "car")
            {
                GameManager.instance.exitTriggerVehicle(c.gameObject);
            }
        }
    }








}
