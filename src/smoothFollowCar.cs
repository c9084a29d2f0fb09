/*
 * Chase camera that stays distance units behind a target, easing its yaw and height toward the
 * target's by the damping factors and then looking at the target. The same calculation lives in
 * Update and FixedUpdate, and showInUpdate picks which one runs, so only one moves the camera.
 */
using UnityEngine;


public class SmoothFollowCar : MonoBehaviour
{


    public Transform target;
    public float distance = 10.0f;
    public float height = 5.0f;
    public float heightDamping = 2.0f;
    public float rotationDamping = 3.0f;
    public float damping=3.0f;

    /// <summary>
    /// True runs the follow in Update. False runs it in FixedUpdate, in step with physics.
    /// </summary>
    public bool showInUpdate=true;
    void Update()
    {
        if (!showInUpdate)
        {
            return;
        }

        if (!target)
        {
            return;
        }

        float wantedRotationAngle = target.eulerAngles.y;
        float wantedHeight = target.position.y + height;

        float currentRotationAngle = transform.eulerAngles.y;
        float currentHeight = transform.position.y;

        Vector3 wantedPosition = target.TransformPoint(0, height, -distance);
        // The lerp factor is damping times frame time. For example, rotationDamping 3 at 60 fps
        // gives 0.05, closing 5% of the yaw gap each frame, with LerpAngle taking the short way
        // around 360.
        currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);

        currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);

        Quaternion currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);

        // The camera goes distance behind the target along the eased yaw only, ignoring pitch and
        // roll. The height is then replaced by the eased height.
        transform.position = target.position;
        transform.position -= currentRotation * Vector3.forward * distance;

        transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);
        transform.LookAt(target);
    }



    void FixedUpdate()
    {
        if (showInUpdate)
        {
            return;
        }
        if (!target)
        {
            return;
        }

        float wantedRotationAngle = target.eulerAngles.y;
        float wantedHeight = target.position.y + height;

        float currentRotationAngle = transform.eulerAngles.y;
        float currentHeight = transform.position.y;

        Vector3 wantedPosition = target.TransformPoint(0, height, -distance);
        // Inside FixedUpdate, Time.deltaTime returns the fixed step, for example 0.02 s, which
        // gives a factor of 0.06 per step at damping 3.
        currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);

        currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);

        Quaternion currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);

        transform.position = target.position ;
        transform.position -= currentRotation * Vector3.forward * distance;

        transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);
        transform.LookAt(target);
    }


}
