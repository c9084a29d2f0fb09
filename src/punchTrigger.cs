/*
 * Applies melee damage when a hand trigger touches another object during a punch animation. Enter
 * and stay events both forward to punch. For each hand, punch requires the matching animation and
 * a 0.7 second cooldown, then plays a sound and sends a hit through DamageMan. The left hand deals
 * more damage than the right.
 */
using UnityEngine;

public class punchTrigger : MonoBehaviour {

    private float punchdelaycount = 0.0f;
    private float punchdelay = 0.7f;

    void OnTriggerEnter (Collider cc)
	{
        // Colliders on layer 26 are ignored, as is anything sharing this hand's root, so the
        // player cannot punch itself.
        if (cc.gameObject.layer == 26) { return; }
		if (cc.transform.root != transform.root)
		{
			punch(cc);
		}
	}

    /// <summary>
    /// Stay events keep firing while the colliders overlap, so held contact lands again each time
    /// the cooldown expires.
    /// </summary>
    void OnTriggerStay (Collider cc)
	{       
		if (cc.gameObject.layer == 26) { return; } 
        if (cc.transform.root != transform.root) 
		{
			punch(cc);
		}
	}

	void punch (Collider cc)
	{
        if (LocalPlayerMove.Instance == null) { return; }

		// The hand is chosen by GameObject name; a trigger with any other name never deals damage.
		if (gameObject.name == "leftHandTrigger")
		{
            if (LocalPlayerMove.Instance.isPlayingPunchLeft())
			{
                // The cooldown timer belongs to this component, so each hand keeps its own.
                if (Time.time > punchdelaycount) {

                    punchdelaycount = Time.time + punchdelay;
                    SoundManager.instance.playSound("punchLeft", transform.position, 1.0f, 1.0f, false, null);

                    // Players take 100 from the left hand; zombies and layer 27 objects take 155.
                    // A remoteCollider passes its parent as the target. The branches are checked
                    // in order, so only the first match deals damage.
                    if (cc.gameObject.tag == "Player")
                    {
                        DamageMan.instance.hit("playerpunch", "lefthand", 100, transform.position, PhotonNetwork.player.ID, "player", cc.gameObject, transform.position, Vector3.zero, 0.0f);

                    }
                    else if (cc.gameObject.name == "remoteCollider")
                    {
                        DamageMan.instance.hit("playerpunch", "lefthand", 100, transform.position, PhotonNetwork.player.ID, "player", cc.gameObject.transform.parent.gameObject, transform.position, Vector3.zero, 0.0f);
                    }
                    else if (cc.gameObject.tag == "zombie")
                    {
                        DamageMan.instance.hit("playerpunch", "lefthand", 155, transform.position, PhotonNetwork.player.ID, "player", cc.gameObject, transform.position, Vector3.zero, 0.0f);
                    }
                    else if (cc.gameObject.layer == 27)
                    {
                        DamageMan.instance.hit("playerpunch", "lefthand", 155, transform.position, PhotonNetwork.player.ID, "player", cc.gameObject, transform.position, Vector3.zero, 0.0f);
                    }
                }
			}
		} 
		else if (gameObject.name == "rightHandTrigger")
		{
            if (LocalPlayerMove.Instance.isPlayingPunchRight())
			{
                if (Time.time > punchdelaycount)
                {
                    punchdelaycount = Time.time + punchdelay;
                    SoundManager.instance.playSound("punchRight", transform.position, 1.0f, 1.0f, false, null);

                    // Same target order as the left hand, with lower amounts: 80 for players and
                    // 120 for zombies and layer 27 objects.
                    if (cc.gameObject.tag == "Player")
                    {
                        DamageMan.instance.hit("playerpunch", "righthand", 80, transform.position, PhotonNetwork.player.ID, "player", cc.gameObject, transform.position, Vector3.zero, 0.0f);
                    }
                    else if (cc.gameObject.name == "remoteCollider")
                    {
                        DamageMan.instance.hit("playerpunch", "righthand", 80, transform.position, PhotonNetwork.player.ID, "player", cc.gameObject.transform.parent.gameObject, transform.position, Vector3.zero, 0.0f);
                    }
                    else if (cc.gameObject.tag == "zombie")
                    {
                        DamageMan.instance.hit("playerpunch", "righthand", 120, transform.position, PhotonNetwork.player.ID, "player", cc.gameObject, transform.position, Vector3.zero, 0.0f);
                    }
                    else if (cc.gameObject.layer == 27)
                    {
                        DamageMan.instance.hit("playerpunch", "righthand", 120, transform.position, PhotonNetwork.player.ID, "player", cc.gameObject, transform.position, Vector3.zero, 0.0f);
                    }
                }

			}
		}

	}
}
