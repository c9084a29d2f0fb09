/*
 * Waits, checking once per second, until a local player exists. Then, if this is the master client
 * or offline, it spawns the named item here and destroys this spawner on every client.
 */
using System.Collections;
using UnityEngine;

public class InventorySpawn : MonoBehaviour
{
    public string Item;
    
    private void Start()
    {
        StartCoroutine("WaitForLocalPlayer");
    }

    private IEnumerator WaitForLocalPlayer()
    {
        while (LocalPlayerMove.Instance == null)
        {
            yield return new WaitForSeconds(1.0f);
        }

        if (PhotonNetwork.isMasterClient || PhotonNetwork.offlineMode)
        {
            InvManager.instance.SpawnItem(Item, transform.position);
        }

        Destroy(gameObject);
    }
}
