using UnityEngine;

/// <summary>
/// Takes every hit in the game and hands it to what was hit: a player, a zombie or an animal.
/// Also shows the gun smoke and the zombies' blood.
/// </summary>
public class DamageMan : MonoBehaviour
{
	public ParticleSystem gunSmoke;
	public ParticleSystem bloodSpurtZombie;

	private static DamageMan s_Instance = null;
	public static DamageMan instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(DamageMan)) as DamageMan;
			}
			if (s_Instance == null)
			{
				GameObject obj = new GameObject("DamageMan");
				s_Instance = obj.AddComponent(typeof(DamageMan)) as DamageMan;
			}
			return s_Instance;
		}
	}

	public void hit(string weaponType, string weapon, int damage, Vector3 pos, int attackerId, string attackerType, GameObject victim, Vector3 hitPoint, Vector3 normal, float magnitude)
	{
		if (victim == null) return;
		// a remote player's and a driver's hit colliders sit under the player
		if ((victim.name == "remoteCollider" || victim.name == "playerCarCollider") && victim.transform.parent != null)
		{
			victim = victim.transform.parent.gameObject;
		}
		if (victim.tag == "Player")
		{
			PhotonView pv = victim.GetComponent<PhotonView>();
			if (pv != null)
			{
				PlayerManager.instance.registerHit(weaponType, weapon, damage, attackerId, attackerType, pv.ownerId, "player");
			}
			return;
		}
		Zombie zombie = victim.GetComponentInParent<Zombie>();
		if (zombie != null)
		{
			zombie.TakeHitFromLocalPlayer(damage, attackerId, hitPoint);
			return;
		}
		Wildlife animal = victim.GetComponentInParent<Wildlife>();
		if (animal != null)
		{
			animal.PView.RPC("RegisterHit", PhotonTargets.MasterClient, damage);
		}
	}

	public void gunSmokeAndSound(string gunGroup, Vector3 pos)
	{
		SoundManager.instance.playSound("gunshot-" + gunGroup, pos);
		if (gunSmoke != null)
		{
			gunSmoke.transform.position = pos;
			gunSmoke.Play();
		}
	}

	public void showBloodSpurtZombie(Vector3 pos)
	{
		if (bloodSpurtZombie != null)
		{
			bloodSpurtZombie.transform.position = pos;
			bloodSpurtZombie.Play();
		}
	}
}
