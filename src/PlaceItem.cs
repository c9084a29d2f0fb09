/*
 * Shows a placement preview for the held item and spawns the real item over the network. Assigning
 * resourceBeingPlaced sizes the Rendering box from the item's BoxCollider and enables this object.
 * Each frame, Update snaps the preview onto whatever surface a short ray from the camera hits.
 * OnPlaceItemClick then sends the start time, lifetime and prop name that PlacedItem unpacks.
 */
using ExitGames.Client.Photon;
using System.Collections;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class PlaceItem : MonoBehaviour
{
    [System.Serializable]
    public class PlacedItemEffects
    {
        public string PropLink;

        public GameObject EffectPrefab;
    }

    public PlacedItemEffects[] ItemEffects;
    public GameObject Rendering;
    public LayerMask mask;
    private GameObject resourcePlaced;
    private Vector3 placedPosition;

    public static PlaceItem Instance { get; private set; }

    /// <summary>
    /// Matches by substring, and the first array entry that matches wins. For example, an entry
    /// "torch" matches the propLink "torch_big". Entries with an empty PropLink are skipped, and
    /// null is returned when nothing matches.
    /// </summary>
    public PlacedItemEffects GetItemEffect(string propLink)
    {
        foreach (var item in ItemEffects)
        {
            if (!string.IsNullOrEmpty(item.PropLink) && propLink.Contains(item.PropLink))
            {
                return item;
            }
        }

        return null;
    }

    public GameObject resourceBeingPlaced
    {
        get { return resourcePlaced; }
        set
        {
            resourcePlaced = value;
            if (resourcePlaced != null)
            {
                var collider = resourcePlaced.GetComponentInChildren<BoxCollider>();
                // The preview is enabled only when a BoxCollider is found; otherwise the error is
                // logged and the active state is left unchanged.
                if (collider != null)
                {
                    Rendering.transform.localScale = collider.size;
                    gameObject.SetActive(true);
                }
                else
                {
                    Debug.LogError("Unable to place item: " + value.name + " - no box collider associated");
                }
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }

    // Start is called before the first frame update
    void Awake()
    {
        // Instance is set before the object deactivates itself, so PlacedItem can still reach it
        // while the preview is hidden.
        Instance = this;
        gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        Instance = null;
    }

    // Update is called once per frame
    void Update()
    {
        if (resourcePlaced == null)
        {
            gameObject.SetActive(false);
        }

        // cast
        RaycastHit hit;

        Ray ray;
        Transform cameraTransform = LocalPlayerMove.Instance.GetComponentInChildren<Camera>().transform;
        ray = new Ray();
        // The ray starts 0.5 above the player's position and one unit ahead along the camera's
        // forward direction, and it reaches 2 units.
        ray.origin = LocalPlayerMove.Instance.transform.position + 0.5f * Vector3.up + cameraTransform.forward;
        ray.direction = cameraTransform.forward;

        // default
        if (Physics.Raycast(ray, out hit, 2f, mask.value))
        {
            // The lift is along world up. With a Rendering height of 1, the preview sits 0.5 +
            // 0.25 = 0.75 above the hit point. placedPosition keeps this spot for
            // OnPlaceItemClick.
            placedPosition = transform.position = hit.point + Vector3.up * (Rendering.transform.localScale.y * .5f) + (Vector3.up * .25f);
            transform.up = hit.normal;
            Rendering.SetActive(true);
        }
        else
        {
            Rendering.SetActive(false);
        }
    }

    public void OnPlaceItemClick()
    {
        // Rendering is active only after a hit, so a click with no surface in reach does nothing.
        if (!Rendering.activeInHierarchy)
        {
            return;
        }

        ItemProps props = this.resourcePlaced.GetComponent<ItemProps>();

        Hashtable hashtable = new Hashtable();
        // PlacedItem unboxes these values as double, int and string, so the stored types must stay
        // the same.
        hashtable.Add("startTime", PhotonNetwork.time);
        hashtable.Add("lifetime", props.Lifetime);
        // Keeps the name up to the first ':'. For example, "Crate:2" gives "Crate", and a name
        // with no ':' is kept whole.
        hashtable.Add("prop", this.resourcePlaced.name.Split(':')[0]);

        // The item spawns with identity rotation, so the surface tilt applied to the preview is
        // not sent.
        PhotonNetwork.Instantiate("PlacedItem", placedPosition, Quaternion.identity, 0, new object[] { hashtable });
        InvManager.instance.ConsumeHeldItem();
    }
}
