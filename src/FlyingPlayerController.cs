using UnityEngine;

/// <summary>
/// Free-flying mover: the horizontal and vertical axes move relative to facing, E rises, Q
/// descends. There is no gravity.
/// </summary>
public class FlyingPlayerController : MonoBehaviour
{
	// This script must be attached to a CharacterController
	public float moveSpeed = 40.0f; //walk speed
	public CursorLockMode wantedLockMode;
	
	void Start()
	{ 
		Cursor.lockState = wantedLockMode;
	}
	
	void Update()
	{
		// L reapplies the wanted cursor lock, e.g. after the cursor was released.
		if (Input.GetKeyDown(KeyCode.L))
		{
			Cursor.lockState = wantedLockMode;
		}

		// Get component CharacterController
		CharacterController controller = (CharacterController)this.gameObject.GetComponent(typeof(CharacterController));

		float deltaTime = Time.deltaTime;
		float moveAmountY = 0f;
		
		// Handle platform input
		if (Input.GetKey (KeyCode.E)) {
			moveAmountY = moveSpeed * deltaTime;
		}
		// Holding E and Q together cancels out, since Q subtracts from E.
		if (Input.GetKey (KeyCode.Q)) {
			moveAmountY -= moveSpeed * deltaTime;
		}
		float moveAmountX = Input.GetAxis("Horizontal") * deltaTime * moveSpeed;
		float moveAmountZ = Input.GetAxis("Vertical") * deltaTime * moveSpeed;

		// Move the controller by the computed amount, relative to this transform
		controller.Move (transform.TransformDirection (new Vector3(moveAmountX, moveAmountY, moveAmountZ)));
	}
}
