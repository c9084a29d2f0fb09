/*
 * Tracks a fixed set of cars, with their seat, exit and camera-focus transforms and an occupancy
 * code per car, and keeps them in step across a Photon room through RPCs. Changes to seats go
 * through the master client: requestSeat and requestLeaveSeat send a request to the master, which
 * updates carplayers and then broadcasts the whole occupancy array and the outcome to every
 * client, where only the requesting player reports to GameManager. Car poses are sent either to
 * everyone (setCarPos, stopCar) or to one player by id (sendCarPositions, updateNewPlayers), where
 * each receiver keeps only messages matching its own PhotonNetwork.player.ID. Several RPCs
 * hard-code exactly five cars, so cars and carplayers need at least five entries.
 */
using UnityEngine;

public class VehicleMan : Photon.MonoBehaviour
{
    //cars
    public Transform[] cars;
    public Transform[] carDriverSeats;
    public Transform[] carPassengerSeats;
    public Transform[] outPositionDriver;
    public Transform[] outPositionPassenger;

    public Transform[] carsFocusTP;
    public Transform[] carsFocusFP;
    public int[] carplayers; // if 0, then there is no one in the car. If 1, driver is in car. If 2, driver and passenger are in car. if 3, then passenger is in the car.
    public int[] cardrivers;
    public int[] carpassengers;

    public string carsWithSingleSeats = "1";
    /// <summary>
    /// Holds "driving" or "passenger" after this client's seat request succeeds, and is cleared
    /// when this client leaves a seat.
    /// </summary>
    public string localDriverState = string.Empty;

    static VehicleMan s_Instance = null;
    /// <summary>
    /// Lazy singleton: the first access searches the scene. If no instance is found, a new
    /// GameObject with this component is created, so the getter never returns null, but that
    /// generated instance has none of its inspector arrays assigned.
    /// </summary>
    public static VehicleMan instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(VehicleMan)) as VehicleMan;
            }
            if (s_Instance == null)
            {
                var obj = new GameObject("VehicleMan");
                s_Instance = obj.AddComponent(typeof(VehicleMan)) as VehicleMan;
                Debug.Log("Could not locate an VehicleMan object.  AManager was Generated Automaticly.");
            }
            return s_Instance;
        }
    }

    void Start()
    {
        // Sizes carplayers to match cars and replaces any values set in the inspector, so every
        // car starts as empty (code 0).
        carplayers = new int[cars.Length];
        for (int i = 0; i < carplayers.Length; i++)
        {
            carplayers[i] = 0;
        }
    }

    /// <summary>
    /// Moves the car only on this client and sends nothing over the network.
    /// </summary>
    public void moveCar(int carNumber, Vector3 pos, Quaternion rot)
    {
        cars[carNumber].transform.position = pos;
        cars[carNumber].transform.rotation = rot;
    }

    public Vector3 getDriverSeatPosition(int carNumber)
    {
        return carDriverSeats[carNumber].position;
    }

    public Vector3 getPassengerSeatPosition(int carNumber)
    {
        return carPassengerSeats[carNumber].position;
    }


    public Transform getDriverSeat(int carNumber)
    {
        return carDriverSeats[carNumber];
    }

    public Transform getPassengerSeat(int carNumber)
    {
        return carPassengerSeats[carNumber];
    }

    public Vector3 getOutPositionDriver(int carNumber)
    {
        return outPositionDriver[carNumber].position;
    }

    public Vector3 getOutPositionPassenger(int carNumber)
    {
        return outPositionPassenger[carNumber].position;
    }



    /// <summary>
    /// Sends one RPC per non-null car to all other clients. Only the client whose player ID equals
    /// pid applies it, so the broadcast in effect targets a single player.
    /// </summary>
    public void sendCarPositions(int pid)
    {
        for (int i = 0; i < cars.Length; i++)
        {
            Transform car = cars[i];
            if (car != null)
            {
                photonView.RPC("rpc_sendCarPos", PhotonTargets.Others, new object[] { pid, i, car.position, car.rotation });
            }
        }
    }

    [PunRPC]
    void rpc_sendCarPos(int pid, int cn, Vector3 pos, Quaternion rot)
    {
        // Rejects a car index from a remote message that falls outside this client's cars array.
        if (cn < 0 || cn >= cars.Length)
        {
            return;
        }
        if (PhotonNetwork.player.ID == pid)
        {
            cars[cn].transform.position = pos;
            cars[cn].transform.rotation = rot;
        }
    }

    /// <summary>
    /// Goes to Others only, so this call never moves the sender's own copy of the car.
    /// </summary>
    public void setCarPos(int carNumber, Vector3 pos, Quaternion rot)
    {
        photonView.RPC("rpc_setCarPos", PhotonTargets.Others, new object[] { carNumber, pos, rot });
    }

    [PunRPC]
    void rpc_setCarPos(int carNumber, Vector3 pos, Quaternion rot)
    {
        if (carNumber < 0 || carNumber >= cars.Length)
        {
            return;
        }
        cars[carNumber].transform.position = pos;
        cars[carNumber].transform.rotation = rot;
    }

    public void setInputs(float lvert, float lhorz, float rvert, float rhorz, int carNumber)
    {
        cars[carNumber].GetComponent<CarUserControl>().setInputs(lvert, lhorz, rvert, rhorz);
    }

    /// <summary>
    /// The index is counted apart from the foreach and also steps over null slots, so the value
    /// returned matches the position in cars. Example: cars = [null, A, B] and thename "B" returns
    /// 2. The first match wins, and no match returns -1.
    /// </summary>
    public int getCarNumber(string thename)
    {
        int index = 0;
        foreach (Transform child in cars)
        {
            if (child == null)
            {
                index++;
            }
            else
            {
                if (cars[index].gameObject.name == thename)
                {
                    return index;
                }
                index++;
            }
        }
        return -1;
    }

    /// <summary>
    /// Packs the occupancy, position and rotation of the first five cars into one RPC. An array
    /// shorter than five throws before anything is sent.
    /// </summary>
    public void updateNewPlayers(int pid)
    {
        photonView.RPC("rpc_updateNewPlayers", PhotonTargets.Others, new object[] {
            carplayers[0],
            carplayers[1],
            carplayers[2],
            carplayers[3],
            carplayers[4],
            cars[0].position,
            cars[1].position,
            cars[2].position,
            cars[3].position,
            cars[4].position,
            cars[0].rotation,
            cars[1].rotation,
            cars[2].rotation,
            cars[3].rotation,
            cars[4].rotation,
        pid
        });
    }

    [PunRPC]
    void rpc_updateNewPlayers(
    int p0,
    int p1,
    int p2,
    int p3,
    int p4,
    Vector3 p0pos,
    Vector3 p1pos,
    Vector3 p2pos,
    Vector3 p3pos,
    Vector3 p4pos,
    Quaternion p0rot,
    Quaternion p1rot,
    Quaternion p2rot,
    Quaternion p3rot,
    Quaternion p4rot,
    int pid)
    {
        // Every other client receives the message, but only the player with this id overwrites its
        // state.
        if (PhotonNetwork.player.ID == pid)
        {
            carplayers[0] = p0;
            carplayers[1] = p1;
            carplayers[2] = p2;
            carplayers[3] = p3;
            carplayers[4] = p4;
            cars[0].position = p0pos;
            cars[1].position = p1pos;
            cars[2].position = p2pos;
            cars[3].position = p3pos;
            cars[4].position = p4pos;
            cars[0].rotation = p0rot;
            cars[1].rotation = p1rot;
            cars[2].rotation = p2rot;
            cars[3].rotation = p3rot;
            cars[4].rotation = p4rot;
        
        }
    }

    /// <summary>
    /// Only the master client decides seats, so requests arriving at the same time are handled one
    /// after another in the master's order.
    /// </summary>
    public void requestSeat(int pid, int carNumber)
    {
        photonView.RPC("rpc_requestSeat", PhotonTargets.MasterClient, new object[] { pid, carNumber });
    }

    [PunRPC]
    void rpc_requestSeat(int pid, int carNumber)
    {
        // Guards every array that the handler indexes, because the car number comes from a remote
        // client.
        if (carNumber < 0 || carNumber >= cars.Length || carNumber >= carplayers.Length
            || carNumber >= carDriverSeats.Length || carNumber >= carPassengerSeats.Length)
        {
            return;
        }
        string seatState = string.Empty;
        bool hasDriver = false;
        bool hasPassenger = false;

        // Occupancy is worked out again from the scene hierarchy and not taken from carplayers. A
        // seat counts as taken if any transform under it, or the seat itself, is tagged "Player".
        Transform[] childsd = carDriverSeats[carNumber].GetComponentsInChildren<Transform>();
        foreach (Transform child in childsd)
        {
            if (child.gameObject.tag == "Player")
            {
                hasDriver = true;
                break;
            }
        }

        Transform[] childsp = carPassengerSeats[carNumber].GetComponentsInChildren<Transform>();
        foreach (Transform child in childsp)
        {
            if (child.gameObject.tag == "Player")
            {
                hasPassenger = true;
                break;
            }
        }


        // Maps the two flags onto the codes described at carplayers: neither gives 0, driver only
        // gives 1, both give 2, passenger only gives 3.
        if ((hasDriver == false) && (hasPassenger == false)) { carplayers[carNumber] = 0; }

        if ((hasDriver == true) && (hasPassenger == false)) { carplayers[carNumber] = 1; }

        if ((hasDriver == false) && (hasPassenger == true)) { carplayers[carNumber] = 3; }

        if ((hasDriver == true) && (hasPassenger == true)) { carplayers[carNumber] = 2; }

        //get the car players

        if (carplayers[carNumber] == 0)
        {
            // Empty car: the requester drives (0 becomes 1). Driver only: the requester becomes
            // passenger (1 becomes 2). Passenger only: the requester drives (3 becomes 2). Full:
            // the code stays 2 and the answer is "full".
            seatState = "driving";
            carplayers[carNumber] = 1;

        }
        else if (carplayers[carNumber] == 1)
        {
            carplayers[carNumber] = 2;
            seatState = "passenger";

        }
        else if (carplayers[carNumber] == 2)
        {
            seatState = "full";
        }
        else if (carplayers[carNumber] == 3)
        {
            carplayers[carNumber] = 2;
            seatState = "driving";
        }

        // Sent to All, including the master, with all five occupancy codes, so every client
        // overwrites its whole carplayers array. The car pose is included, but the receiver does
        // not use cpos or crot.
        photonView.RPC("rpc_reserveSeat", PhotonTargets.All, new object[] { pid, carNumber, carplayers[0], carplayers[1], carplayers[2], carplayers[3], carplayers[4], seatState, cars[carNumber].transform.position, cars[carNumber].transform.rotation });

    }

    [PunRPC]
    void rpc_reserveSeat(int pid, int carNumber, int p0, int p1, int p2, int p3, int p4, string seatState, Vector3 cpos, Quaternion crot)
    {
        carplayers[0] = p0;
        carplayers[1] = p1;
        carplayers[2] = p2;
        carplayers[3] = p3;
        carplayers[4] = p4;

        // Only the requester reacts. A "full" answer still reaches GameManager but leaves
        // localDriverState as it was.
        if (PhotonNetwork.player.ID == pid)
        {
            if (seatState != "full") localDriverState = seatState;
            GameManager.instance.OnResultRequestSeat(carNumber, seatState);
        }
        else
        {
            if ((seatState != string.Empty) && (seatState != "full"))
            {
            }
        }

    }



    /// <summary>
    /// origSeatState tells the master which seat is being freed; the master does not check who
    /// actually sits there.
    /// </summary>
    public void requestLeaveSeat(int pid, int carNumber, string origSeatState)
    {
        photonView.RPC("rpc_requestLeaveSeat", PhotonTargets.MasterClient, new object[] { pid, carNumber, origSeatState });
    }

    [PunRPC]
    void rpc_requestLeaveSeat(int pid, int carNumber, string origSeatState)
    {
        if (carNumber < 0 || carNumber >= cars.Length || carNumber >= carplayers.Length)
        {
            return;
        }
        //alter the car array

        if (origSeatState == "driving")
        {
            // A driver leaving turns 2 into 3 (the passenger stays) and 1 into 0. Any other code
            // is left alone. This branch trusts the stored code and does not check the seat's
            // children.
            if (carplayers[carNumber] == 2)
            {
                carplayers[carNumber] = 3;
            } else if (carplayers[carNumber] == 1)
            {
                carplayers[carNumber] = 0;
            } else
            {
            }
        } else if (origSeatState == "passenger")
        {
            // A passenger leaving turns 2 into 1 and 3 into 0. Any other origSeatState changes
            // nothing here, but the result is still broadcast.
            if (carplayers[carNumber] == 2)
            {
                carplayers[carNumber] = 1;
            } else if (carplayers[carNumber] == 3)
            {
                carplayers[carNumber] = 0;
            } else
            {
            }     
        }

        // Every client copies the five codes, and the requester then clears its own state in
        // rpc_leaveSeat.
        photonView.RPC("rpc_leaveSeat", PhotonTargets.All, new object[] { pid, carNumber, carplayers[0], carplayers[1], carplayers[2], carplayers[3], carplayers[4], origSeatState, cars[carNumber].transform.position, cars[carNumber].transform.rotation });
    }

    [PunRPC]
    void rpc_leaveSeat(int pid, int carNumber, int p0, int p1, int p2, int p3, int p4, string origSeatState, Vector3 cpos, Quaternion crot)
    {
        carplayers[0] = p0;
        carplayers[1] = p1;
        carplayers[2] = p2;
        carplayers[3] = p3;
        carplayers[4] = p4;

        if (PhotonNetwork.player.ID == pid)
        {
            // Clearing this marks the local player as no longer seated.
            localDriverState = string.Empty;
            GameManager.instance.OnResultRequestLeaveSeat();
        }
        else
        {
            if ((origSeatState != string.Empty) && (origSeatState != "full"))
            {
            }
        }
    }




    public void stopCar(int carNumber)
    {
        // Samples the sender's current pose and sends it to All, including the sender. Every
        // client then halts the car, disables its CarUserControl and snaps it to that same pose.
        photonView.RPC("rpc_stopCar", PhotonTargets.All, new object[] { carNumber, cars[carNumber].transform.position, cars[carNumber].transform.rotation });
    }

    [PunRPC]
    void rpc_stopCar(int carNumber, Vector3 cpos, Quaternion crot)
    {
        if (carNumber < 0 || carNumber >= cars.Length)
        {
            return;
        }
        cars[carNumber].transform.GetComponent<CarUserControl>().stopMove();
        cars[carNumber].transform.GetComponent<CarUserControl>().enabled = false;
        cars[carNumber].transform.position = cpos;
        cars[carNumber].transform.rotation = crot;
    }

    void dd(string msg)
    {
    }

    /// <summary>
    /// Returns the PhotonView ownerId of the first "Player"-tagged transform under the driver seat,
    /// or -1 if there is none. The tagged object must carry a PhotonView.
    /// </summary>
    public int getPlayerIDdriver(int thecarNumber)
    {
        bool hasPlayer = false;
        int playerID = -1;
        Transform[] childs = carDriverSeats[thecarNumber].GetComponentsInChildren<Transform>();
        foreach (Transform child in childs)
        {
            if (child.gameObject.tag == "Player")
            {
                hasPlayer = true;
                playerID = child.GetComponent<PhotonView>().ownerId;
                break;
            }
        }

        if (hasPlayer)
        {
            return playerID;
        }
        else
        {
            return -1;
        }
    }

    /// <summary>
    /// Same lookup as getPlayerIDdriver, done on the passenger seat.
    /// </summary>
    public int getPlayerIDpassenger(int thecarNumber)
    {
        bool hasPlayer = false;
        int playerID = -1;
        Transform[] childs = carPassengerSeats[thecarNumber].GetComponentsInChildren<Transform>();
        foreach (Transform child in childs)
        {
            if (child.gameObject.tag == "Player")
            {
                hasPlayer = true;
                playerID = child.GetComponent<PhotonView>().ownerId;
                break;
            }
        }

        if (hasPlayer)
        {
            return playerID;
        }
        else
        {
            return -1;
        }
    }

    public void nofuelSound(int carNum)
    {


        // Plays the sound only on this client.
        cars[carNum].GetComponent<carEffects>().playNofuel();


    }

    /// <summary>
    /// Places each car that has a CarController: at a boat spawn point when IsActuallyBoat is true,
    /// otherwise at a car spawn point. It runs locally and broadcasts nothing.
    /// </summary>
    public void spawnCars()
    {
        for (int i = 0; i < cars.Length; i++)
        {
            Transform car = cars[i];
            if (car != null)
            {
                if (car.GetComponent<CarController>() != null)
                {
                    Vector3 spawnPosition;
                    if (!car.GetComponent<CarController>().IsActuallyBoat)
                    {
                        spawnPosition = SpawnMan.instance.spawnCarPosition();
                    } else
                    {
                        spawnPosition = SpawnMan.instance.spawnBoatPosition();
                    }
                    car.position = spawnPosition;
                    // Rotate adds to the current rotation. The integer overload of Random.Range
                    // excludes its maximum, so the extra yaw is a whole number from -180 to 179
                    // degrees.
                    car.Rotate(0, UnityEngine.Random.Range(-180, 180), 0);
                }
            }
        }
    }


}
