using UnityEngine;

/// <summary>
/// Marks where a dead player lies: once activated it stays on the ragdoll it was given, so the
/// death camera can orbit it.
/// </summary>
public class deadplayer : MonoBehaviour
{
	public Transform target;

	public void activate(Transform targ)
	{
		target = targ;
		transform.position = target.position;
	}

	void LateUpdate()
	{
		if (target != null)
		{
			transform.position = target.position;
		}
	}
}
