/*
 * Shows a zone's name when the local player, or the vehicle they are in, enters this trigger. The
 * name goes to an on-screen text with an underline and to the minimap label, then both fade out.
 * Leaving the zone clears the minimap label. OnTriggerEnter and FadeOutText share
 * lastShowLocationTime, so a zone name is shown again only after five seconds have passed since
 * the last display.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

// for minimap location timeout
public class MapArea : MonoBehaviour {
	public string Name;
	public Text UIText;
	public Image Underline;
	float entryTime;

	float lastShowLocationTime;

	void Start () {
	}
	IEnumerator Startup() {
		if(PlayerManager.instance.player == null) {
			yield return new WaitForSeconds(2);
		}
		Ray r = new Ray(PlayerManager.instance.player.transform.position, (transform.position - PlayerManager.instance.player.transform.position).normalized);
		float dist = (transform.position - PlayerManager.instance.player.transform.position).magnitude;
		int mask = LayerMask.GetMask("Map Zones");
		if(!Physics.Raycast(r, dist,mask)) {
			UIText.color = new Color(UIText.color.r,UIText.color.g,UIText.color.b,1);
			Underline.color = UIText.color;
			UIText.text = Name;
			Minimap.Instance.locationText.text = Name;
			StartCoroutine("FadeOutText");
		}
	}
	private void OnDestroy() {
		StopAllCoroutines();
	}
	/// <summary>
	/// A collider counts as the local player only if it has a PhotonView owned by this client and
	/// is tagged "Player".
	/// </summary>
	bool isMe(GameObject obj) {
		return obj.GetComponent<PhotonView>() != null && obj.GetComponent<PhotonView>().isMine && obj.tag == "Player";
	}
	void OnTriggerEnter (Collider other) {
		if(isMe(other.gameObject) || GameManager.instance.currentVehicle == other.transform) {
			// FadeOutText stamps lastShowLocationTime when it starts, so re-entering 3 seconds
			// after the last display shows nothing, while re-entering after 6 seconds shows the
			// name again.
			if(Time.time - lastShowLocationTime > 5) {
				// Setting alpha back to 1 makes the fade start again from fully opaque.
				UIText.color = new Color(UIText.color.r,UIText.color.g,UIText.color.b,1);
				Underline.color = UIText.color;
				UIText.text = Name;
				if(Minimap.Instance != null) {
					Minimap.Instance.locationText.text = Name;
				}
				StartCoroutine("FadeOutText");
				entryTime = Time.time;
			}
		}
	}
	void OnTriggerExit (Collider other) {

		if(isMe(other.gameObject) || GameManager.instance.currentVehicle == other.transform) {
			Minimap.Instance.locationText.text = string.Empty;
		}
	}
	IEnumerator FadeOutText() {
		UIText.gameObject.SetActive(true);
		Underline.gameObject.SetActive(true);
		lastShowLocationTime = Time.time;
		yield return new WaitForSeconds(2f);

		// Alpha drops by Time.deltaTime each frame, so going from 1 to 0 takes about one second
		// after the 2-second hold.
		while(UIText.color.a > 0) {
		
			UIText.color = new Color(UIText.color.r,UIText.color.g,UIText.color.b, UIText.color.a - (  Time.deltaTime));
			Underline.color = UIText.color;
			yield return new WaitForEndOfFrame();
		}

		// The objects stay hidden until the next FadeOutText turns them back on.
		UIText.gameObject.SetActive(false);
		Underline.gameObject.SetActive(false);
	}
}
