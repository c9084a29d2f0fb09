/*
 * Raises a zombie out of the ground during an Animator state. On entry it disables the
 * NavMeshAgent and sinks the body by underground units. It lifts the body back over the first half
 * of the state's normalized time and re-enables the agent on exit.
 */
using UnityEngine;

public class ZombieSpawn : StateMachineBehaviour
{
    Vector3 originalPosition;

    Zombie parentZombie;

    public float underground = 5.0f;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        parentZombie = animator.gameObject.GetComponent<Zombie>();


        parentZombie.agent.enabled = false;

        this.originalPosition = parentZombie.transform.position;
        parentZombie.transform.position = parentZombie.transform.position - Vector3.up * this.underground;
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // A normalizedTime of 0.25 gives 0.5, which leaves the body at half depth; from 0.5 onward
        // it stays at its original height.
        float percentage = Mathf.Clamp01(stateInfo.normalizedTime * 2.0f);

        parentZombie.transform.position = this.originalPosition - Vector3.up * (1.0f - percentage) * this.underground;
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        parentZombie.agent.enabled = true;
    }
}
