/*
 * Handles a melee weapon's trigger contacts. It ignores its own hierarchy, hand triggers and
 * vehicles. It acts only while the local player is attacking, and at most once every half second.
 * Players, reached directly or through a remoteCollider's parent, and zombies take damage through
 * DamageMan, using the weapon's ItemProps damage. A world resource opens a gathering popup if the
 * held item matches the required tool, and a required-tool popup if it does not.
 */
using UnityEngine;

public class meleeTrigger : MonoBehaviour {
/// <summary>
/// Hits are ignored until Time.time passes this value.
/// </summary>
float hitdelaycount;
	float hitdelay = .5f;
	void Start () {
	
	}

	void OnTriggerEnter (Collider cc) {
		// Skips colliders from the wielder's own hierarchy.
		if(cc.transform.root == transform.root) {
			return;
			
		}
		if(cc.gameObject.name == "rightHandTrigger") {
			return;
		}
		if(cc.gameObject.name == "leftHandTrigger") {
			return;
		}
		if(cc.gameObject.name.StartsWith("hand")) {
			return;
		}
		if(cc.gameObject.name.StartsWith("vehicle")) {
			return;
		}

		meleeHit(cc);
	}


	void meleeHit(Collider cc) {
		if(!  GameManager.instance.player) {
			return;
		}
		if(LocalPlayerMove.Instance == null) {
			return;
		}
		// A hit at t=10.0 sets the limit to 10.5, so any contact before then is ignored.
		if(LocalPlayerMove.Instance.meleeAttack == true && Time.time > hitdelaycount) {
			hitdelaycount = Time.time + hitdelay;
			CraftWorldResource tag = cc.gameObject.GetComponent<CraftWorldResource>();
			SoundManager.instance.playSound("meleeHit", transform.position);
		if(cc.gameObject.tag == "Player" || cc.gameObject.name == "remoteCollider") {

				GameObject root = null;
				if(cc.gameObject.tag == "Player" ) {
					root = cc.gameObject;
				}
				if(cc.gameObject.name == "remoteCollider" ) {
					// A remote player's collider is a child object, so damage goes to its parent.
					root = cc.gameObject.transform.parent.gameObject;
				}

				int damage = gameObject.GetComponent<ItemProps>().damageDone;
				DamageMan.instance.hit("meleeHit", gameObject.name, damage, transform.position, PhotonNetwork.player.ID, "player", root, transform.position, Vector3.zero, 0);
		} else if(cc.gameObject.tag == "zombie") {
				int damage = gameObject.GetComponent<ItemProps>().damageDone;
				DamageMan.instance.hit("meleeHit", gameObject.name, damage, transform.position, PhotonNetwork.player.ID, "player", cc.gameObject, transform.position, Vector3.zero, 0);
		} else if(tag != null && UI.Instance.ActivePopup == null) {
			CraftItem product = CraftTree.Definitions[tag.ResourceProduced];
			CraftItem req = CraftTree.Definitions[product.ExtractionRequirement];
			// The tool is matched by checking whether the held item's name contains the required
			// item's PropLink.
			if(LocalPlayerMove.Instance.holdItemName.Contains(req.PropLink)) {
				UI_PopupGathering UIPop = UI.Instance.GetPopup<UI_PopupGathering>(UI_Popup.PopupType.Gathering);
				UIPop.WorldResource = tag;

				UI.Instance.ShowPopup(UI_Popup.PopupType.Gathering);
			}
			else {
				UI_PopupRequiredTool popup = UI.Instance.GetPopup<UI_PopupRequiredTool>(UI_Popup.PopupType.RequiredTool);
				popup.CraftItemRequired = product.ExtractionRequirement;
				UI.Instance.ShowPopup(UI_Popup.PopupType.RequiredTool);
			}

		}
		}
	}}
