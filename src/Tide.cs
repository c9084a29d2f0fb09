/*
 * Rocks the object back and forth about its X axis between -maxRotation and +maxRotation degrees,
 * at speed degrees per second.
 */
using UnityEngine;

public class Tide : MonoBehaviour {

	float currentRotation;
	public float maxRotation;
	public float speed;
	bool increasing;

	// Update is called once per frame
	void Update () {
		if (increasing) {
			currentRotation+=(Time.deltaTime * speed);
			// The angle can overshoot the limit by one frame's step before the direction flips.
			if (currentRotation>maxRotation)
				increasing = false;
		} else {
			currentRotation-=(Time.deltaTime * speed);
			if (currentRotation<-maxRotation)
				increasing = true;
		}

		transform.rotation = Quaternion.Euler (currentRotation, 0, 0);
	}
}
