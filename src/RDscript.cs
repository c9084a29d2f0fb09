/*
 * Holds one pooled ragdoll's state: Start records its starting position, reset returns it there as
 * inactive, and activate places it and stamps lastactive, which RDMan compares to reuse the oldest
 * one.
 */
using UnityEngine;

public class RDscript : MonoBehaviour {

    private Vector3 opos;
    public string state = "inactive";
    /// <summary>
    /// Holds Time.time from the last activation, or 0 after reset.
    /// </summary>
    public float lastactive;
    public GameObject zombieTarget;

    void Start() {
        opos = transform.position;
    }

    public void reset() {
        transform.position = opos;
        state = "inactive";
        lastactive = 0;
    }

    public void activate(Vector3 pos, Quaternion rot) {
        transform.position = pos;
        transform.rotation = rot;
        state = "active";
        lastactive = Time.time;
    }
    
    void dd(string msg) {
        Debug.Log(msg);
    }
}
