// Part of the host program that plays the engine's part: the world area's prefabs: the player's parts for the
// minimap and voice, and the chat's line.
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
	public static partial class Prefabs
	{
		/// <summary>A line of the chat list: the friend button (icon) beside the name that it reads (txtPlayer).</summary>
		public static GameObject ChatItem;

		static void World(GameObject player)
		{
			// the marker that the minimap camera sees over the player, and the speaker icon with the voice it shows
			GameObject icon = Obj("minimapIcon", player, typeof(Image));
			icon.transform.localPosition = new Vector3(0, 5, 0);
			Add<MinimapIconPlayer>(icon, m => m.parentPlayer = player);
			PhotonVoiceSpeaker speaker = player.AddComponent<PhotonVoiceSpeaker>();
			GameObject voice = Obj("voiceStatus", player);
			voice.transform.localPosition = new Vector3(0, 2.2f, 0);
			Add<PlayerVoiceStatus>(voice, v => { v.speaker = speaker; v.speakerIcon = Image("speakerIcon", voice.transform); });

			ChatItem = Prefab("ChatItem");
			Transform t = ChatItem.transform;
			Add<UI_ChatItem>(ChatItem, c =>
			{
				c.icon = Button("icon", t).image;
				c.playerName = Text("txtPlayer", t);
				c.chatMessage = Text("txtMessage", t);
			});
		}
	}
}
