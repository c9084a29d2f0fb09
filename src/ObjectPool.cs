/*
 * Reuses prefab clones: Instanciate dequeues a parked instance or, when the queue is empty, clones
 * the prefab; Recycle deactivates an object, parents it under the pool and queues it. Awake must
 * run before either, as it creates the queue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObjectPool : MonoBehaviour 
{

	GameObject			prefab;
	Queue<GameObject>	pool;
	
	public GameObject Prefab
	{
		get
		{
			return prefab;
		}
		set
		{
			prefab = value;
		}
	}
	
	public int Count { get { return pool.Count; } }
	
	public void Awake()
	{
		pool = new Queue<GameObject>();
	}
	
	public GameObject Instanciate( Vector3 position , Quaternion rotation )
	{
		GameObject theobj;
		
		if( pool.Count < 1 )
		{
			theobj = Instantiate( prefab , position , rotation ) as GameObject;
		}
		else
		{
			theobj = pool.Dequeue();
			theobj.transform.parent = null;
			theobj.transform.position = position;
			theobj.transform.rotation = rotation;
			
			theobj.SetActiveRecursively( true );
			// Re-sends Start so a reused object can rerun its setup; objects without Start are
			// skipped.
			theobj.SendMessage( "Start" , SendMessageOptions.DontRequireReceiver );
		}
		
		return theobj;
	}
	
	public void Recycle( GameObject obj )
	{
		obj.SetActive( false );
		obj.transform.parent = gameObject.transform;
		pool.Enqueue( obj );
	}
}
