/*
 * Turns this object toward a target, spins it and orbits it around the target each frame, but only
 * after activate has supplied the target.
 */
using UnityEngine;
public class RotateAndOrbit : MonoBehaviour {
    public Transform target;
    public float RotationSpeed = 100f;
    public float OrbitDegrees = 1;
    private string state = "init";

    void Update () {
        if (state != "active") {
            return;
        }
        // 해당 오브젝트가 타겟을 바라보게 한다
        transform.LookAt(target);
            
        // At RotationSpeed 100 and 0.02 seconds per frame, this spins 2 degrees per frame.
        transform.Rotate(Vector3.up, RotationSpeed*Time.deltaTime);
        // OrbitDegrees is applied once per frame and is not scaled by Time.deltaTime.
        transform.RotateAround(target.position,Vector3.up,OrbitDegrees);
    }
    
    public void activate(Transform targ) {
        target = targ;
        state = "active";
    }
}
