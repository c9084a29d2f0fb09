/*
 * Drives a NavMeshAgent that patrols a waypoint loop and chases the player once within
 * chaseDistance. On the master client, or when ismaster is set, checktargets picks the target each
 * frame and records its type (0 waypoint, 1 player) and waypoint index. The agent's pose is copied
 * to the remoteagent's nxremote each frame, and rpc_sendstate applies a received pose, type and
 * index, then re-targets the agent.
 */
using UnityEngine;
using Photon;
using ExitGames.Client.Photon;

public class nxagent : Photon.MonoBehaviour
{

	public Transform[]	waypoints;
	int maxWaypoint;
	int cwaypoint;
	private UnityEngine.AI.NavMeshAgent agent;
	int lasttype;
	int lastid;
	int ttype;
	int tid;
	public float dist;
	public GameObject player;
	public Transform remoteagent;
	public bool ismaster;
	private string state = "init";
	private bool sendit;
	public float minWaypointDistance = 1f;
	private Vector3 tempLocalPosition = Vector3.zero;
	private Vector3 tempWaypointPosition = Vector3.zero;
	private Vector3 lastSteerPos = Vector3.zero;
	private Vector3 targ = Vector3.zero;
	public float chaseDistance = 10;
	public float attackDistance = 2;
	public float agentspeed = 1;

	void  Start()
	{
		GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
		agent = GetComponent<UnityEngine.AI.NavMeshAgent>();
		// Highest waypoint index, used to wrap tid back to 0; Start needs at least one waypoint,
		// since waypoints[cwaypoint] is read next.
		maxWaypoint = waypoints.Length -1;
		targ = waypoints[cwaypoint].position;
		agent.speed = agentspeed;
		agent.stoppingDistance = 1.5f;
		settarget();
		state = "walk";
	}
	
	void Update()
	{
		Vector3 fwd = transform.TransformDirection(Vector3.forward) * 10f;
		Debug.DrawRay(transform.position, fwd, Color.green);
		// if the steering target has changed since last frame
		if (lastSteerPos != agent.steeringTarget) {
			lastSteerPos = agent.steeringTarget;
		}

		remoteagent.GetComponent<nxremote> ().setpos (transform.position, transform.rotation);

		if (PhotonNetwork.isMasterClient || ismaster)
		  checktargets ();

		// When chasing, the destination follows the player's moving position every frame; while
		// patrolling it is set only through sendstate and the RPC.
		if (ttype == 0) {
		} else if (ttype == 1) {
			settarget ();
		} 
	}
	
	private void checktargets()
	{
		sendit = false;
		dist = Vector3.Distance (transform.position, player.transform.position);
		// Inside chaseDistance the target becomes the player; sendit is raised only on the switch
		// from patrol to chase, because lasttype is then still 0.
		if (dist < chaseDistance) {
			targ = player.transform.position;
			ttype = 1;

			if (ttype != lasttype) {
				print("ttype "+ttype+" not ="+lasttype);
				lasttype = ttype;
				sendit = true;
			}
		} else {
			
			if (ttype != 0) {
				print ("ttype " + ttype + " not = lasttype=" + lasttype);
				sendit = true;
			}

			checkwaypoint ();
			if (tid != lastid) {
				print ("tid " + tid + " not =" + lastid);
				lastid = tid;
				sendit = true;
			}
			
			ttype = 0;
			lasttype = ttype;
			targ = waypoints [tid].position;
			
		}
		


		if (sendit) {
					sendstate ();
		}

	}

	private void checkwaypoint()
	{
		tempLocalPosition = transform.position;
		tempLocalPosition.y = 0.0f;
		
		
		tempWaypointPosition = waypoints [tid].position;
		tempWaypointPosition.y = 0.0f;
		
		// Heights were zeroed above so only horizontal distance counts; reaching the waypoint
		// advances tid, wrapping from maxWaypoint to 0, e.g. with 3 waypoints 0, 1, 2, 0.
		if (Vector3.Distance (tempLocalPosition, tempWaypointPosition) <= minWaypointDistance) {
			if (tid == maxWaypoint)
				tid = 0;
			else
				tid++;
			
		}
	}

	private void settarget()
	{
		agent.destination = targ;
	}
	
	private void  setState( string thestate)
	{
		state = thestate;
		print ("set state="+state);
	}

	[PunRPC]
	public void rpc_sendstate(Vector3 pos, Quaternion rot, int xtype, int xid)
	{
		transform.position = pos;
		transform.rotation = rot;
		ttype = xtype;
		print ("remote - get state ttype="+ttype);
		tid = xid;
		if (ttype == 0) {
			targ = waypoints [xid].position;
		} else if (ttype == 1) {
			targ = player.transform.position;
		}
		settarget ();
	}

	public void sendstate()
	{
		print ("master - send state ttype="+ttype);
		remoteagent.GetComponent<nxremote> ().setpos (transform.position, transform.rotation);
		settarget ();
	}
}
