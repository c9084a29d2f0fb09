/*
 * Holds item data in two forms: ItemClass is a plain record of an inventory entry, and ItemProps
 * is a component on item objects that carries the item's stats. ItemProps also shows its mesh only
 * while the local player is near.
 */
using UnityEngine;

public class ItemClass
{
    public string itemName = string.Empty;
    public string itemGroup = string.Empty;
    public string itemLayer = "inventory";
    public string itemType = string.Empty;
    public bool haveit;
    public GameObject itemGO;
    public string state = "good";
    public int ownerID = -1;
    public bool remove;
    public int itemPrice;
}

public class ItemProps : MonoBehaviour
{
    public string itemGroup;
    public string itemType;
    public int bullets;
    public Transform firepoint;
    public GameObject spawnBox;
    public int posX;
    public int posY;
    public string state = "good";
    public string fullname;
    public int Lifetime;
    public float StartTime;
    public Renderer Rendering;
    public int healthIncrease;
    public int foodIncrease;
    public int energyIncrease;
    public int armourProvided;
    public int damageDone;
    public Sprite icon;
    public int textureRowsCols = 4;

    public bool Useable;
    public bool Droppable;
    public int zcoins = 1000;

    void Awake ()
    {

    }

    void Start ()
    {
        // Time.time is in seconds since the game started, so StartTime marks the item's first
        // frame.
        this.StartTime = Time.time;
        // Takes the first MeshRenderer on this object or its children; if none exists, Update
        // leaves visibility alone.
        this.Rendering = GetComponentInChildren<MeshRenderer>();

    }

    void Update ()
    {
        if (this.Rendering != null && LocalPlayerMove.Instance != null)
        {
            // Compares squared distance, which avoids a square root; 10000 means the mesh is drawn
            // only within 100 units of the local player.
            this.Rendering.enabled = (this.transform.position - LocalPlayerMove.Instance.transform.position).sqrMagnitude < 10000;
        }
    }
}
