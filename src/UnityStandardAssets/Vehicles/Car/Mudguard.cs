/*
 * Steers a mudguard with its wheel: each frame it takes the local rotation stored at Start and
 * turns it about local Y by the car controller's current steer angle.
 */
using UnityEngine;

namespace UnityStandardAssets.Vehicles.Car
{
    public class Mudguard : MonoBehaviour
    {
        public CarController carController;
		
        private Quaternion m_OriginalRotation;



        // Use this for initialization
        private void Start()
        {
            m_OriginalRotation = transform.localRotation;
        }


        // Update is called once per frame
        private void Update()
        {
            transform.localRotation = m_OriginalRotation*Quaternion.Euler(0, carController.CurrentSteerAngle, 0);
        }
    }
}
