/*
 * Toggles this object's Light on or off every 0.3 seconds, starting after 0.01 s, while the parent
 * object is active.
 */
using UnityEngine;

public class turdlite : MonoBehaviour {

	Light thislight;
	// Use this for initialization
	void Start () {
		thislight = GetComponent<Light>();
		InvokeRepeating ("Blink", .01f, .3f);
	}

	void Blink(){
		if (transform.parent.gameObject.active) {
			thislight.enabled = !thislight.enabled;
		}
	}
}
