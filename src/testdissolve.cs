using UnityEngine;

public class testdissolve : MonoBehaviour
{
    void Start()
    {
    }
    /// <summary>
    /// Deactivates the whole GameObject, so its components stop receiving Update calls.
    /// </summary>
    private void deactivate()
    {
        gameObject.SetActive(false);
    }
}
