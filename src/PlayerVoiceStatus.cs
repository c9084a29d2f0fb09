/*
 * Shows the speaker icon while voice is playing, and tells the HUD about the owner's talking state
 * only when it changes.
 */
using UnityEngine;
using UnityEngine.UI;
using Photon;

public class PlayerVoiceStatus : MonoBehaviour {
    public PhotonVoiceSpeaker speaker;
	public Image speakerIcon;

    private bool lastState;

    void Update () {
		speakerIcon.enabled = speaker.IsPlaying;

		if (speaker.IsPlaying != lastState) {
			UI_PlayerHUD.I.OnPlayerTransmit (GetComponentInParent<PhotonView> ().ownerId, speaker.IsPlaying);	
		}

		lastState = speaker.IsPlaying;
    }
}
