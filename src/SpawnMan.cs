/*
 * Picks random spawn positions for players, inventory items, cars and boats from scene objects
 * grouped by tag. Access goes through a lazily created singleton, and if the scene has no
 * instance, one is built on a new GameObject. Awake caches the tagged objects once, so spawn
 * points added later are not seen. Each spawn method picks one cached point at random, jitters a
 * local offset, converts it to world space and lifts it upward.
 */
using UnityEngine;

public class SpawnMan : Photon.MonoBehaviour {
    static SpawnMan s_Instance = null;
    public static SpawnMan instance {
        get {
            // FindObjectOfType runs whenever the cached reference compares equal to null, which
            // includes an instance that has since been destroyed, because Unity's null check
            // treats destroyed objects as null.
            if (s_Instance == null) {
                s_Instance = FindObjectOfType (typeof(SpawnMan)) as SpawnMan;
            }
            if (s_Instance == null) {
                GameObject singleton = new GameObject ("SpawnMan");
                s_Instance = singleton.AddComponent (typeof(SpawnMan)) as SpawnMan;
                Debug.Log ("Could not locate an SpawnMan object.  AManager was Generated Automaticly.");
            }
            return s_Instance;
        }
    }

    GameObject[] spawnAreasPlayer;
    GameObject[] spawnAreasInventory;
    GameObject[] spawnAreasCar;
    GameObject[] spawnAreasBoat;


    void Awake() {
        //initilize various types of spawning points
        spawnAreasPlayer = GameObject.FindGameObjectsWithTag ("spawnPlayer");
        spawnAreasInventory = GameObject.FindGameObjectsWithTag ("spawnInventory");
        spawnAreasCar = GameObject.FindGameObjectsWithTag ("spawnCar");
        spawnAreasBoat = GameObject.FindGameObjectsWithTag ("spawnBoat");

    }

    //player spawning points
    public Vector3 spawnPlayerPosition() {
        // The int overload of Random.Range excludes the max, so the index lies in 0..Length-1; at
        // least one object tagged spawnPlayer must have existed when Awake ran.
        int randomNumber = Random.Range (0, spawnAreasPlayer.Length);
        // The offset is halved on the next line, so x and z end up within ±2.5 and y within ±0.5
        // local units before TransformPoint applies the spawn point's position, rotation and
        // scale.
        Vector3 newdest = new Vector3 (Random.Range (-5f, 5f), Random.Range (-1f, 1f), Random.Range (-5f, 5f));
        newdest = spawnAreasPlayer [randomNumber].transform.TransformPoint (newdest *.5f);
        // The lift is added in world space after the transform, so it ignores the spawn point's
        // rotation and scale.
        newdest.y += 1;
        return newdest;
    }

    //inventory item spawning points
    public Vector3 spawnInventoryPosition() {
        int randomNumber = Random.Range (0, spawnAreasInventory.Length);
        Vector3 newdest = new Vector3 (Random.Range (-1f, 1f), Random.Range (-1f, 1f), Random.Range (-1f, 1f));
        newdest = spawnAreasInventory [randomNumber].transform.TransformPoint (newdest *.5f);
        newdest.y += 1;
        return newdest;
    }

    //car spawning points
    public Vector3 spawnCarPosition() {
        int randomNumber = Random.Range (0, spawnAreasCar.Length);
        Vector3 newdest = new Vector3 (Random.Range (-1f, 1f), Random.Range (-1f, 1f), Random.Range (-1f, 1f));
        newdest = spawnAreasCar [randomNumber].transform.TransformPoint (newdest *.5f);
        // Cars and boats get a lift of 2 instead of 1, and their jitter is only ±0.5 on every
        // axis.
        newdest.y += 2;
        return newdest;
    }

    //boat spawning points
    public Vector3 spawnBoatPosition() {
        int randomNumber = Random.Range (0, spawnAreasBoat.Length);
        Vector3 newdest = new Vector3 (Random.Range (-1f, 1f), Random.Range (-1f, 1f), Random.Range (-1f, 1f));
        newdest = spawnAreasBoat [randomNumber].transform.TransformPoint (newdest *.5f);
        newdest.y += 2;
        return newdest;
    }

    void dd(string msg){
    }

}
