/*
 * Turns a hand trigger into a zombie attack that damages only the local player, and only while its
 * zombie is hunting. After a hit it disables itself and rearms after one second.
 */
using UnityEngine;

public class ZombieWeapon : MonoBehaviour
{
    public SphereCollider collider;
    public Zombie parentZombie;

    void OnTriggerEnter(Collider c) {
        if(LocalPlayerMove.Instance != null) {
            if(c.gameObject.transform == LocalPlayerMove.Instance.transform) {
                lastHit = Time.time;
                collider.enabled = false;

                // Each client reports only hits on its own player, so every victim's damage comes
                // from its own client.
                DamageMan.instance.hit("zombie", "hand", (int)parentZombie.damageDone, transform.position, 0, "zombie", c.gameObject, transform.position, -parentZombie.transform.forward, 0.0f);
            }
        }
    }

    float lastHit;

    void Update() {
        if(parentZombie.currentState != Zombie.ZombieState.HuntingPlayer) {
            collider.enabled = false;
            return;
        }


        if(Time.time - lastHit > 1.0f) {
            collider.enabled = true;
        }
    }
}
