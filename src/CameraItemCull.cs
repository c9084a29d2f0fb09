using UnityEngine;

public class CameraItemCull : MonoBehaviour {
    public float[] distances = new float[32];

	// Use this for initialization
	void Start () {
        Camera c = GetComponent<Camera>();
	}
	
	// Update is called once per frame
	void Update () {
	    Camera c = GetComponent<Camera>();
        c.layerCullDistances = distances;
	}
}
