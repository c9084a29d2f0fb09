/*
 * Colours a minimap icon by the player it marks: white for the local player, grey for others. For
 * other players a coroutine checks once a second whether a raycast from that player toward the
 * local player first hits the local player, showing the icon only then, and turns it green while
 * the owner's name is in the chat system's friends list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


	public class MinimapIconPlayer : MonoBehaviour
	{
		/// <summary>
		/// Must be assigned before Start runs, since Start compares it with the local player once
		/// to choose between the two modes.
		/// </summary>
		public GameObject parentPlayer;

		void Start()
		{

            if (parentPlayer == PlayerManager.instance.player)
            {
                GetComponent<Image>().color = Color.white;
            }
            else
            {
                GetComponent<Image>().color = Color.grey;
                StartCoroutine("CheckDistanceToLocal");


            }


        }

        IEnumerator CheckDistanceToLocal()
        {
            while (parentPlayer != null && gameObject != null && gameObject.activeInHierarchy == true)
            {
                // Until a local player exists the loop just waits a second and retries.
                if (PlayerManager.instance.player == null)
                {
                    yield return new WaitForSeconds(1.0f);
                    continue;
                }

                Vector3 origin = parentPlayer.transform.position;
                Vector3 dir = PlayerManager.instance.player.transform.position - parentPlayer.transform.position;

                Ray r = new Ray(origin, dir.normalized);
                RaycastHit info;

                // A miss within 5000 units hides the icon, as does hitting any other collider
                // first.
                if (Physics.Raycast(r, out info, 5000))
                {
                    if (info.collider.gameObject == PlayerManager.instance.player)
                    {
                        GetComponent<Image>().enabled = true;
                    }
                    else
                    {
                        GetComponent<Image>().enabled = false;
                    }
                }
                else
                {
                    GetComponent<Image>().enabled = false;
                }

                if (UI_PlayerHudChatSystem.I != null && parentPlayer.GetComponent<PhotonView>() != null)
                {
                    if (parentPlayer.GetComponent<PhotonView>().owner != null)
                    {
                        if (UI_PlayerHudChatSystem.I.friendsList.Contains(parentPlayer.GetComponent<PhotonView>().owner.name))
                        {
                            GetComponent<Image>().color = Color.green;
                        }
                        else
                        {
                            GetComponent<Image>().color = Color.grey;
                        }
                    }
                }
              

                yield return new WaitForSeconds(1.0f);

            }
        }


	}
