/*
 * Holds a proxy transform that mirrors another object's pose raised 3 units; setpos copies
 * position and rotation, while settarget also stores a target point raised by the same 3 units.
 */
using UnityEngine;
using Photon;
using ExitGames.Client.Photon;

public class nxremote : MonoBehaviour {

	private Vector3 targ = Vector3.zero;
	public float speed = 1;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void MoveTowardsTarget ()
	{
		float step = speed * Time.deltaTime;
		transform.position = Vector3.MoveTowards (transform.position, targ, step);
	}


	public void settarget(Vector3 pos, Quaternion rot, Vector3 target)
	{
		pos.y += 3;
		targ = target + Vector3.up * 3;
		transform.position = pos;
		transform.rotation = rot;
	}
	public void setpos(Vector3 pos, Quaternion rot)
	{
		pos.y += 3;
		targ.y += 3;
		transform.position = pos;
		transform.rotation = rot;
	}
}
