/*
 * Drives a rigidbody vehicle from the Vertical and Horizontal input axes: Update samples the axes,
 * and FixedUpdate turns and pushes the body only while colliding is true, which layer-10 contacts
 * set and clear. An extra downward acceleration is applied on every physics step, and the four
 * wheel transforms spin about x in proportion to speed.
 */
using UnityEngine;

public class netRBmove : MonoBehaviour
{

    

    float movefr = 0;
    float movelr = 0;
    Transform tr;
    Rigidbody rb;

    public Transform lfw;
    public Transform lrw;
    public Transform rfw;
    public Transform rrw;

    public float forwardSpeed = 100;
    public float rotateSpeed = 100;

    /// <summary>
    /// Starts true so the vehicle can be driven before the first contact is reported.
    /// </summary>
    bool colliding = true;


    // Use this for initialization
    void Start()
    {
         tr = transform;
        rb = GetComponent<Rigidbody>();
        // The centre of mass sits one unit below the origin.
        rb.centerOfMass = new Vector3(0, -1, 0);

    }

    // Update is called once per frame
    void Update()
    {


        getInputs();
    }

    void getInputs()
    {
        movefr = movelr = 0;

        movefr = Input.GetAxis("Vertical");
        movelr = Input.GetAxis("Horizontal");

    }

    void FixedUpdate()
    {
        print("movefr=" + movefr + ", " + "movelr=" + movelr);


        

        if (colliding == true)
        {
            if (movelr != 0)
            {
                Vector3 EulerRot = tr.eulerAngles;
                // With rotateSpeed 100 and a 0.02 step, full input turns 2 degrees about y per
                // step.
                tr.eulerAngles = new Vector3(
                                                  EulerRot.x,
                                                  EulerRot.y + (movelr * Time.fixedDeltaTime * rotateSpeed),
                                                  EulerRot.z
                );
            }


            if (movefr != 0)
            {
                // ForceMode.Acceleration ignores mass, so full throttle applies forwardSpeed ×
                // fixedDeltaTime, e.g. 100 × 0.02 = 2 units/s², along the body's forward axis.
                rb.AddRelativeForce(movefr * Vector3.forward * forwardSpeed * Time.fixedDeltaTime, ForceMode.Acceleration);
            }

        }




        //crazy gravity
        rb.AddForce(-Vector3.up * 3000 * Time.fixedDeltaTime, ForceMode.Acceleration);

        lfw.Rotate(rb.velocity.magnitude * 50, 0, 0);
        rfw.Rotate(rb.velocity.magnitude * 50, 0, 0);
        lrw.Rotate(rb.velocity.magnitude * 50, 0, 0);
        rrw.Rotate(rb.velocity.magnitude * 50, 0, 0);



    }

 

    void OnCollisionEnter(Collision collision)
    {
        print("collidon Enter=" + collision.gameObject.name);

        if (collision.gameObject.layer == 10)
        {
         
            colliding = true;
        }
    }
    void OnCollisionStay(Collision collision)
    {
        
        if (collision.gameObject.layer == 10)
        {
            colliding = true;
        }
    }
    void OnCollisionExit(Collision collision)
    {
        print("collisionterrain Exit=" + collision.gameObject.name);
        if (collision.gameObject.layer == 10)
        {
            // Ending any one layer-10 contact clears the flag, though OnCollisionStay from another
            // ongoing layer-10 contact sets it again on a later step.
            colliding = false;
        }
    }
}
