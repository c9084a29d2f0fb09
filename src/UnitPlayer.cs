/*
 * Translates input into the Unit base class's move, jump and running fields each frame, then calls
 * base.Update to act on them; mouse X yaws the body and mouse Y pitches the main camera.
 */
using UnityEngine;

public class UnitPlayer : Unit 
{
	float				cameraRotX;
	public float		cameraPitchMax = 45;
	
	// Use this for initialization
	public override void Start () 
	{
		base.Start();
	}
	
	// Update is called once per frame
	public override void Update () 
	{
		// mouse movement
		transform.Rotate( 0 , Input.GetAxis( "Mouse X" ) * turnSpeed * Time.deltaTime, 0 );
		cameraRotX -= Input.GetAxis( "Mouse Y" );
		cameraRotX = Mathf.Clamp( cameraRotX , -cameraPitchMax , cameraPitchMax );
		// Re-aiming along the body first makes the clamped pitch absolute rather than added to
		// last frame's rotation.
		Camera.main.transform.forward = transform.forward;
		Camera.main.transform.Rotate( cameraRotX , 0 , 0 );
		
		// movement
		move = new Vector3( Input.GetAxis( "Horizontal" ) , 0 , Input.GetAxis( "Vertical" ) );
		move.Normalize();
		move = transform.TransformDirection( move );
		
		// jump
		if( Input.GetKey( KeyCode.Space ) && control.isGrounded )
		{
			jump = true;
		}
		
		// should we be running?
		running = Input.GetKey( KeyCode.LeftShift ) || Input.GetKey( KeyCode.RightShift );

		base.Update ();
	}
}
