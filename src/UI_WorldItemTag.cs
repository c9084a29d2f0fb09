/*
 * Each frame, places this object at the main camera's screen point for the tracked item plus a
 * world offset, shifted by a screen offset with z set to 0. It can also turn the object toward the
 * camera.
 */
using UnityEngine;

public class UI_WorldItemTag : MonoBehaviour
{
	public GameObject worldItem;
	public Vector3 WorldOffset;
	public Vector2 screenOffset;
	public bool Billboard;
	
	void Update() {
		if(worldItem != null)
		{
			Vector3 npos = Camera.main.WorldToScreenPoint(worldItem.transform.position + WorldOffset);
			npos.z = 0;
			
			npos.x += screenOffset.x;
			npos.y += screenOffset.y;

			transform.position = npos;
		}

		if (Billboard)
		{
			transform.LookAt(Camera.main.transform.position);
		}
	}
}
