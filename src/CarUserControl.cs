using UnityEngine;

public class CarUserControl : MonoBehaviour
{
    private CarController m_Car; // the car controller we want to use
    private float h;
    private float v;
	private float brake;
	private Rigidbody rb;
	
	public float steerReducer=40;
    private void Start()
    {
		rb=GetComponent<Rigidbody>();
    }


    private void Awake()
    {
        // get the car controller
        m_Car = GetComponent<CarController>();
    }

    private void FixedUpdate()
    {
        m_Car.Move(h, v, v, brake);

    }


    /// <summary>
    /// Only the left vertical axis (throttle) and the right horizontal axis (steering) are used.
    /// </summary>
    public void setInputs(float lvert, float lhorz, float rvert, float rhorz)
    {
		h = rhorz;
        v = lvert;

		if (rb) 
		{
			// Steering shrinks linearly with speed. With steerReducer 40, steering is halved at 20
			// m/s and reaches zero at 40 m/s, where it stays.
			h*=Mathf.Max(0f, 1-(rb.velocity.magnitude/steerReducer));
		}
    }

    public void stopMove()
    {
        h = 0;
        v = 0;
        m_Car.stopMove();
        GetComponent<carEffects>().playerDriving = false;
    }

    public void startMove()
    {
        h = 0;
        v = 0;
        GetComponent<carEffects>().playerDriving = true;
        m_Car.startMove();
    }

    public void remoteDriver()
    {
    }

}
