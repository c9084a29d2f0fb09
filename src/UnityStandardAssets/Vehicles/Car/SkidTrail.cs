using System.Collections;
using UnityEngine;

namespace UnityStandardAssets.Vehicles.Car
{
    public class SkidTrail : MonoBehaviour
    {
        // attached to a trail with a trail renderer
        [SerializeField] private float m_PersistTime;

        // Use this for initialization
        private IEnumerator Start()
        {
            while (true)
            {
                yield return null;
                // The trail counts as detached once its grandparent is gone. The check repeats
                // every frame after that.
                if (transform.parent.parent == null)
                {
                    Destroy(gameObject, m_PersistTime);
                }
            }
        }
    }
}
