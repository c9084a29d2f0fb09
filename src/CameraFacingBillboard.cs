/*
 * Turns the object each frame to face the main camera about the vertical axis only, then adds
 * angleOffset.
 */
using UnityEngine;

public class CameraFacingBillboard : MonoBehaviour
{
    public Vector3 angleOffset;

    void Update()
    {
        if ( Camera.main == null ) {
            return;
        }
        var p = Camera.main.transform.position;
        p.y = this.transform.position.y;
        this.transform.LookAt( p, Vector3.up );
        this.transform.rotation *= Quaternion.Euler( angleOffset );
    }
}
