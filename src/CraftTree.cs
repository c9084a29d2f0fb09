/*
 * At Start, builds two static registries from child components: world resources keyed by
 * PhotonView viewID, and item definitions keyed by ItemType. OnDestroy clears both, so a reloaded
 * scene starts empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class CraftTree : MonoBehaviour
{
    public GameObject worldResources;
    public GameObject definitions;

    public static Dictionary<CraftItem.Type, CraftItem> Definitions = new Dictionary<CraftItem.Type, CraftItem>();
    public static Dictionary<int, CraftWorldResource> WorldResources = new Dictionary<int, CraftWorldResource>();
    public static CraftTree Instance { get; private set; }

    void Start()
    {
        Instance = this;
        CraftWorldResource[] worldResourceList = worldResources.GetComponentsInChildren<CraftWorldResource>();
        foreach (CraftWorldResource wr in worldResourceList)
        {
            // Dictionary.Add throws on a duplicate key, so every resource's viewID and every
            // definition's ItemType must be unique.
            WorldResources.Add(wr.PView.viewID, wr);
        }
        CraftItem[] itemDefinitions = definitions.GetComponentsInChildren<CraftItem>();
        foreach (CraftItem def in itemDefinitions)
        {
            Definitions.Add(def.ItemType, def);
        }
    }

    void OnDestroy()
    {
        WorldResources.Clear();
        Definitions.Clear();
        Instance = null;
    }
}
