/*
 * Tracks the local player's items for a Photon game: three backpack grids and six body slots hold
 * item names, and hitems maps each known name to its world GameObject, layer and owner. Names look
 * like "tops-hoodie:12"; getType takes the first four characters and getGroup the part before the
 * colon, which drive slot choice, prefab lookup and icons. Start builds the empty state,
 * createBackPackInventory restores saved names from aa.instance, and savePlayerItems writes them
 * back. Clicks enter processBtn, which records a selection; clickActionBtn then uses, puts away or
 * drops it, moving names between bpack and bbody, relayering the object and sending RPCs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InvManager : Photon.MonoBehaviour
{
	public GameObject mainBackpack;

	public GameObject secondBackpack;

	public GameObject thirdBackpack;

	/// <summary>
	/// Slot images per backpack, filled in Start from children named "Item"; bpacks[i][j] is the
	/// icon for bpack[i][j], so both arrays must keep the same lengths and order.
	/// </summary>
	private Image[][] bpacks = new Image[3][];

	[HideInInspector]
	public GameObject player;

	public GameObject hudPlayer;

	/// <summary>
	/// 3D avatar clothing objects supplied through initPlayerBodyInventory; showBodyItems switches
	/// each one's renderer by whether its name appears in the worn group list.
	/// </summary>
	private List<GameObject> playerClothing;

	/// <summary>
	/// HUD avatar children tagged "clothes" in createDefaultInventory, shown or hidden by
	/// showBodyItems using only the worn body groups.
	/// </summary>
	private List<GameObject> playerHudClothing;

	/// <summary>
	/// Every prefab under Resources "Prefabs Inventory"; getPrefab matches an item group against
	/// these names, so a group without a prefab of that exact name can't be instantiated or given
	/// an icon.
	/// </summary>
	private GameObject[] inventoryPrefabs;

	/// <summary>
	/// Catalog keyed by prefab name, holding group, type and price for each prefab; rebuilt by
	/// createDefaultInventory.
	/// </summary>
	public Hashtable pitems = new Hashtable();

	/// <summary>
	/// Live item table keyed by the unique item name; each entry holds the GameObject, layer name
	/// and owner ID. addInventoryItem inserts or updates entries, sendFullInventory serialises the
	/// whole table, and reviseInventoryAfterPlayerLeft marks entries for removal.
	/// </summary>
	public Hashtable hitems = new Hashtable();

	public Hashtable myitems = new Hashtable();

	public Hashtable hslots = new Hashtable();

	public Hashtable hbackpack = new Hashtable();

	public Hashtable hbody = new Hashtable();

	/// <summary>
	/// Matched with string Contains against an item group, so any group that appears as a substring
	/// of this text counts as a melee weapon.
	/// </summary>
	public string meleeWeapons;

	public Toggle mainBackpackToggle;

	public Toggle secondBackpackToggle;

	public Toggle thirdBackpackToggle;

	/// <summary>
	/// Overwritten by setItemProps with the weapon bone of whichever player was last given a hand
	/// item, local or remote.
	/// </summary>
	public GameObject weaponBone;

	[HideInInspector]
	public bool isHoldingWeapon = false;

	[HideInInspector]
	public GameObject isHoldingWeaponGO = null;

	/// <summary>
	/// World object of the local player's hand item; set by setItemProps, cleared on put-away and
	/// drop, and restored from hitems by resetHandItem.
	/// </summary>
	[HideInInspector]
	public GameObject currentHandItem = null;

	private GameObject[] aitems;

	[HideInInspector]
	public GameObject hudInventory;

	public Image imgHead;

	public Image imgFace;

	public Image imgTops;

	public Image imgLegs;

	public Image imgFeet;

	public Image imgHand;

	public Button hudconPutAwayItem;

	public Button hudconUseItem;

	public Button hudconDropItem;

	/// <summary>
	/// Selection state: processBtn fills the item name, type, group, source kind ("body" or
	/// "backpack") and slot, and the use, put-away and drop methods read them later, so those
	/// methods act on whatever was last selected.
	/// </summary>
	private string currentItem = string.Empty;

	private string currentItemType = string.Empty;

	private string currentItemGroup = string.Empty;

	private string currentButtonType = string.Empty;

	/// <summary>
	/// One-based slot number within the current backpack; methods index bpack with currentSlot - 1.
	/// </summary>
	private int currentSlot = -1;

	/// <summary>
	/// Toggle of the last clicked button; clickActionBtn turns it off after an action so the slot
	/// can be selected again.
	/// </summary>
	private Toggle lastSelection;

    public ToggleGroup allBackpacksToggleGroup;

    private GameObject[] backpackImages = new GameObject[16];

	private GameObject[] backpackButtons = new GameObject[16];

	private GameObject[] backpackGO = new GameObject[16];

	/// <summary>
	/// Item names per backpack; a slot counts as empty when its itemName equals string.Empty, which
	/// every scan here relies on. Row lengths come from the number of slot images found in Start.
	/// </summary>
	public bp[][] bpack = new bp[3][];

	/// <summary>
	/// Body slots in fixed order: 0 head, 1 face, 2 tops, 3 legs, 4 feet, 5 hand, which also holds
	/// "reso" items.
	/// </summary>
	public bp[] bbody = new bp[6];

	private string newInventoryItems = string.Empty;

	/// <summary>
	/// Set by the use and put-away paths to decide whether sendBodyItems must broadcast the new
	/// look.
	/// </summary>
	private bool changedBodyItems;

    /// <summary>
    /// Index of the backpack panel whose toggle is on: main gives 0, second gives 1, and anything
    /// else 2. Methods that work on the current backpack read or write only bpack[BackpackIndex].
    /// </summary>
    private int BackpackIndex
    {
        get
        {
            return mainBackpackToggle.isOn ? 0
                 : secondBackpackToggle.isOn ? 1
                 : 2;
        }
    }

    /// <summary>
    /// Lazy lookup: returns the cached instance, otherwise the first InvManager found in the scene,
    /// otherwise a new GameObject with a fresh InvManager; a generated one has none of the
    /// inspector references set.
    /// </summary>
    public static InvManager instance
	{
		get
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(InvManager)) as InvManager;
			}
			if (s_Instance == null)
			{
				GameObject managerGO = new GameObject("InvManager");
				s_Instance = managerGO.AddComponent(typeof(InvManager)) as InvManager;
				Debug.Log("Could not locate an InvManager object.  InvManager was Generated Automaticly.");
			}
			return s_Instance;
		}
	}

	/// <summary>
	/// Runs once when the component starts: gathers the slot images of each backpack panel, sizes
	/// bpack to match, clears the action buttons and builds the default inventory. Must finish
	/// before any backpack method runs, since the bpack rows are null until then.
	/// </summary>
	private void Start()
	{
		inventoryPrefabs = Resources.LoadAll<GameObject>("Prefabs Inventory");
		List<Image> itemImages = new List<Image>();
		// The true argument includes inactive children, so slots of hidden panels are counted too.
		mainBackpack.transform.GetComponentsInChildren(true, itemImages);
		// Walks backwards so RemoveAt doesn't shift an unvisited element into the index just
		// checked.
		for (int i = itemImages.Count - 1; i >= 0; i--)
		{
			if (itemImages[i].name != "Item")
			{
				itemImages.RemoveAt(i);
			}
		}
		// Sizing bpack from the filtered image count keeps bpack[0][j] and bpacks[0][j] pointing
		// at the same slot; a main panel with 16 "Item" images gets 16 slots.
		bpack[0] = new bp[itemImages.Count];
		bpacks[0] = itemImages.ToArray();
		itemImages.Clear();
		secondBackpack.transform.GetComponentsInChildren(true, itemImages);
		for (int i = itemImages.Count - 1; i >= 0; i--)
		{
			if (itemImages[i].name != "Item")
			{
				itemImages.RemoveAt(i);
			}
		}
		bpack[1] = new bp[itemImages.Count];
		bpacks[1] = itemImages.ToArray();
		itemImages.Clear();
		thirdBackpack.transform.GetComponentsInChildren(true, itemImages);
		for (int i = itemImages.Count - 1; i >= 0; i--)
		{
			if (itemImages[i].name != "Item")
			{
				itemImages.RemoveAt(i);
			}
		}
		bpack[2] = new bp[itemImages.Count];
		bpacks[2] = itemImages.ToArray();
		showInventoryActionBtn(string.Empty);
		createDefaultInventory();
	}

	/// <summary>
	/// Builds the starting state: the prefab catalog, the HUD clothing list, empty backpack and
	/// body slots, hidden slot images, and a hitems entry for each scene object tagged "inventory".
	/// Calling it again replaces pitems and hitems with new tables.
	/// </summary>
	public void createDefaultInventory()
	{
		pitems = new Hashtable(inventoryPrefabs.Length);
		foreach (GameObject prefab in inventoryPrefabs)
		{
			ItemClass itemClass = new ItemClass();
			itemClass.itemGO = prefab;
			itemClass.itemName = prefab.name;
			// Price is looked up by the prefab name, a bare group such as "tops-suit" (100);
			// groups not listed fall to getItemCost's default of 10.
			itemClass.itemGroup = getGroup(prefab.name);
			itemClass.itemType = getType(prefab.name);
			itemClass.itemPrice = getItemCost(prefab.name);
			pitems[prefab.name] = itemClass;
		}
		playerClothing = new List<GameObject>();
		playerHudClothing = new List<GameObject>();
		// Any HUD child whose name begins with a body prefix is tagged "clothes"; a child already
		// carrying that tag is collected as well, even without a prefix.
		Transform[] componentsInChildren = hudPlayer.transform.GetComponentsInChildren<Transform>();
		foreach (Transform child in componentsInChildren)
		{
			if (child.gameObject.name.StartsWith("face"))
			{
				child.gameObject.tag = "clothes";
			}
			if (child.gameObject.name.StartsWith("feet"))
			{
				child.gameObject.tag = "clothes";
			}
			if (child.gameObject.name.StartsWith("head"))
			{
				child.gameObject.tag = "clothes";
			}
			if (child.gameObject.name.StartsWith("legs"))
			{
				child.gameObject.tag = "clothes";
			}
			if (child.gameObject.name.StartsWith("tops"))
			{
				child.gameObject.tag = "clothes";
			}
			if (child.gameObject.tag == "clothes")
			{
				playerHudClothing.Add(child.gameObject);
			}
		}
		// Scene items placed in the editor; each one is registered below in the world layer with
		// owner -1.
		aitems = GameObject.FindGameObjectsWithTag("inventory");
		hitems = new Hashtable(aitems.Length);
		hbackpack = new Hashtable(16);
		hbody = new Hashtable(6);
		// Every slot starts with an empty name, the marker later searches use for a free slot.
		for (int j = 0; j < bpack.Length; j++)
		{
			for (int k = 0; k < bpack[j].Length; k++)
			{
				bpack[j][k] = new bp();
				bpack[j][k].itemName = string.Empty;
			}
		}
		for (int l = 0; l < 6; l++)
		{
			bbody[l] = new bp();
			bbody[l].itemName = string.Empty;
		}
		resetUIsprites();
		int itemNumber = 0;
		foreach (GameObject sceneItem in aitems)
		{
			// Appending a running counter makes each scene item name unique as a hitems key: the
			// first two "food-soup" objects become "food-soup:1" and "food-soup:2". The GameObject
			// itself is renamed too, so name lookups match the key.
			itemNumber++;
			sceneItem.name = sceneItem.name + ":" + itemNumber;
			addInventoryItem(sceneItem.name, sceneItem, "inventory", -1, sceneItem.transform.position, sceneItem.transform.rotation);
		}
	}

	private void dd(string msg)
	{
	}

	/// <summary>
	/// Returns the four-character type prefix, e.g. "hand-pipe:4" gives "hand". An empty name gives
	/// empty; any other name needs at least four characters or Substring throws.
	/// </summary>
	private string getType(string itemName)
	{
		if (itemName == string.Empty)
		{
			return string.Empty;
		}
		return itemName.Substring(0, 4);
	}

	/// <summary>
	/// Strips the instance counter: "legs-jeans:7" gives "legs-jeans", while a name with no colon
	/// is already a group and comes back unchanged.
	/// </summary>
	public string getGroup(string itemName)
	{
		if (itemName == string.Empty)
		{
			return string.Empty;
		}
		if (itemName.Contains(":"))
		{
			return itemName.Substring(0, itemName.IndexOf(":"));
		}
		return itemName;
	}

	/// <summary>
	/// Supplies the 3D avatar's clothing objects used by showBodyItems; createDefaultInventory
	/// leaves this list empty, so it must be called before body changes can show on the avatar.
	/// </summary>
	public void initPlayerBodyInventory(List<GameObject> playerC)
	{
		playerClothing = playerC;
	}

	/// <summary>
	/// Inserts or updates an item in hitems and applies the requested layer to its world object. A
	/// new name with no GameObject is instantiated from its group's prefab; if no prefab exists
	/// nothing is stored and null is returned. For a known name the stored GameObject is reused
	/// when none is passed, so callers can pass null and still move the existing object. Returns
	/// the object the layer was applied to.
	/// </summary>
	public GameObject addInventoryItem(string itemName, GameObject itemGO, string itemLayer, int pid, Vector3 pos, Quaternion rot)
	{
		string itemGroup = getGroup(itemName);
		string itemType = getType(itemName);
		ItemClass itemClass = (ItemClass)hitems[itemName];
		if (itemClass == null)
		{
			ItemClass newItemClass = new ItemClass();
			if (itemGO == null)
			{
				// Spawns at the given pose; setItemProps below places it again for the chosen
				// layer.
				itemGO = createPrefab(itemName, pos, rot);
			}
			if (itemGO == null)
			{
				return null;
			}
			setItemProps(itemGO, itemLayer, pid, pos, rot);
			newItemClass.itemGO = itemGO;
			newItemClass.itemName = itemName;
			newItemClass.itemGroup = itemGroup;
			newItemClass.itemType = itemType;
			newItemClass.itemLayer = itemLayer;
			newItemClass.ownerID = pid;
			newItemClass.remove = false;
			// New entries start with remove false, so sendFullInventory reports them as live.
			hitems[itemName] = newItemClass;
			
		}
		else
		{
			if (itemGO == null)
			{
				itemGO = itemClass.itemGO;
			}
			setItemProps(itemGO, itemLayer, pid, pos, rot);
			itemClass.itemLayer = itemLayer;
			itemClass.ownerID = pid;
			hitems[itemName] = itemClass;
		}
		return itemGO;
	}

	/// <summary>
	/// Restores the player from the values saved in aa.instance: each non-empty body name goes into
	/// its slot and icon, the hand item also gets its world object in the hand layer and the hold
	/// animation, and each saved backpack name fills the first free slot. Because empty saved slots
	/// are skipped, items end up packed into the earliest free slots rather than their saved
	/// positions.
	/// </summary>
	public void createBackPackInventory()
	{
		string itemName = string.Empty;
		string itemGroup = string.Empty;
		string itemType = string.Empty;
		Vector3 zero = Vector3.zero;
		Quaternion identity = Quaternion.identity;
		if (aa.instance.ppinvHead != string.Empty)
		{
			itemName = aa.instance.ppinvHead;
			itemGroup = getGroup(itemName);
			itemType = getType(itemName);
			addBodyItem(itemName);
		}
		if (aa.instance.ppinvFace != string.Empty)
		{
			itemName = aa.instance.ppinvFace;
			itemGroup = getGroup(itemName);
			itemType = getType(itemName);
			addBodyItem(itemName);
		}
		if (aa.instance.ppinvTops != string.Empty)
		{
			itemName = aa.instance.ppinvTops;
			itemGroup = getGroup(itemName);
			itemType = getType(itemName);
			addBodyItem(itemName);
		}
		if (aa.instance.ppinvLegs != string.Empty)
		{
			itemName = aa.instance.ppinvLegs;
			itemGroup = getGroup(itemName);
			itemType = getType(itemName);
			addBodyItem(itemName);
		}
		if (aa.instance.ppinvFeet != string.Empty)
		{
			itemName = aa.instance.ppinvFeet;
			itemGroup = getGroup(itemName);
			itemType = getType(itemName);
			addBodyItem(itemName);
		}
		if (aa.instance.ppinvHand != string.Empty)
		{
			itemName = aa.instance.ppinvHand;
			itemGroup = getGroup(itemName);
			itemType = getType(itemName);
			// The hand item needs a world object on this player's weapon bone, so it is registered
			// in the hand layer with the local player's ID before its body slot is set.
			addInventoryItem(itemName, null, "inventoryhand", PhotonNetwork.player.ID, zero, identity);
			newInventoryItems = newInventoryItems + itemName + ",";
			addBodyItem(itemName);
			updatePlayerHandAnimation(itemName, itemGroup, itemType);
		}
		// Saved order is main, second, third backpack (see savePlayerItems); addBackPackItem fills
		// free slots across the backpacks in that same order.
		for (int i = 0; i < aa.instance.ppinvs.Length; i++)
		{
			if (aa.instance.ppinvs[i] != string.Empty)
			{
				itemName = aa.instance.ppinvs[i];
				itemGroup = getGroup(aa.instance.ppinvs[i]);
				itemType = getType(aa.instance.ppinvs[i]);
				addBackPackItem(aa.instance.ppinvs[i],null);
			}
		}
		// Refreshes avatar and HUD clothing from the restored body slots.
		showBodyItems();
	}

	/// <summary>
	/// Instantiates the prefab for the item's group and gives the copy the full unique name, so
	/// getGroup(itemGO.name) in setItemProps and GameObject.Find in removeInventoryItem work with
	/// the same key. Logs an error and returns null if the group has no prefab.
	/// </summary>
	private GameObject createPrefab(string itemName, Vector3 pos, Quaternion rot)
	{
		string groupname = getGroup(itemName);
		GameObject prefab = getPrefab(groupname);
		if (prefab == null)
		{
			Debug.LogError("Attempting to create prefab from: " + itemName + " - does not exist");
			return null;
		}
		GameObject newItem = Instantiate(prefab, pos, rot);
		newItem.name = itemName;
		return newItem;
	}

	/// <summary>
	/// Linear search of the loaded prefabs for an exact name match; returns null when nothing
	/// matches, including for an empty group.
	/// </summary>
	public GameObject getPrefab(string groupname)
	{
		GameObject result = null;
		foreach (GameObject prefab in inventoryPrefabs)
		{
			if (prefab.name == groupname)
			{
				result = prefab;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Puts a world object into one of three states by layer name: "inventory" drops it into the
	/// world with physics, "inventoryhidden" hides it as a kinematic trigger at the given pose, and
	/// "inventoryhand" attaches it to the weapon bone of player pid. Any other layer name only
	/// changes the layer and the melee bookkeeping.
	/// </summary>
	private void setItemProps(GameObject itemGO, string itemLayer, int pid, Vector3 pos, Quaternion rot)
	{
		// Clears the placement resource first for the local player, so a resource stays set only
		// if this call puts one in the hand again below.
		if (pid == PhotonNetwork.player.ID)
		{
			PlaceItem.Instance.resourceBeingPlaced = null;
		}
		if (!itemGO)
		{
			return;
		}
		try
		{
			itemGO.layer = LayerMask.NameToLayer(itemLayer);
		}
		catch (NullReferenceException)
		{
			return;
		}
		string itemGroup = getGroup(itemGO.name);
		// Local melee weapons become the hand item whatever layer they go to; the hand branch
		// below may set it again.
		if (meleeWeapons.Contains(itemGroup) && pid == PhotonNetwork.player.ID)
		{
			currentHandItem = itemGO;
		}
		if (itemLayer == "inventoryhand")
		{
			// Items whose name contains "reso" stay invisible in the hand and become the object
			// being placed; other hand items are made visible, kinematic and trigger colliders so
			// they follow the bone without physics.
			if (itemGO.name.Contains("reso"))
			{
				itemGO.GetComponentInChildren<Renderer>().enabled = false;
				if (pid == PhotonNetwork.player.ID)
				{
					PlaceItem.Instance.resourceBeingPlaced = itemGO;
				}
			}
			else
			{
				itemGO.GetComponent<Rigidbody>().isKinematic = true;
				itemGO.GetComponent<Collider>().enabled = true;
				itemGO.GetComponent<Collider>().isTrigger = true;
				itemGO.GetComponentInChildren<Renderer>().enabled = true;
			}
			// Looks up the owner's bone on each call, so the same method can attach items for
			// remote players. If no bone is found the item keeps its layer but is not parented.
			weaponBone = getPlayerWeaponBone(pid);
			if (weaponBone)
			{
				itemGO.transform.parent = weaponBone.transform;
				itemGO.transform.localPosition = Vector3.zero;
				itemGO.transform.localRotation = Quaternion.identity;
				if (pid == PhotonNetwork.player.ID)
				{
					currentHandItem = itemGO;
				}
			}
		}
		// World drop: unparented, solid collider, dynamic body at the given pose, with a random
		// spin of 1 to 4 on x and y and 1 to 2 on z.
		if (itemLayer == "inventory")
		{
			itemGO.transform.parent = null;
			itemGO.GetComponent<Collider>().enabled = true;
			itemGO.GetComponent<Collider>().isTrigger = false;
			itemGO.GetComponent<Rigidbody>().isKinematic = false;
			itemGO.transform.position = pos;
			itemGO.transform.rotation = rot;
			itemGO.GetComponentInChildren<Renderer>().enabled = true;
			itemGO.GetComponent<Rigidbody>().AddTorque(UnityEngine.Random.Range(1f, 4f), UnityEngine.Random.Range(1f, 4f), UnityEngine.Random.Range(1f, 2f));
		}
		// Hidden items stay active but unrendered; the collider check lets objects without a
		// collider pass through, only being moved and hidden.
		if (itemLayer == "inventoryhidden")
		{
			itemGO.transform.parent = null;
			if (itemGO.GetComponent<Collider>() != null)
			{
				itemGO.GetComponent<Collider>().enabled = true;
				itemGO.GetComponent<Collider>().isTrigger = true;
				itemGO.GetComponent<Rigidbody>().isKinematic = true;
			}
			itemGO.transform.position = pos;
			itemGO.transform.rotation = rot;
			itemGO.GetComponentInChildren<Renderer>().enabled = false;
		}
	}

	/// <summary>
	/// Stores an item name in the first empty slot, searching main, then second, then third
	/// backpack, and shows its prefab icon there. The default groups tops-tshirt, legs-jeans and
	/// feet-runners are discarded. If every slot is full the name is stored nowhere and nothing
	/// tells the caller.
	/// </summary>
	public void addBackPackItem(string itemName, GameObject invGO)
	{
		string type = getType(itemName);
		string group = getGroup(itemName);
		if (group == "tops-tshirt")
		{
			return;
		}
		if (group == "legs-jeans")
		{
			return;
		}
		if (group == "feet-runners")
		{
			return;
		}
		bool added = false;
		// Scans all three rows regardless of which backpacks have been unlocked.
		for (int i = 0; i < 3; i++)
		{
			for (int j = 0; j < bpack[i].Length; j++)
			{
				if (bpack[i][j].itemName != string.Empty)
				{
					continue;
				}
				try
				{
					bpack[i][j].itemName = itemName;
					bpack[i][j].itemType = type;
					bpack[i][j].itemGroup = group;
					bpack[i][j].itemGO = invGO;
					bpacks[i][j].enabled = true;
					bpacks[i][j].sprite = getPrefab(group).GetComponent<ItemProps>().icon;
					added = true;
					break;
				}
				catch (Exception)
				{
					// Icon lookup failed (no prefab or no ItemProps): the slot is emptied again
					// and the inner loop ends, so the next backpack's first free slot is tried
					// with the same lookup; such an item ends up in no slot.
					bpack[i][j].itemName = string.Empty;
					bpack[i][j].itemType = string.Empty;
					bpack[i][j].itemGroup = string.Empty;
					bpacks[i][j].enabled = false;
					bpacks[i][j].sprite = null;
					break;
				}
			}
			if (added)
			{
				break;
			}
		}
	}

	/// <summary>
	/// Returns the stored world object for a name, or null when the name isn't in hitems.
	/// </summary>
	private GameObject findHandGO(string itemName)
	{
		ItemClass itemClass = (ItemClass)hitems[itemName];
		if (itemClass != null)
		{
			GameObject itemGO = itemClass.itemGO;
			return itemGO;
		}
		return null;
	}

	private void sendNewInventory(string newItems)
	{
	}

	/// <summary>
	/// Counts saved backpack entries in aa.instance.ppinvs that contain the text, so it matches by
	/// substring: "food" counts both "food-soup:3" and "food-chips:9". It reads the saved array,
	/// which matches the slots as of the last savePlayerItems.
	/// </summary>
	public int ItemCount(string itemName)
	{
		int count = 0;
		for (int i = 0; i < aa.instance.ppinvs.Length; i++)
		{
			if (aa.instance.ppinvs[i].Contains(itemName))
			{
				count++;
			}
		}
		return count;
	}

	public void listItems()
	{
		foreach (DictionaryEntry hitem in hitems)
		{
			ItemClass itemClass = (ItemClass)hitems[hitem.Key];
		}
	}

	/// <summary>
	/// Puts a saved body item into its slot by type and shows its icon; "hand" and "reso" share
	/// slot 5. The group must have a prefab with ItemProps, as the icon is read first.
	/// </summary>
	private void addBodyItem(string itemName)
	{
		string group = getGroup(itemName);
		string type = getType(itemName);
		Sprite sprite = getPrefab(group).GetComponent<ItemProps>().icon;
		int bodySlot = 0;
		switch (type)
		{
		case "head":
			bodySlot = 0;
			imgHead.enabled = true;
			imgHead.sprite = sprite;
			break;
		case "face":
			bodySlot = 1;
			imgFace.enabled = true;
			imgFace.sprite = sprite;
			break;
		case "tops":
			bodySlot = 2;
			imgTops.enabled = true;
			imgTops.sprite = sprite;
			break;
		case "legs":
			bodySlot = 3;
			imgLegs.enabled = true;
			imgLegs.sprite = sprite;
			break;
		case "feet":
			bodySlot = 4;
			imgFeet.enabled = true;
			imgFeet.sprite = sprite;
			break;
		case "hand":
			bodySlot = 5;
			imgHand.enabled = true;
			imgHand.sprite = sprite;
			break;
		case "reso":
			bodySlot = 5;
			imgHand.enabled = true;
			imgHand.sprite = sprite;
			break;
		}
		bbody[bodySlot].itemName = itemName;
	}

	/// <summary>
	/// Serialises each hitems entry and sends the lot to other clients with the requesting player's
	/// ID. Each entry is "name;layerCode;position;rotation;owner~" with codes 1 world (and any
	/// other layer), 2 hidden, 3 hand, 4 removed. A live food-soup:3 on the ground with owner 0
	/// becomes "food-soup:3;1;(1.00, 0.50, 2.00);(0.00, 0.00, 0.00, 1.00);0~".
	/// </summary>
	public void sendFullInventory(int pid)
	{
		string allItems = string.Empty;
		foreach (DictionaryEntry hitem in hitems)
		{
			ItemClass itemClass = (ItemClass)hitems[hitem.Key];
			string itemKey = (string)hitem.Key;
			string layerCode = "1";
			if (itemClass.itemLayer == "inventoryhidden")
			{
				layerCode = "2";
			}
			if (itemClass.itemLayer == "inventoryhand")
			{
				layerCode = "3";
			}
			// Removed or destroyed entries go out as code 4 with a zero pose and owner 0, so
			// receivers delete them.
			if (itemClass.itemGO == null || itemClass.remove)
			{
				layerCode = "4";
				allItems = allItems + itemClass.itemName + ";" + layerCode + ";" + Vector3.zero.ToString("F2") + ";" + Quaternion.identity.ToString("F2") + ";0~";
			}
			else
			{
				allItems = allItems + itemClass.itemName + ";" + layerCode + ";" + itemClass.itemGO.transform.position.ToString("F2") + ";" + itemClass.itemGO.transform.rotation.ToString("F2") + ";" + itemClass.ownerID.ToString() + "~";
			}
		}
		// Goes to every other client; rpc_sendFullInventory keeps it only on the client whose ID
		// matches pid.
		photonView.RPC("rpc_sendFullInventory", PhotonTargets.Others, pid, allItems);
	}

	/// <summary>
	/// Applies a full table only on the client that asked for it, then raises GameManager's
	/// haveInventory flag.
	/// </summary>
	[PunRPC]
	private void rpc_sendFullInventory(int pid, string allitems)
	{
		if (PhotonNetwork.player.ID == pid)
		{
			setFullInventory(allitems);
			GameManager.instance.haveInventory = true;
		}
	}

	/// <summary>
	/// Parses the string built by sendFullInventory. Fields are read in order and the item is
	/// applied when the owner field (index 4) arrives, so entries with fewer than five fields, such
	/// as the empty piece after the final "~", are skipped. Code 4 destroys the named object; other
	/// codes go through addInventoryItem, creating the object if this client hasn't seen it.
	/// </summary>
	private void setFullInventory(string allitems)
	{
		string itemName = string.Empty;
		string itemLayer = "inventoryhidden";
		int ownerId = -1;
		GameObject itemGO = null;
		Vector3 pos = Vector3.zero;
		Quaternion rot = Quaternion.identity;
		bool remove = false;
		char[] separator = new char[1] { '~' };
		string[] entries = allitems.Split(separator);
		for (int i = 0; i <= entries.Length - 1; i++)
		{
			char[] fieldSeparator = new char[1] { ';' };
			string[] fields = entries[i].Split(fieldSeparator);
			itemName = string.Empty;
			itemLayer = "inventory";
			itemGO = null;
			remove = false;
			for (int j = 0; j <= fields.Length - 1; j++)
			{
				if (j == 0)
				{
					itemName = fields[j].Trim();
				}
				if (j == 1)
				{
					if (fields[j].Trim() == "1")
					{
						itemLayer = "inventory";
					}
					if (fields[j].Trim() == "2")
					{
						itemLayer = "inventoryhidden";
					}
					if (fields[j].Trim() == "3")
					{
						itemLayer = "inventoryhand";
					}
					if (fields[j].Trim() == "4")
					{
						itemLayer = "remove";
						remove = true;
					}
				}
				if (j == 2)
				{
					pos = getVector3(fields[j].Trim());
				}
				if (j == 3)
				{
					rot = getQuaternion(fields[j].Trim());
				}
				// The owner field is read with int.Parse, so a non-numeric owner throws and stops
				// the rest of the parse.
				if (j == 4)
				{
					ownerId = int.Parse(fields[j].Trim());
					if (remove)
					{
						removeInventoryItem(itemName);
					}
					else
					{
						GameObject addedItem = addInventoryItem(itemName, itemGO, itemLayer, ownerId, pos, rot);
						// Owner 0 marks spawned world items, which are kept under this manager's
						// transform as the spawn methods do.
						if (ownerId == 0)
						{
							addedItem.transform.SetParent(base.transform);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Reads Vector3.ToString output by dropping the first and last characters and splitting on
	/// commas: "(1.00, 2.50, -3.00)" becomes 1, 2.5 and -3; float.Parse accepts the leading spaces.
	/// </summary>
	private Vector3 getVector3(string rString)
	{
		string[] parts = rString.Substring(1, rString.Length - 2).Split(',');
		float x = float.Parse(parts[0]);
		float y = float.Parse(parts[1]);
		float z = float.Parse(parts[2]);
		Vector3 result = new Vector3(x, y, z);
		return result;
	}

	/// <summary>
	/// Same parsing for four components in x, y, z, w order, matching Quaternion.ToString.
	/// </summary>
	private Quaternion getQuaternion(string rString)
	{
		string[] parts = rString.Substring(1, rString.Length - 2).Split(',');
		float x = float.Parse(parts[0]);
		float y = float.Parse(parts[1]);
		float z = float.Parse(parts[2]);
		float w = float.Parse(parts[3]);
		Quaternion result = new Quaternion(x, y, z, w);
		return result;
	}

	/// <summary>
	/// Moves a known item into the local hand, records the local player as owner, and tells other
	/// clients through putItemInHand. The name must exist in hitems, as its entry is used without a
	/// null check.
	/// </summary>
	private void putInHand(string itemName)
	{
		ItemClass itemClass = (ItemClass)hitems[itemName];
		setItemProps(itemClass.itemGO, "inventoryhand", PhotonNetwork.player.ID, Vector3.zero, Quaternion.identity);
		itemClass.itemLayer = "inventoryhand";
		itemClass.ownerID = PhotonNetwork.player.ID;
		hitems[itemName] = itemClass;
		photonView.RPC("putItemInHand", PhotonTargets.Others, itemName, PhotonNetwork.player.ID);
	}

	/// <summary>
	/// Runs on remote clients: finds each avatar tagged "Player", other than this client's own,
	/// whose PhotonView owner is pid, and shows the item in that avatar's hand.
	/// </summary>
	[PunRPC]
	private void putItemInHand(string itemName, int pid)
	{
		GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
		foreach (GameObject playerGO in players)
		{
			if (!(playerGO == player) && playerGO.GetComponent<PhotonView>().ownerId == pid)
			{
				showRemotePlayerHandItem(playerGO, itemName, pid);
			}
		}
	}

	/// <summary>
	/// Hides each child of the avatar whose name starts with "hand", then attaches the named item
	/// to the child called "weapon" if one exists. An empty name just leaves the hand empty.
	/// </summary>
	private void showRemotePlayerHandItem(GameObject pplayer, string itemName, int pid)
	{
		GameObject remoteWeaponBone = null;
		List<GameObject> handItems = new List<GameObject>();
		Transform[] componentsInChildren = pplayer.transform.GetComponentsInChildren<Transform>();
		foreach (Transform child in componentsInChildren)
		{
			if (child.gameObject.name == "weapon")
			{
				remoteWeaponBone = child.gameObject;
			}
			if (child.gameObject.name.StartsWith("hand"))
			{
				handItems.Add(child.gameObject);
			}
		}
		foreach (GameObject handItem in handItems)
		{
			putAwayWeaponRemotePlayer(handItem);
		}
		if (itemName != string.Empty && itemName != string.Empty && remoteWeaponBone != null)
		{
			holdWeaponRemotePlayer(remoteWeaponBone, itemName, pid);
		}
	}

	private void putAwayWeaponRemotePlayer(GameObject handitem)
	{
		handitem.GetComponentInChildren<Renderer>().enabled = false;
	}

	/// <summary>
	/// Parents a known item's object to a remote avatar's weapon bone with zero local offset and
	/// updates its hitems entry. Unlike the local hand, the collider is disabled rather than made a
	/// trigger. Unknown names are ignored.
	/// </summary>
	private void holdWeaponRemotePlayer(GameObject remoteWeaponBone, string itemName, int pid)
	{
		ItemClass itemClass = (ItemClass)hitems[itemName];
		if (itemClass != null)
		{
			string group = getGroup(itemName);
			string type = getType(itemName);
			GameObject itemGO = itemClass.itemGO;
			itemGO.GetComponent<Collider>().enabled = false;
			itemGO.GetComponent<Rigidbody>().isKinematic = true;
			itemGO.transform.parent = remoteWeaponBone.transform;
			itemGO.transform.localPosition = Vector3.zero;
			itemGO.transform.localRotation = Quaternion.identity;
			itemGO.GetComponentInChildren<Renderer>().enabled = true;
			itemClass.itemLayer = "inventoryhand";
			itemClass.ownerID = pid;
			hitems[itemName] = itemClass;
		}
	}

	/// <summary>
	/// Entry point for the inventory UI buttons. A toggle that is switching off is ignored. Slot
	/// buttons (body buttons and "invBtnN") set the current selection and enable the actions that
	/// fit it; the five action button names are forwarded to clickActionBtn. After either path the
	/// inventory is saved.
	/// </summary>
	public void processBtn(GameObject btnGO)
	{
		Toggle toggle = btnGO.GetComponent<Toggle>();
		// Stored before the on/off check, so clickActionBtn untoggles the latest clicked toggle.
		lastSelection = toggle;
		if (toggle != null && !toggle.isOn)
		{
			return;
		}
		string btnName = btnGO.name;
		showInventoryActionBtn(string.Empty);
		// These five names are action buttons; every other name is treated as a slot.
		if (btnName != "putAwayItemBtn" && btnName != "useItemBtn" && btnName != "dropItemBtn" && btnName != "shopItemBtn" && btnName != "rotateBtn")
		{
			SoundManager.instance.playSound("buttonClick", Camera.main.transform.position, 1f, 1f, false);
			showInventoryActionBtn(string.Empty);
			switch (btnName)
			{
			case "btnHead":
				currentButtonType = "body";
				currentItem = bbody[0].itemName;
				currentItemGroup = getGroup(currentItem);
				currentItemType = getType(currentItem);
				if (currentItem != string.Empty)
				{
					// Put-away is offered only when the current backpack has room; the capacity
					// from aa.instance is compared with the current backpack's count alone.
					if (backPackSlotsUsed() < aa.instance.backpackCapacity)
					{
						showInventoryActionBtn("putaway,drop");
					}
					else
					{
						showInventoryActionBtn("drop");
					}
				}
				else
				{
					showInventoryActionBtn(string.Empty);
				}
				break;
			case "btnFace":
				currentButtonType = "body";
				currentItem = bbody[1].itemName;
				currentItemGroup = getGroup(currentItem);
				currentItemType = getType(currentItem);
				if (currentItem != string.Empty)
				{
					if (backPackSlotsUsed() < aa.instance.backpackCapacity)
					{
						showInventoryActionBtn("putaway,drop");
					}
					else
					{
						showInventoryActionBtn("drop");
					}
				}
				else
				{
					showInventoryActionBtn(string.Empty);
				}
				break;
			case "btnTops":
				currentButtonType = "body";
				currentSlot = 2;
				currentItem = bbody[2].itemName;
				currentItemGroup = getGroup(currentItem);
				currentItemType = getType(currentItem);
				if (currentItem != string.Empty)
				{
					// Default clothing (tops-tshirt here, legs-jeans and feet-runners below) gets
					// no actions, matching addBackPackItem, which refuses those groups.
					if (currentItemGroup == "tops-tshirt")
					{
						showInventoryActionBtn(string.Empty);
					}
					else if (backPackSlotsUsed() < aa.instance.backpackCapacity)
					{
						showInventoryActionBtn("putaway,drop");
					}
					else
					{
						showInventoryActionBtn("drop");
					}
				}
				else
				{
					showInventoryActionBtn(string.Empty);
				}
				break;
			case "btnLegs":
				currentButtonType = "body";
				currentSlot = 3;
				currentItem = bbody[3].itemName;
				currentItemGroup = getGroup(currentItem);
				currentItemType = getType(currentItem);
				if (currentItem != string.Empty)
				{
					if (currentItemGroup == "legs-jeans")
					{
						showInventoryActionBtn(string.Empty);
					}
					else if (backPackSlotsUsed() < aa.instance.backpackCapacity)
					{
						showInventoryActionBtn("putaway,drop");
					}
					else
					{
						showInventoryActionBtn("drop");
					}
				}
				else
				{
					showInventoryActionBtn(string.Empty);
				}
				break;
			case "btnFeet":
				currentButtonType = "body";
				currentSlot = 4;
				currentItem = bbody[4].itemName;
				currentItemGroup = getGroup(currentItem);
				currentItemType = getType(currentItem);
				if (currentItem != string.Empty)
				{
					if (currentItemGroup == "feet-runners")
					{
						showInventoryActionBtn(string.Empty);
					}
					else if (backPackSlotsUsed() < aa.instance.backpackCapacity)
					{
						showInventoryActionBtn("putaway,drop");
					}
					else
					{
						showInventoryActionBtn("drop");
					}
				}
				else
				{
					showInventoryActionBtn(string.Empty);
				}
				break;
			case "btnHand":
				currentButtonType = "body";
				currentSlot = 1;
				currentItem = bbody[5].itemName;
				currentItemGroup = getGroup(currentItem);
				currentItemType = getType(currentItem);
				if (currentItem != string.Empty)
				{
					if (backPackSlotsUsed() < aa.instance.backpackCapacity)
					{
						showInventoryActionBtn("putaway,drop");
					}
					else
					{
						showInventoryActionBtn("drop");
					}
				}
				else
				{
					showInventoryActionBtn(string.Empty);
				}
				break;
			}
			// Backpack slot names carry a one-based slot number: "invBtn3" (length 7) gives slot
			// 3, and "invBtn12" gives slot 12. Longer names read only the first two digits.
			if (btnName.StartsWith("invBtn"))
			{
				currentButtonType = "backpack";
				if (btnName.Length == 7)
				{
					currentSlot = int.Parse(btnName.Substring(6, 1));
				}
				else
				{
					currentSlot = int.Parse(btnName.Substring(6, 2));
				}
				currentItem = getBackPackItemAt(BackpackIndex, currentSlot);
				currentItemType = getType(currentItem);
				currentItemGroup = getGroup(currentItem);
				List<string> actions = new List<string>();
				GameObject prefab = getPrefab(currentItemGroup);
				// An empty slot has an empty group, so getPrefab finds nothing and no action is
				// offered.
				if (prefab == null)
				{
					showInventoryActionBtn(string.Empty);
				}
				else if (currentItem.Contains("bag"))
				{
					// Bag items can be used only while at least one extra backpack is still
					// locked; once both are unlocked only drop remains.
					if (aa.instance.ppbackpack1 && aa.instance.ppbackpack2)
					{
						actions.Add("drop");
					}
					else
					{
						actions.Add("use");
						actions.Add("drop");
					}
				}
				else
				{
					// Other items take their actions from the prefab's ItemProps flags.
					ItemProps itemProps = prefab.GetComponent<ItemProps>();
					if (itemProps.Droppable)
					{
						actions.Add("drop");
					}
					if (itemProps.Useable)
					{
						actions.Add("use");
					}
				}
				// Joined as e.g. "drop,use"; showInventoryActionBtn tests each action by
				// substring.
				showInventoryActionBtn(string.Join(",", actions.ToArray()));
			}
		}
		else
		{
			clickActionBtn(btnName);
		}
		// Saves even for selection-only clicks, writing the slots back to aa.instance.
		savePlayerItems();
	}

	/// <summary>
	/// Enables each action button when its keyword occurs in the text; an empty string disables all
	/// three.
	/// </summary>
	private void showInventoryActionBtn(string thebtns)
	{
		hudconPutAwayItem.interactable = thebtns.Contains("putaway");
		hudconDropItem.interactable = thebtns.Contains("drop");
		hudconUseItem.interactable = thebtns.Contains("use");
	}

	/// <summary>
	/// Counts occupied slots across all three backpacks, locked or not.
	/// </summary>
	public int totalBackPackSlotsUsed()
	{
		int used = 0;
		for (int i = 0; i <3; i++)
		{
			for (int j = 0; j < bpack[i].Length; j++)
			{
				if (bpack[i][j].itemName != string.Empty)
				{
					used++;
				}
			}
		}
		return used;
	}

	/// <summary>
	/// Counts occupied slots in the current backpack only; the capacity checks in processBtn and
	/// takeInventory use this count.
	/// </summary>
	public int backPackSlotsUsed()
	{
		int used = 0;
		for (int i = 0; i < bpack[BackpackIndex].Length; i++)
		{
			if (bpack[BackpackIndex][i].itemName != string.Empty)
			{
				used++;
			}
		}
		return used;
	}

	/// <summary>
	/// Empties one-based slot theslot of the current backpack, hides its icon and refreshes
	/// UI_Inventory.
	/// </summary>
	private void removeBackPackItem(int theslot)
	{
		bpack[BackpackIndex][theslot - 1].itemName = string.Empty;
		bpack[BackpackIndex][theslot - 1].itemGroup = string.Empty;
		bpack[BackpackIndex][theslot - 1].itemType = string.Empty;
		bpacks[BackpackIndex][theslot - 1].enabled = false;
        UI_Inventory.Instance.OnInventoryItemsChange();
    }

	/// <summary>
	/// Reads a one-based slot: theslot 1 is index 0. Throws if theslot exceeds the backpack's
	/// length.
	/// </summary>
	private string getBackPackItemAt(int backpack, int theslot)
	{
		return bpack[backpack][theslot - 1].itemName;
	}

	/// <summary>
	/// Runs one action on the current selection, clears the action buttons and untoggles the last
	/// selection, then refreshes UI_Inventory even when the name matched no action.
	/// </summary>
	public void clickActionBtn(string btnName)
	{
		switch (btnName)
		{
		case "useItemBtn":
			useBackPackItem();
			showInventoryActionBtn(string.Empty);
			if (lastSelection != null)
			{
				lastSelection.isOn = false;
			}
			break;
		case "putAwayItemBtn":
			SoundManager.instance.playSound("useInventory", Camera.main.transform.position, 1f, 1f, false);
			putAwayBodyItem();
			showInventoryActionBtn(string.Empty);
			if (lastSelection != null)
			{
				lastSelection.isOn = false;
			}
			break;
		case "dropItemBtn":
			SoundManager.instance.playSound("dropInventory", Camera.main.transform.position, 1f, 1f, false);
			dropItem();
			showInventoryActionBtn(string.Empty);
			if (lastSelection != null)
			{
				lastSelection.isOn = false;
			}
			break;
		}
        UI_Inventory.Instance.OnInventoryItemsChange();
    }

	/// <summary>
	/// Applies the current backpack item by type. Clothing swaps into its body slot; hand and reso
	/// items replace the held item, sending the old one back to the backpack; food, drink and meds
	/// apply their stats and are hidden; xtra items apply their bonus and are hidden.
	/// currentItemGroup must name a prefab with ItemProps, since the icon is read before the
	/// switch.
	/// </summary>
	public void useBackPackItem()
	{
		changedBodyItems = false;
		string itemName = string.Empty;
		Sprite sprite = getPrefab(currentItemGroup).GetComponent<ItemProps>().icon;
		switch (currentItemType)
		{
		case "head":
			imgHead.enabled = true;
			imgHead.sprite = sprite;
			// Uses currentSlot in the current backpack as the source, so the selection must still
			// point at this item.
			moveBackPackItemToBody(0);
			changedBodyItems = true;
			SoundManager.instance.playSound("useInventory", Camera.main.transform.position, 1f, 1f, false);
			break;
		case "face":
			imgFace.enabled = true;
			imgFace.sprite = sprite;
			moveBackPackItemToBody(1);
			changedBodyItems = true;
			SoundManager.instance.playSound("useInventory", Camera.main.transform.position, 1f, 1f, false);
			break;
		case "tops":
			imgTops.enabled = true;
			imgTops.sprite = sprite;
			moveBackPackItemToBody(2);
			changedBodyItems = true;
			SoundManager.instance.playSound("useInventory", Camera.main.transform.position, 1f, 1f, false);
			break;
		case "legs":
			imgLegs.enabled = true;
			imgLegs.sprite = sprite;
			moveBackPackItemToBody(3);
			changedBodyItems = true;
			SoundManager.instance.playSound("useInventory", Camera.main.transform.position, 1f, 1f, false);
			break;
		case "feet":
			imgFeet.enabled = true;
			imgFeet.sprite = sprite;
			moveBackPackItemToBody(4);
			changedBodyItems = true;
			SoundManager.instance.playSound("useInventory", Camera.main.transform.position, 1f, 1f, false);
			break;
		case "hand":
			imgHand.enabled = true;
			imgHand.sprite = sprite;
			itemName = bbody[5].itemName;
			// The selected item's slot is freed before the old hand item is stored, so the old
			// item has a free slot to go to. Holding hand-pipe:4 and using hand-machete:7 from
			// slot 5 of a full main backpack puts the pipe into slot 5 and the machete in the
			// hand.
			removeBackPackItemByName(currentItem);
			if (itemName != string.Empty)
			{
				addInventoryItem(itemName, null, "inventoryhidden", PhotonNetwork.player.ID, Vector3.zero, Quaternion.identity);
				addBackPackItem(itemName, null);
			}
			bbody[5].itemName = currentItem;
			addInventoryItem(currentItem, null, "inventoryhand", PhotonNetwork.player.ID, Vector3.zero, Quaternion.identity);
			updatePlayerHandAnimation(currentItem, currentItemGroup, currentItemType);
			changedBodyItems = true;
			SoundManager.instance.playSound("useInventory", Camera.main.transform.position, 1f, 1f, false);
			break;
		// Consumables are stat changes only; their world object is hidden again with the local
		// owner and no body change is broadcast.
		case "food":
			consumeItem(currentItem);
			removeBackPackItemByName(currentItem);
			addInventoryItem(currentItem, null, "inventoryhidden", PhotonNetwork.player.ID, Vector3.zero, Quaternion.identity);
			changedBodyItems = false;
			SoundManager.instance.playSound("eating", Camera.main.transform.position, 1f, 1f, false);
			break;
		case "drnk":
			consumeItem(currentItem);
			removeBackPackItemByName(currentItem);
			addInventoryItem(currentItem, null, "inventoryhidden", PhotonNetwork.player.ID, Vector3.zero, Quaternion.identity);
			changedBodyItems = false;
			SoundManager.instance.playSound("drinking", Camera.main.transform.position, 1f, 1f, false);
			break;
		case "meds":
			consumeItem(currentItem);
			removeBackPackItemByName(currentItem);
			addInventoryItem(currentItem, null, "inventoryhidden", PhotonNetwork.player.ID, Vector3.zero, Quaternion.identity);
			changedBodyItems = false;
			SoundManager.instance.playSound("eating", Camera.main.transform.position, 1f, 1f, false);
			break;
		// xtra effects are chosen by group rather than by full name.
		case "xtra":
			consumeXtraItem(currentItemGroup);
			removeBackPackItemByName(currentItem);
			addInventoryItem(currentItem, null, "inventoryhidden", PhotonNetwork.player.ID, Vector3.zero, Quaternion.identity);
			changedBodyItems = false;
			break;
		case "reso":
			imgHand.enabled = true;
			imgHand.sprite = sprite;
			itemName = bbody[5].itemName;
			removeBackPackItemByName(currentItem);
			if (itemName != string.Empty)
			{
				addInventoryItem(itemName, null, "inventoryhidden", PhotonNetwork.player.ID, Vector3.zero, Quaternion.identity);
				addBackPackItem(itemName, null);
			}
			bbody[5].itemName = currentItem;
			addInventoryItem(currentItem, null, "inventoryhand", PhotonNetwork.player.ID, Vector3.zero, Quaternion.identity);
			updatePlayerHandAnimation(currentItem, currentItemGroup, currentItemType);
			changedBodyItems = true;
			SoundManager.instance.playSound("useInventory", Camera.main.transform.position, 1f, 1f, false);
			break;
		}
		// Refreshes the avatars, broadcasts only when a body slot changed, and saves.
		showBodyItems();
		if (changedBodyItems)
		{
			sendBodyItems();
		}
		savePlayerItems();
	}

	/// <summary>
	/// Removes up to count items of an exact group from all backpacks, main first, stopping once
	/// count are cleared; if fewer exist, all found are cleared. A count of zero or less never
	/// equals the running total, so every match is cleared. Slot icons are hidden, but no save or
	/// broadcast happens here.
	/// </summary>
	public void ConsumeItems(string itemGroup, int count) {

		int consumed=0;
        for (int i = 0; i < 3; i++)
		{
			for (int j = 0; j <bpack[i].Length; j++)
			{
				if (bpack[i][j].itemGroup==itemGroup) 
				{
					bpack[i][j].itemName=string.Empty;
					bpack[i][j].itemGroup=string.Empty;
					bpack[i][j].itemType=string.Empty;
					bpack[i][j].itemGO=null;
					bpack[i][j].inPack=false;
					bpacks[i][j].enabled=false;
					consumed++;
					if (consumed == count) 
					{
						return;	
					}
				
				}
			
			  }
		}
	}

	/// <summary>
	/// Counts slots whose group equals itemGroup exactly across all three backpacks, unlike
	/// ItemCount, which substring-matches the saved array.
	/// </summary>
	public int ItemGroupCount(string itemGroup)
	{
		int count = 0;

        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < bpack[i].Length; j++)
            {
                if (bpack[i][j].itemGroup == itemGroup)
                {
                    count++;
                }
            }

        }

        return count;
    }

	/// <summary>
	/// Uses up the held item: its world object is hidden, the hand slot and current selection are
	/// cleared, the hand pose is reset, and the new look is broadcast and saved. The item is not
	/// returned to the backpack.
	/// </summary>
	public void ConsumeHeldItem() {
		
		addInventoryItem (bbody[5].itemName, null, "inventoryhidden", PhotonNetwork.player.ID, Vector3.zero, Quaternion.identity);

		bbody[5].itemName=string.Empty;
		currentItem=currentItemGroup=currentItemType=string.Empty;
		imgHand.enabled=false;
		imgHand.sprite=null;
		updatePlayerHandAnimation(currentItem, currentItemGroup, currentItemType);
		showBodyItems();
		sendBodyItems();
		savePlayerItems();
	}

	/// <summary>
	/// Passes the held item to the local player's LocalPlayerMove and its group to the HUD avatar;
	/// empty strings mean an empty hand. Requires player and hudPlayer to be set.
	/// </summary>
	private void updatePlayerHandAnimation(string cItem, string cItemGroup, string cItemType)
	{
		player.transform.GetComponent<LocalPlayerMove>().setHoldItem(cItem,cItemGroup,cItemType);
		hudPlayer.GetComponent<hudPlayer>().setHoldItem(cItemGroup);
	}

	/// <summary>
	/// Moves the item in one-based currentSlot of the current backpack into body slot bodyslot. If
	/// the body slot is occupied, the source slot is freed first and the old body item is then
	/// stored, so it can land in the freed slot: wearing a hoodie and using a suit from slot 2 of a
	/// full main backpack leaves the hoodie in slot 2.
	/// </summary>
	private void moveBackPackItemToBody(int bodyslot)
	{
		if (bbody[bodyslot].itemName == string.Empty)
		{
			bbody[bodyslot].itemName = bpack[BackpackIndex][currentSlot - 1].itemName;
			removeBackPackItem(currentSlot);
		}
		else
		{
			string itemName = bbody[bodyslot].itemName;
			bbody[bodyslot].itemName = bpack[BackpackIndex][currentSlot - 1].itemName;
			removeBackPackItem(currentSlot);
			addBackPackItem(itemName, null);
		}
		savePlayerItems();
	}

	/// <summary>
	/// Takes the current body item off and returns it to the backpack. The slot is chosen from
	/// currentItemType; tops, legs and feet fall back to tops-tshirt, legs-jeans and feet-runners
	/// so those slots aren't left empty, and addBackPackItem discards those default names if they
	/// are the ones put away. A hand item also has its world object hidden, melee trigger turned
	/// off, and hand pose reset.
	/// </summary>
	public void putAwayBodyItem()
	{
		changedBodyItems = true;
		string itemName = string.Empty;
		int bodySlot = 0;
		switch (currentItemType)
		{
		case "head":
			bodySlot = 0;
			imgHead.enabled = false;
			break;
		case "face":
			bodySlot = 1;
			imgFace.enabled = false;
			break;
		case "tops":
			bodySlot = 2;
			imgTops.enabled = false;
			break;
		case "legs":
			bodySlot = 3;
			imgLegs.enabled = false;
			break;
		case "feet":
			bodySlot = 4;
			imgFeet.enabled = false;
			break;
		case "hand":
			bodySlot = 5;
			imgHand.enabled = false;
			break;
		case "reso":
			bodySlot = 5;
			imgHand.enabled = false;
			PlaceItem.Instance.resourceBeingPlaced = null;
			break;
		}
		itemName = bbody[bodySlot].itemName;
		bbody[bodySlot].itemName = string.Empty;
		if (currentItemType == "tops")
		{
			bbody[2].itemName = "tops-tshirt";
		}
		if (currentItemType == "legs")
		{
			bbody[3].itemName = "legs-jeans";
		}
		if (currentItemType == "feet")
		{
			bbody[4].itemName = "feet-runners";
		}
		// The owner is reset to -1 for the hidden hand object.
		if (currentItemType == "hand")
		{
			addInventoryItem(itemName, null, "inventoryhidden", -1, Vector3.zero, Quaternion.identity);
			if (meleeWeapons.Contains(currentItemGroup))
			{
                // currentHandItem must hold the melee object here, since its meleeTrigger
                // component is read.
                currentHandItem.GetComponent<meleeTrigger>().enabled = false;
            }
            currentHandItem = null;
            updatePlayerHandAnimation(string.Empty,string.Empty,string.Empty);
        }
		addBackPackItem(itemName, null);
		showBodyItems();
		// Tells other clients to hide the item as well.
		updateRemoteInventory(currentItem, "inventoryhidden", -1, Vector3.zero, Quaternion.identity);
		if (changedBodyItems)
		{
			sendBodyItems();
		}
		savePlayerItems();
	}

	/// <summary>
	/// Removes the current selection and, when aa.instance.ppturd is 0, places it in the world 0.5
	/// units ahead of and 0.5 to the right of the player with a random rotation, on this client and
	/// via RPC. Body items empty their slot or get their default clothing back; backpack items are
	/// removed by name from the current backpack.
	/// </summary>
	private void dropItem()
	{
		Vector3 position = player.transform.position;
		position += player.transform.forward * 0.5f;
		position += player.transform.right * 0.5f;
		Quaternion rotation = UnityEngine.Random.rotation;
		if (currentButtonType == "body")
		{
			string bodyItem = string.Empty;
			changedBodyItems = true;
			bodyItem = getBodyItemAt(currentItemType);
			clearBodySlot(currentItemType);
			// With ppturd not 0 the item only leaves its slot and no world object is placed.
			if (aa.instance.ppturd == 0)
			{
				addInventoryItem(currentItem, null, "inventory", -1, position, rotation);
			}
			if (currentItemType == "hand")
			{
				updatePlayerHandAnimation(string.Empty, string.Empty, string.Empty);
			}
		}
		else
		{
			removeBackPackItemByName(currentItem);
			if (aa.instance.ppturd == 0)
			{
				addInventoryItem(currentItem, null, "inventory", -1, position, rotation);
			}
		}
		showBodyItems();
		sendBodyItems();
		if (aa.instance.ppturd == 0)
		{
			updateRemoteInventory(currentItem, "inventory", -1, position, rotation);
		}
		// A dropped hand item no longer counts as the held object.
		if (currentItemType == "hand")
		{
			currentHandItem = null;
		}
		savePlayerItems();
	}

	/// <summary>
	/// Empties a body slot by type and hides its icon; tops, legs and feet get their default
	/// clothing names back, and "reso" clears the placement resource before falling through to the
	/// hand case.
	/// </summary>
	private void clearBodySlot(string slot)
	{
		switch (slot)
		{
		case "head":
			bbody[0].itemName = string.Empty;
			imgHead.enabled = false;
			break;
		case "face":
			bbody[1].itemName = string.Empty;
			imgFace.enabled = false;
			break;
		case "tops":
			bbody[2].itemName = "tops-tshirt";
			imgTops.enabled = false;
			break;
		case "legs":
			bbody[3].itemName = "legs-jeans";
			imgLegs.enabled = false;
			break;
		case "feet":
			bbody[4].itemName = "feet-runners";
			imgFeet.enabled = false;
			break;
		case "reso":
			PlaceItem.Instance.resourceBeingPlaced = null;
			goto case "hand";
		case "hand":
			bbody[5].itemName = string.Empty;
			imgHand.enabled = false;
			break;
		}
	}

	/// <summary>
	/// Returns the name in the body slot for a type; "reso" and unknown types give an empty string.
	/// </summary>
	private string getBodyItemAt(string itemType)
	{
		switch (itemType)
		{
		case "head":
			return bbody[0].itemName;
		case "face":
			return bbody[1].itemName;
		case "tops":
			return bbody[2].itemName;
		case "legs":
			return bbody[3].itemName;
		case "feet":
			return bbody[4].itemName;
		case "hand":
			return bbody[5].itemName;
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Like moveBackPackItemToBody but copies type, group and GameObject along with the name, and
	/// passes the old item's GameObject to addBackPackItem on a swap.
	/// </summary>
	private void moveBackPackItemToBody2(int bodyslotnum)
	{
		string itemName = string.Empty;
		string itemType = string.Empty;
		string itemGroup = string.Empty;
		GameObject itemGO = null;
		if (bbody[bodyslotnum].itemName == string.Empty)
		{
			bbody[bodyslotnum].itemName = bpack[BackpackIndex][currentSlot - 1].itemName;
			bbody[bodyslotnum].itemType = bpack[BackpackIndex][currentSlot - 1].itemType;
			bbody[bodyslotnum].itemGroup = bpack[BackpackIndex][currentSlot - 1].itemGroup;
			bbody[bodyslotnum].itemGO = bpack[BackpackIndex][currentSlot - 1].itemGO;
			removeBackPackItem(currentSlot);
		}
		else
		{
			itemName = bbody[bodyslotnum].itemName;
			itemType = bbody[bodyslotnum].itemType;
			itemGroup = getGroup(bbody[bodyslotnum].itemName);
			itemGO = bbody[bodyslotnum].itemGO;
			bbody[bodyslotnum].itemName = bpack[BackpackIndex][currentSlot - 1].itemName;
			bbody[bodyslotnum].itemType = bpack[BackpackIndex][currentSlot - 1].itemType;
			bbody[bodyslotnum].itemGroup = bpack[BackpackIndex][currentSlot - 1].itemGroup;
			bbody[bodyslotnum].itemGO = bpack[BackpackIndex][currentSlot - 1].itemGO;
			removeBackPackItem(currentSlot);
			addBackPackItem(itemName, itemGO);
		}
	}

	/// <summary>
	/// Clears the first slot of the current backpack holding exactly this name and returns true;
	/// returns false when the current backpack has no such slot, even if another backpack does.
	/// </summary>
	public bool removeBackPackItemByName(string theItemName)
	{
		for (int i = 0; i < bpack[BackpackIndex].Length; i++)
		{
			if (bpack[BackpackIndex][i].itemName == theItemName)
			{
				bpack[BackpackIndex][i].itemName = string.Empty;
				bpack[BackpackIndex][i].itemGroup = string.Empty;
				bpack[BackpackIndex][i].itemType = string.Empty;
				bpack[BackpackIndex][i].itemGO = null;
				bpack[BackpackIndex][i].inPack = false;
				bpacks[BackpackIndex][i].enabled = false;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Builds a comma list of the six body groups, e.g.
	/// "head-armyhelmet,,tops-tshirt,legs-jeans,feet-runners,hand-pipe,", and shows each clothing
	/// object whose name occurs in it as a substring. The 3D avatar list also gets "turd," when
	/// ppturd is 1; the HUD avatar uses the list without it.
	/// </summary>
	private void showBodyItems()
	{
		string bodyGroups = string.Empty;
		bodyGroups = bodyGroups + getGroup(bbody[0].itemName) + ",";
		bodyGroups = bodyGroups + getGroup(bbody[1].itemName) + ",";
		bodyGroups = bodyGroups + getGroup(bbody[2].itemName) + ",";
		bodyGroups = bodyGroups + getGroup(bbody[3].itemName) + ",";
		bodyGroups = bodyGroups + getGroup(bbody[4].itemName) + ",";
		bodyGroups = bodyGroups + getGroup(bbody[5].itemName) + ",";
		string playerGroups = bodyGroups;
		if (aa.instance.ppturd == 1)
		{
			playerGroups += "turd,";
		}
		// Each clothing object needs a Renderer on itself or a child, as the result of
		// GetComponentInChildren is used directly.
		foreach (GameObject clothing in playerClothing)
		{
			if (playerGroups.Contains(clothing.name))
			{
				clothing.GetComponentInChildren<Renderer>().enabled = true;
			}
			else
			{
				clothing.GetComponentInChildren<Renderer>().enabled = false;
			}
		}
		foreach (GameObject hudClothing in playerHudClothing)
		{
			if (bodyGroups.Contains(hudClothing.name))
			{
				hudClothing.GetComponentInChildren<Renderer>().enabled = true;
			}
			else
			{
				hudClothing.GetComponentInChildren<Renderer>().enabled = false;
			}
		}
	}

	/// <summary>
	/// Hides an item's renderer and clears the local player's held-item pose.
	/// </summary>
	private void putAwayWeapon(GameObject invGO)
	{
		invGO.GetComponentInChildren<Renderer>().enabled = false;
		player.transform.GetComponent<LocalPlayerMove>().setHoldItem(string.Empty, string.Empty, string.Empty);
	}

	/// <summary>
	/// Returns null for an unknown name and also when the stored object has been destroyed, since
	/// Unity's == treats destroyed objects as null.
	/// </summary>
	public GameObject getItemGO(string itemName)
	{
		ItemClass itemClass = (ItemClass)hitems[itemName];
		if (itemClass == null)
		{
			return null;
		}
		GameObject itemGO = itemClass.itemGO;
		if (itemGO == null)
		{
			return null;
		}
		return itemGO;
	}

	/// <summary>
	/// Finds the first object tagged "Player" whose PhotonView owner is pid and returns its
	/// NetworkPlayerMove weapon bone; prints an error and returns null when none matches.
	/// </summary>
	private GameObject getPlayerWeaponBone(int pid)
	{
		GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
		GameObject owner = null;
		GameObject result = null;
		foreach (GameObject playerGO in players)
		{
			if (playerGO.GetComponent<PhotonView>().ownerId == pid)
			{
				owner = playerGO;
				break;
			}
		}
		if (owner)
		{
			result = owner.GetComponent<NetworkPlayerMove>().weaponBone;
		}
		else
		{
			print("ERROR PLAYER NOT FOUND");
		}
		return result;
	}

	/// <summary>
	/// Picks up a world item into the backpack. The capacity check uses the current backpack's
	/// count, but addBackPackItem fills the first free slot starting from the main backpack. The
	/// world object is hidden with owner -1 here and on other clients.
	/// </summary>
	public void takeInventory(string itemName)
	{
		if (backPackSlotsUsed() >= aa.instance.backpackCapacity)
		{
			SoundManager.instance.playSound("backpackfull", Camera.main.transform.position, 0.5f, 1f, false);
			return;
		}
		SoundManager.instance.playSound("pickupitem", Camera.main.transform.position, 1f, 1f, false);
		string group = getGroup(itemName);
		string type = getType(itemName);
		addInventoryItem(itemName, null, "inventoryhidden", -1, Vector3.zero, Quaternion.identity);
		addBackPackItem(itemName, null);
		updateRemoteInventory(itemName, "inventoryhidden", -1, Vector3.zero, Quaternion.identity);
	}

	/// <summary>
	/// Sends other clients the groups of the five clothing slots, the full name of the hand item,
	/// and ppturd, along with the local player's ID.
	/// </summary>
	public void sendBodyItems()
	{
		string bodyItems = string.Empty;
		string handItem = string.Empty;
		bodyItems = bodyItems + getGroup(bbody[0].itemName) + ",";
		bodyItems = bodyItems + getGroup(bbody[1].itemName) + ",";
		bodyItems = bodyItems + getGroup(bbody[2].itemName) + ",";
		bodyItems = bodyItems + getGroup(bbody[3].itemName) + ",";
		bodyItems = bodyItems + getGroup(bbody[4].itemName) + ",";
		handItem = bbody[5].itemName;
		photonView.RPC("rpc_sendBodyItems", PhotonTargets.Others, PhotonNetwork.player.ID, bodyItems, handItem, aa.instance.ppturd);
	}

	/// <summary>
	/// Applies a body update to each avatar tagged "Player" owned by pid.
	/// </summary>
	[PunRPC]
	private void rpc_sendBodyItems(int pid, string bodyitems, string handitem, int turd)
	{
		GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
		foreach (GameObject playerGO in players)
		{
			if (playerGO.GetComponent<PhotonView>().ownerId == pid)
			{
				updateRemotePlayerClothes(pid, bodyitems, handitem, playerGO, turd);
			}
		}
	}

	/// <summary>
	/// Shows each body-prefixed child of the avatar whose name occurs in the group list, shows the
	/// "turd" child when turd is 1, and moves each "hand..." child into the hidden layer. Through
	/// setItemProps that also unparents those children and places them at the origin. The hand
	/// item, if any, is then attached to that player's bone via addInventoryItem.
	/// </summary>
	private void updateRemotePlayerClothes(int pid, string bodyitems, string handitem, GameObject pplayer, int turd)
	{
		Transform[] componentsInChildren = pplayer.transform.GetComponentsInChildren<Transform>();
		foreach (Transform child in componentsInChildren)
		{
			if (child.gameObject.name.StartsWith("head") || child.gameObject.name.StartsWith("face") || child.gameObject.name.StartsWith("tops") || child.gameObject.name.StartsWith("legs") || child.gameObject.name.StartsWith("feet"))
			{
				if (bodyitems.Contains(child.gameObject.name))
				{
					child.gameObject.GetComponentInChildren<Renderer>().enabled = true;
				}
				else
				{
					child.gameObject.GetComponentInChildren<Renderer>().enabled = false;
				}
			}
			if (child.gameObject.name == "turd")
			{
				if (turd == 1)
				{
					child.gameObject.GetComponentInChildren<Renderer>().enabled = true;
				}
				else
				{
					child.gameObject.GetComponentInChildren<Renderer>().enabled = false;
				}
			}
			if (child.gameObject.name.StartsWith("hand"))
			{
				setItemProps(child.gameObject, "inventoryhidden", pid, Vector3.zero, Quaternion.identity);
			}
		}
		if (handitem != string.Empty)
		{
			addInventoryItem(handitem, null, "inventoryhand", pid, Vector3.zero, Quaternion.identity);
		}
	}

	/// <summary>
	/// Sends one item's new layer, owner and pose to every other client, which applies it with
	/// addInventoryItem.
	/// </summary>
	private void updateRemoteInventory(string itemName, string itemLayer, int pid, Vector3 pos, Quaternion rot)
	{
		photonView.RPC("rpc_updateRemoteInventory", PhotonTargets.Others, itemName, itemLayer, pid, pos, rot);
	}

	/// <summary>
	/// Creates the object if this client doesn't have it yet, otherwise moves the existing one.
	/// </summary>
	[PunRPC]
	private void rpc_updateRemoteInventory(string itemName, string itemLayer, int pid, Vector3 pos, Quaternion rot)
	{
		addInventoryItem(itemName, null, itemLayer, pid, pos, rot);
	}

	/// <summary>
	/// Targets all clients including this one, so each client, the sender too, rebroadcasts its own
	/// body items.
	/// </summary>
	public void requestPlayerItems()
	{
		photonView.RPC("rpc_requestPlayerItems", PhotonTargets.All);
	}

	[PunRPC]
	private void rpc_requestPlayerItems()
	{
		sendBodyItems();
	}

	/// <summary>
	/// Asks the master client to send its full item table; the reply arrives in
	/// rpc_sendFullInventory.
	/// </summary>
	public void requestFullInventory(int pid)
	{
		photonView.RPC("rpc_requestFullInventory", PhotonTargets.MasterClient, pid);
	}

	[PunRPC]
	private void rpc_requestFullInventory(int pid)
	{
		sendFullInventory(pid);
	}
	/// <summary>
	/// Marks each non-world item owned by the departed player for removal, so the next
	/// sendFullInventory reports it with code 4. Items in the world layer keep their entry.
	/// </summary>
	public void reviseInventoryAfterPlayerLeft(int oldPlayerID)
	{
		// Enumerates a copy because the loop writes back into hitems, and changing a Hashtable
		// while enumerating it throws.
		foreach (DictionaryEntry hitem in new Hashtable(hitems))
		{
			ItemClass itemClass = (ItemClass)hitems[hitem.Key];
			if (itemClass.ownerID == oldPlayerID && itemClass.itemLayer != "inventory")
			{
				ItemClass removedItem = new ItemClass();
				removedItem.itemGO = itemClass.itemGO;
				removedItem.itemName = itemClass.itemName;
				removedItem.itemGroup = itemClass.itemGroup;
				removedItem.itemType = itemClass.itemType;
				removedItem.itemLayer = itemClass.itemLayer;
				removedItem.ownerID = itemClass.ownerID;
				// A new entry replaces the old one with the same fields and remove set.
				removedItem.remove = true;
				hitems[itemClass.itemName] = removedItem;
			}
		}
	}

	/// <summary>
	/// Destroys the first active object with this exact name, if any; GameObject.Find skips
	/// inactive objects. The hitems entry stays in the table.
	/// </summary>
	private void removeInventoryItem(string itemName)
	{
		GameObject itemGO = GameObject.Find(itemName);
		if (itemGO)
		{
			UnityEngine.Object.Destroy(itemGO);
			return;
		}
	}

	/// <summary>
	/// Full names of all six body slots, each followed by a comma.
	/// </summary>
	public string getBodyItems()
	{
		string bodyItems = string.Empty;
		bodyItems = bodyItems + bbody[0].itemName + ",";
		bodyItems = bodyItems + bbody[1].itemName + ",";
		bodyItems = bodyItems + bbody[2].itemName + ",";
		bodyItems = bodyItems + bbody[3].itemName + ",";
		bodyItems = bodyItems + bbody[4].itemName + ",";
		return bodyItems + bbody[5].itemName + ",";
	}

	/// <summary>
	/// Full names of each slot in the current backpack in slot order, each followed by a comma;
	/// empty slots give empty fields.
	/// </summary>
	public string getBackPackItems()
	{
		string items = string.Empty;
		for (int i = 1;  i <= bpack[BackpackIndex].Length; i++)
		{
			items = items + getBackPackItemAt(BackpackIndex, i) + ",";
		}
		return items;
	}

	/// <summary>
	/// Drops the backpack and body items into the world around the player, on this and other
	/// clients, unless ppturd is 1. Each item gets its own random offset of up to one unit forward
	/// or back and left or right, and a random rotation. Default clothing is not dropped.
	/// </summary>
	public void dropAll()
	{
		if (aa.instance.ppturd == 1)
		{
			return;
		}
		Vector3 position = player.transform.position;
		position += player.transform.forward * UnityEngine.Random.Range(-1f, 1f);
		position += player.transform.right * UnityEngine.Random.Range(-1f, 1f);
		Quaternion rotation = UnityEngine.Random.rotation;
		string itemName = string.Empty;
		// Reads slots 1 to 16 of the main backpack and 1 to 8 of the others, so the rows must be
		// at least that long.
		for (int i = 0; i < 16; i++)
		{
			itemName = getBackPackItemAt(0, i + 1);
			if (itemName != string.Empty)
			{
				position = player.transform.position;
				position += player.transform.forward * UnityEngine.Random.Range(-1f, 1f);
				position += player.transform.right * UnityEngine.Random.Range(-1f, 1f);
				rotation = UnityEngine.Random.rotation;
				addInventoryItem(itemName, null, "inventory", -1, position, rotation);
				updateRemoteInventory(itemName, "inventory", -1, position, rotation);
			}
		}
		for (int j = 0; j < 8; j++)
		{
			itemName = getBackPackItemAt(1, j + 1);
			if (itemName != string.Empty)
			{
				position = player.transform.position;
				position += player.transform.forward * UnityEngine.Random.Range(-1f, 1f);
				position += player.transform.right * UnityEngine.Random.Range(-1f, 1f);
				rotation = UnityEngine.Random.rotation;
				addInventoryItem(itemName, null, "inventory", -1, position, rotation);
				updateRemoteInventory(itemName, "inventory", -1, position, rotation);
			}
		}
		for (int k = 0; k < 8; k++)
		{
			itemName = getBackPackItemAt(2, k + 1);
			if (itemName != string.Empty)
			{
				position = player.transform.position;
				position += player.transform.forward * UnityEngine.Random.Range(-1f, 1f);
				position += player.transform.right * UnityEngine.Random.Range(-1f, 1f);
				rotation = UnityEngine.Random.rotation;
				addInventoryItem(itemName, null, "inventory", -1, position, rotation);
				updateRemoteInventory(itemName, "inventory", -1, position, rotation);
			}
		}
		itemName = bbody[0].itemName;
		if (itemName != string.Empty)
		{
			position = player.transform.position;
			position += player.transform.forward * UnityEngine.Random.Range(-1f, 1f);
			position += player.transform.right * UnityEngine.Random.Range(-1f, 1f);
			rotation = UnityEngine.Random.rotation;
			addInventoryItem(itemName, null, "inventory", -1, position, rotation);
			updateRemoteInventory(itemName, "inventory", -1, position, rotation);
		}
		itemName = bbody[1].itemName;
		if (itemName != string.Empty)
		{
			position = player.transform.position;
			position += player.transform.forward * UnityEngine.Random.Range(-1f, 1f);
			position += player.transform.right * UnityEngine.Random.Range(-1f, 1f);
			rotation = UnityEngine.Random.rotation;
			addInventoryItem(itemName, null, "inventory", -1, position, rotation);
			updateRemoteInventory(itemName, "inventory", -1, position, rotation);
		}
		itemName = bbody[2].itemName;
		if (itemName != string.Empty && getGroup(itemName) != "tops-tshirt")
		{
			position = player.transform.position;
			position += player.transform.forward * UnityEngine.Random.Range(-1f, 1f);
			position += player.transform.right * UnityEngine.Random.Range(-1f, 1f);
			rotation = UnityEngine.Random.rotation;
			addInventoryItem(itemName, null, "inventory", -1, position, rotation);
			updateRemoteInventory(itemName, "inventory", -1, position, rotation);
		}
		itemName = bbody[3].itemName;
		if (itemName != string.Empty && getGroup(itemName) != "legs-jeans")
		{
			position = player.transform.position;
			position += player.transform.forward * UnityEngine.Random.Range(-1f, 1f);
			position += player.transform.right * UnityEngine.Random.Range(-1f, 1f);
			rotation = UnityEngine.Random.rotation;
			addInventoryItem(itemName, null, "inventory", -1, position, rotation);
			updateRemoteInventory(itemName, "inventory", -1, position, rotation);
		}
		itemName = bbody[4].itemName;
		if (itemName != string.Empty && getGroup(itemName) != "feet-runners")
		{
			position = player.transform.position;
			position += player.transform.forward * UnityEngine.Random.Range(-1f, 1f);
			position += player.transform.right * UnityEngine.Random.Range(-1f, 1f);
			rotation = UnityEngine.Random.rotation;
			addInventoryItem(itemName, null, "inventory", -1, position, rotation);
			updateRemoteInventory(itemName, "inventory", -1, position, rotation);
		}
		itemName = bbody[5].itemName;
		if (itemName != string.Empty)
		{
			position = player.transform.position;
			position += player.transform.forward * UnityEngine.Random.Range(-1f, 1f);
			position += player.transform.right * UnityEngine.Random.Range(-1f, 1f);
			rotation = UnityEngine.Random.rotation;
			addInventoryItem(itemName, null, "inventory", -1, position, rotation);
			updateRemoteInventory(itemName, "inventory", -1, position, rotation);
		}
	}

	/// <summary>
	/// Puts away the held item, if any, by making it the current selection and running
	/// putAwayBodyItem, which reads the selection fields.
	/// </summary>
	public void putAwayHandItems()
	{
		if (bbody[5].itemName != string.Empty)
		{
			currentItem = bbody[5].itemName;
			currentItemGroup = getGroup(currentItem);
			currentItemType = getType(currentItem);
			putAwayBodyItem();
		}
	}

	/// <summary>
	/// Restores currentHandItem from hitems for the name in the hand slot.
	/// </summary>
	public void resetHandItem()
	{
		string handItem = bbody[5].itemName;
		if (handItem != string.Empty)
		{
			currentHandItem = findHandGO(handItem);
		}
	}

	/// <summary>
	/// Writes the slots into aa.instance in a fixed layout: ppinvs[0..15] from the main backpack,
	/// [16..23] from the second and [24..31] from the third, then the six body names, and saves.
	/// ppinvs needs at least 32 entries; createBackPackInventory reads this layout back.
	/// </summary>
	public void savePlayerItems()
	{
		int slot = 0;
        for (int i = 0; i < 16; i++)
        {
            aa.instance.ppinvs[slot++] = getBackPackItemAt(0, i + 1);
        }

        for (int j = 0; j < 8; j++)
		{
			aa.instance.ppinvs[slot++] = getBackPackItemAt(1, j + 1);
		}

        for (int k = 0; k < 8; k++)
        {
            aa.instance.ppinvs[slot++] = getBackPackItemAt(2, k + 1);
        }

        aa.instance.ppinvHead = bbody[0].itemName;
		aa.instance.ppinvFace = bbody[1].itemName;
		aa.instance.ppinvTops = bbody[2].itemName;
		aa.instance.ppinvLegs = bbody[3].itemName;
		aa.instance.ppinvFeet = bbody[4].itemName;
		aa.instance.ppinvHand = bbody[5].itemName;
		aa.instance.savePlayerPrefs();
	}

	/// <summary>
	/// Shows or hides the main backpack panel. When it turns on, the action buttons are cleared and
	/// each toggle in allBackpacksToggleGroup is switched off, so no toggle in that group stays on.
	/// </summary>
	public void OnMainBackpackToggleChange(bool isOn)
	{
		mainBackpack.SetActive(isOn);

		if(isOn)
        {
			showInventoryActionBtn(string.Empty);
			allBackpacksToggleGroup.SetAllTogglesOff();
		}
	}

	/// <summary>
	/// Same handling for the second backpack panel.
	/// </summary>
	public void OnSecondBackpackToggleChange(bool isOn)
	{
		secondBackpack.SetActive(isOn);

        if (isOn)
        {
            showInventoryActionBtn(string.Empty);
            allBackpacksToggleGroup.SetAllTogglesOff();
        }
    }

	/// <summary>
	/// Same handling for the third backpack panel.
	/// </summary>
	public void OnThirdBackpackToggleChange(bool isOn)
	{
		thirdBackpack.SetActive(isOn);

        if (isOn)
        {
            showInventoryActionBtn(string.Empty);
            allBackpacksToggleGroup.SetAllTogglesOff();
        }
    }

	/// <summary>
	/// Hides each backpack slot image and all six body images; their sprites are left set.
	/// </summary>
	private void resetUIsprites()
	{
		for (int i = 0; i < 3; i++)
		{
			foreach (Image image in bpacks[i])
			{
				image.enabled = false;
			}
		}
		imgHead.enabled = false;
		imgFace.enabled = false;
		imgTops.enabled = false;
		imgLegs.enabled = false;
		imgFeet.enabled = false;
		imgHand.enabled = false;
	}

	/// <summary>
	/// Short display name for a group; unknown groups give an empty string.
	/// </summary>
	public string getItemDescription(string igroup)
	{
		string text = string.Empty;
		switch (igroup)
		{
		case "hand-gunm24":
			text = "M24 Sniper";
			break;
		case "hand-gunm24sweetleaf":
			text = "M24 'SweetLeaf' ";
			break;
		case "hand-gunm24electrovibe":
			text = "M24 'ElectroVibe'";
			break;
		case "hand-gunm24nskull":
			text = "M24 'NumbSkull'";
			break;
		case "hand-gunautosniper":
			text = "Semi-automatic Gresh";
			break;
		case "hand-guncarbine":
			text = "M1 Carbine";
			break;
		case "hand-guncarbinemg":
			text = "M1 'Midnight Gold'";
			break;
		case "hand-gunak47":
			text = "AK74U Rifle";
			break;
		case "hand-gunnew":
			text = "M4A1 ASSAULT RIFLE";
			break;
		case "hand-hatchet":
			text = "Steel Axe";
			break;
		case "hand-pickaxe":
			text = "Pickaxe";
			break;
		case "hand-crowbar":
			text = "Bent Claw Crowbar";
			break;
		case "hand-rollingpin":
			text = "Rolling Pin";
			break;
		case "hand-machete":
			text = "Machete";
			break;
		case "hand-pipe":
			text = "Lead Pipe";
			break;
		case "hand-wrench":
			text = "8 pound Pipe Wrench";
			break;
		case "face-gasmask":
			text = "FullFace Gas Mask";
			break;
		case "face-anonmask":
			text = "Anonymous Mask";
			break;
		case "face-raybans":
			text = "Classic Shades";
			break;
		case "face-aviators":
			text = "Aviator Shades";
			break;
		case "face-bandana":
			text = "Black Bandana";
			break;
		case "feet-beigeworkboots":
			text = "Leather Work Boots";
			break;
		case "feet-loafers":
			text = "Black Suede Loafers";
			break;
		case "tops-suit":
			text = "Black Dinner Suit";
			break;
		case "tops-firemancoat":
			text = "Firemans Jacket";
			break;
		case "tops-leatherjacket":
			text = "Brown Leather Jacket";
			break;
		case "tops-hoodie":
			text = "Black Hoodie";
			break;
		case "tops-tacshirt":
			text = "Cammo Tac Shirt";
			break;
		case "tops-checkshirt":
			text = "Green Check Shirt";
			break;
		case "tops-heavygear":
			text = "Heavy Camo Gear";
			break;
		case "legs-bluejeans":
			text = "Blue Jeans";
			break;
		case "legs-greencargo":
			text = "Green Cargo Pants";
			break;
		case "legs-tacpants":
			text = "Cammo Tac Pants";
			break;
		case "legs-heavypants":
			text = "Heavy Camo Pants";
			break;
		case "head-armyhelmet":
			text = "Army Helmet";
			break;
		case "head-booniehat":
			text = "White Boonie Hat";
			break;
		case "head-cowboyhat":
			text = "Pink Cowboy Hat";
			break;
		case "head-baseballcap":
			text = "Baseball Cap";
			break;
		case "head-heavyhelmet":
			text = "Heavy Helmet";
			break;
		case "food-chips":
			text = "Crispy Chips";
			break;
		case "food-soup":
			text = "So-So-Good Soup";
			break;
		case "food-orange":
			text = "Juicy Orange";
			break;
		case "drnk-soda":
			text = "Fizzy Wizz Soda";
			break;
		case "drnk-water":
			text = "Water";
			break;
		case "meds-bandage":
			text = "Bangage";
			break;
		case "meds-vitamins":
			text = "Vitamins";
			break;
		case "meds-painkillers":
			text = "Pain Killers";
			break;
		case "xtra-ammo":
			text = "Ammunition";
			break;
		case "xtra-fuel":
			text = "Jerry Can of Fuel";
			break;
		case "xtra-bag":
			text = "Extra Bag";
			break;
		case "face-blackmask":
			text = "Black Balaclava";
			break;
		case "face-greenmask":
			text = "Green Balaclava";
			break;
		case "tops-camohoodie":
			text = "Camo Hoodie";
			break;
		case "feet-camoworkboots":
			text = "Camo Boots";
			break;
		case "tops-blackassault":
			text = "Black Assault Top";
			break;
		case "legs-blackcargo":
			text = "Black Cargo Pants";
			break;
		default:
			text = string.Empty;
			break;
		}
		return text;
	}

	/// <summary>
	/// Longer description for a group; unknown groups give an empty string.
	/// </summary>
	public string getItemDetailedDescription(string igroup)
	{
		string text = string.Empty;
		switch (igroup)
		{
		case "hand-gunm24":
			text = "A high-damage bolt action sniper rifle";
			break;
		case "hand-gunm24sweetleaf":
			text = "A high-damage bolt action sniper rifle. Is custom modified over original.";
			break;
		case "hand-gunm24electrovibe":
			text = "A high-damage bolt action sniper rifle. Is custom modified over original.";
			break;
		case "hand-gunm24nskull":
			text = "A high-damage bolt action sniper rifle. Best custom modifications reduce recoil and increase damage.";
			break;
		case "hand-gunautosniper":
			text = "A high-damage semi-automatic sniper rifle";
			break;
		case "hand-guncarbine":
			text = "A bolt-action rifle";
			break;
		case "hand-guncarbinemg":
			text = "A bolt-action rifle";
			break;
		case "hand-gunak47":
			text = "A fully automatic assault rifle";
			break;
		case "hand-gunnew":
			text = "A fully automatic assault rifle";
			break;
		case "hand-hatchet":
			text = "High damage melee weapon";
			break;
		case "hand-pickaxe":
			text = "High damage melee weapon also used in crafting";
			break;
		case "hand-crowbar":
			text = "Used to break things, and zombies apart";
			break;
		case "hand-rollingpin":
			text = "Batter those zombies like dough";
			break;
		case "hand-machete":
			text = "Cut those zombies like a butcher";
			break;
		case "hand-pipe":
			text = "Poke zombies with this long hard pipe";
			break;
		case "hand-wrench":
			text = "Blunt melee weapon";
			break;
		case "face-gasmask":
			text = "Stylish headwear";
			break;
		case "face-anonmask":
			text = "Stylish headwear";
			break;
		case "face-raybans":
			text = "Stylish headwear";
			break;
		case "face-aviators":
			text = "Most stylish headwear";
			break;
		case "face-bandana":
			text = "Stylish headwear";
			break;
		case "feet-beigeworkboots":
			text = "Boots that provide some protection";
			break;
		case "feet-loafers":
			text = "Smooth blue suede shoes";
			break;
		case "tops-suit":
			text = "Arrive at the apocalypse in style";
			break;
		case "tops-firemancoat":
			text = "Clothing items provide protection";
			break;
		case "tops-leatherjacket":
			text = "Clothing items provide protection";
			break;
		case "tops-hoodie":
			text = "Clothing items provide protection";
			break;
		case "tops-tacshirt":
			text = "Clothing items provide protection";
			break;
		case "tops-checkshirt":
			text = "Clothing items provide protection";
			break;
		case "tops-heavygear":
			text = "Military clothing provides superb protection.";
			break;
		case "legs-bluejeans":
			text = "Clothing items provide protection";
			break;
		case "legs-greencargo":
			text = "Clothing items provide protection";
			break;
		case "legs-tacpants":
			text = "Military clothing provides superb protection";
			break;
		case "legs-heavypants":
			text = "Military clothing provides superb protection";
			break;
		case "head-armyhelmet":
			text = "Military clothing provides superb protection";
			break;
		case "head-booniehat":
			text = "Clothing items provide protection";
			break;
		case "head-cowboyhat":
			text = "Clothing items provide protection";
			break;
		case "head-baseballcap":
			text = "Clothing items provide protection";
			break;
		case "head-heavyhelmet":
			text = "Military clothing provides superb protection";
			break;
		case "food-chips":
			text = "Reduces hunger and increases a small amount of energy.";
			break;
		case "food-soup":
			text = "Reduces hunger and increases a small amount of energy";
			break;
		case "food-orange":
			text = "Reduces hunger and increases a small amount of energy";
			break;
		case "drnk-soda":
			text = "Increases energy";
			break;
		case "drnk-water":
			text = "Increases energy";
			break;
		case "meds-bandage":
			text = "Large health increase";
			break;
		case "meds-vitamins":
			text = "Health increase and small energy increase";
			break;
		case "meds-painkillers":
			text = "Pain Killers";
			break;
		case "xtra-ammo":
			text = "Gives 50 bullets for all guns";
			break;
		case "xtra-fuel":
			text = "Gives fuel for using vehicles";
			break;
		case "xtra-bag":
			text = "Grants an extra 8 inventory slots";
			break;
		case "face-blackmask":
			text = "Black Balaclava";
			break;
		case "face-greenmask":
			text = "Green Balaclava";
			break;
		case "tops-camohoodie":
			text = "Camo Hoodie";
			break;
		case "feet-camoworkboots":
			text = "Camo Boots";
			break;
		case "tops-blackassault":
			text = "Military clothing provides superb protection";
			break;
		case "legs-blackcargo":
			text = "Black Cargo Pants";
			break;
		default:
			text = string.Empty;
			break;
		}
		return text;
	}



	/// <summary>
	/// Price for a group; any group not listed costs 10, e.g. "food-meatsm".
	/// </summary>
	public int getItemCost(string igroup)
	{
		int result = 0;
		switch (igroup)
		{
		case "hand-gunm24":
			result = 100;
			break;
		case "hand-gunm24sweetleaf":
			result = 150;
			break;
		case "hand-gunm24electrovibe":
			result = 175;
			break;
		case "hand-gunm24nskull":
			result = 200;
			break;
		case "hand-gunautosniper":
			result = 200;
			break;
		case "hand-guncarbine":
			result = 80;
			break;
		case "hand-guncarbinemg":
			result = 200;
			break;
		case "hand-gunak47":
			result = 500;
			break;
		case "hand-gunnew":
			result = 600;
			break;
		case "hand-hatchet":
			result = 60;
			break;
		case "hand-pickaxe":
			result = 60;
			break;
		case "hand-crowbar":
			result = 30;
			break;
		case "hand-pipe":
			result = 20;
			break;
		case "hand-wrench":
			result = 30;
			break;
		case "hand-rollingpin":
			result = 15;
			break;
		case "hand-machete":
			result = 40;
			break;
		case "face-gasmask":
			result = 60;
			break;
		case "face-anonmask":
			result = 75;
			break;
		case "face-raybans":
			result = 40;
			break;
		case "face-aviators":
			result = 20;
			break;
		case "face-bandana":
			result = 40;
			break;
		case "feet-beigeworkboots":
			result = 60;
			break;
		case "feet-loafers":
			result = 30;
			break;
		case "tops-suit":
			result = 100;
			break;
		case "tops-firemancoat":
			result = 60;
			break;
		case "tops-leatherjacket":
			result = 75;
			break;
		case "tops-hoodie":
			result = 45;
			break;
		case "tops-tacshirt":
			result = 90;
			break;
		case "tops-checkshirt":
			result = 30;
			break;
		case "tops-heavygear":
			result = 300;
			break;
		case "legs-bluejeans":
			result = 30;
			break;
		case "legs-greencargo":
			result = 70;
			break;
		case "legs-tacpants":
			result = 90;
			break;
		case "legs-heavypants":
			result = 280;
			break;
		case "head-armyhelmet":
			result = 80;
			break;
		case "head-booniehat":
			result = 40;
			break;
		case "head-cowboyhat":
			result = 50;
			break;
		case "head-baseballcap":
			result = 30;
			break;
		case "head-heavyhelmet":
			result = 250;
			break;
		case "food-chips":
			result = 10;
			break;
		case "food-soup":
			result = 15;
			break;
		case "food-orange":
			result = 10;
			break;
		case "drnk-soda":
			result = 10;
			break;
		case "drnk-water":
			result = 10;
			break;
		case "meds-bandage":
			result = 10;
			break;
		case "meds-vitamins":
			result = 20;
			break;
		case "meds-painkillers":
			result = 30;
			break;
		case "xtra-ammo":
			result = 30;
			break;
		case "xtra-fuel":
			result = 50;
			break;
		case "xtra-bag":
			result = 100;
			break;
		case "face-blackmask":
			result = 180;
			break;
		case "face-greenmask":
			result = 180;
			break;
		case "tops-camohoodie":
			result = 100;
			break;
		case "feet-camoworkboots":
			result = 100;
			break;
		case "tops-blackassault":
			result = 250;
			break;
		case "legs-blackcargo":
			result = 140;
			break;
		default:
			result = 10;
			break;
		}
		return result;
	}

	/// <summary>
	/// Spawns a small meat item at pos with owner 0 and parents it to this manager's transform, as
	/// setFullInventory does for owner 0. The name comes from aa.instance.adjustName.
	/// </summary>
	public void SpawnSmallMeat(Vector3 pos)
	{
		string itemName = aa.instance.adjustName("food-meatsm");
		Quaternion rotation = Quaternion.identity;
		rotation.y = UnityEngine.Random.Range(-180f, 180f);
		GameObject meat = addInventoryItem(itemName, null, "inventory", 0, pos, rotation);
		meat.transform.SetParent(base.transform);
	}

	/// <summary>
	/// Same as SpawnSmallMeat for any group name passed in; the group needs a prefab, as the
	/// returned object is reparented without a null check.
	/// </summary>
	public void SpawnItem(string name, Vector3 pos)
	{
		string itemName = aa.instance.adjustName(name);
		Quaternion rotation = Quaternion.identity;
		rotation.y = UnityEngine.Random.Range(-180f, 180f);
		GameObject spawnedItem = addInventoryItem(itemName, null, "inventory", 0, pos, rotation);
		spawnedItem.transform.SetParent(base.transform);
	}

	/// <summary>
	/// Spawns random world items at positions from SpawnMan: 25 hand rolls, 25 tops, 15 legs, 12
	/// feet, 20 head, 20 face, 40 food, 8 xtra and 20 meds, 185 rolls in all, of which hand rolls
	/// can yield nothing. Each item gets owner 0 and this manager as parent.
	/// </summary>
	public void spawnInventory()
	{
		string itemName = string.Empty;
		for (int i = 0; i < 25; i++)
		{
			itemName = getItemChance("hand");
			// Only the hand table can return an empty name (rolls 0 to 20), so only this loop
			// checks for it.
			if (itemName != string.Empty)
			{
				itemName = aa.instance.adjustName(itemName);
				Vector3 position = SpawnMan.instance.spawnInventoryPosition();
				Quaternion rotation = Quaternion.identity;
				rotation.y = UnityEngine.Random.Range(-180f, 180f);
				GameObject spawnedItem = addInventoryItem(itemName, null, "inventory", 0, position, rotation);
				spawnedItem.transform.SetParent(base.transform);
			}
		}
		for (int i = 0; i < 25; i++)
		{
			itemName = getItemChance("tops");
			itemName = aa.instance.adjustName(itemName);
			Vector3 position = SpawnMan.instance.spawnInventoryPosition();
			Quaternion rotation = Quaternion.identity;
			rotation.y = UnityEngine.Random.Range(-180f, 180f);
			GameObject spawnedItem = addInventoryItem(itemName, null, "inventory", 0, position, rotation);
			spawnedItem.transform.SetParent(base.transform);
		}
		for (int i = 0; i < 15; i++)
		{
			itemName = getItemChance("legs");
			itemName = aa.instance.adjustName(itemName);
			Vector3 position = SpawnMan.instance.spawnInventoryPosition();
			Quaternion rotation = Quaternion.identity;
			rotation.y = UnityEngine.Random.Range(-180f, 180f);
			GameObject spawnedItem = addInventoryItem(itemName, null, "inventory", 0, position, rotation);
			spawnedItem.transform.SetParent(base.transform);
		}
		for (int i = 0; i < 12; i++)
		{
			itemName = getItemChance("feet");
			itemName = aa.instance.adjustName(itemName);
			Vector3 position = SpawnMan.instance.spawnInventoryPosition();
			Quaternion rotation = Quaternion.identity;
			rotation.y = UnityEngine.Random.Range(-180f, 180f);
			GameObject spawnedItem = addInventoryItem(itemName, null, "inventory", 0, position, rotation);
			spawnedItem.transform.SetParent(base.transform);
		}
		for (int i = 0; i < 20; i++)
		{
			itemName = getItemChance("head");
			itemName = aa.instance.adjustName(itemName);
			Vector3 position = SpawnMan.instance.spawnInventoryPosition();
			Quaternion rotation = Quaternion.identity;
			rotation.y = UnityEngine.Random.Range(-180f, 180f);
			GameObject spawnedItem = addInventoryItem(itemName, null, "inventory", 0, position, rotation);
			spawnedItem.transform.SetParent(base.transform);
		}
		for (int i = 0; i < 20; i++)
		{
			itemName = getItemChance("face");
			itemName = aa.instance.adjustName(itemName);
			Vector3 position = SpawnMan.instance.spawnInventoryPosition();
			Quaternion rotation = Quaternion.identity;
			rotation.y = UnityEngine.Random.Range(-180f, 180f);
			GameObject spawnedItem = addInventoryItem(itemName, null, "inventory", 0, position, rotation);
			spawnedItem.transform.SetParent(base.transform);
		}
		for (int i = 0; i < 40; i++)
		{
			itemName = getItemChance("food");
			itemName = aa.instance.adjustName(itemName);
			Vector3 position = SpawnMan.instance.spawnInventoryPosition();
			Quaternion rotation = Quaternion.identity;
			rotation.y = UnityEngine.Random.Range(-180f, 180f);
			GameObject spawnedItem = addInventoryItem(itemName, null, "inventory", 0, position, rotation);
			spawnedItem.transform.SetParent(base.transform);
		}
		for (int i = 0; i < 8; i++)
		{
			itemName = getItemChance("xtra");
			itemName = aa.instance.adjustName(itemName);
			Vector3 position = SpawnMan.instance.spawnInventoryPosition();
			Quaternion rotation = Quaternion.identity;
			rotation.y = UnityEngine.Random.Range(-180f, 180f);
			GameObject spawnedItem = addInventoryItem(itemName, null, "inventory", 0, position, rotation);
			spawnedItem.transform.SetParent(base.transform);
		}
		for (int i = 0; i < 20; i++)
		{
			itemName = getItemChance("meds");
			itemName = aa.instance.adjustName(itemName);
			Vector3 position = SpawnMan.instance.spawnInventoryPosition();
			Quaternion rotation = Quaternion.identity;
			rotation.y = UnityEngine.Random.Range(-180f, 180f);
			GameObject spawnedItem = addInventoryItem(itemName, null, "inventory", 0, position, rotation);
			spawnedItem.transform.SetParent(base.transform);
		}
	}

	/// <summary>
	/// Picks a group for a type from one integer roll. Random.Range with int arguments returns 0 to
	/// 99, so each threshold "&gt; n" covers 99 - n values: for "tops", rolls 96 to 99 give
	/// tops-blackassault (4 in 100) and 0 to 30 give tops-hoodie (31 in 100). Unknown types give an
	/// empty string.
	/// </summary>
	public string getItemChance(string itype)
	{
		float roll = UnityEngine.Random.Range(0, 100);
		string result = string.Empty;
		switch (itype)
		{
		case "hand":
			// Rolls 86 to 99 (14 in 100) take a second roll for a gun: 97 to 99 autosniper, 94 to
			// 96 carbine mg, 92 to 93 electrovibe, 91 sweetleaf, 89 to 90 nskull, 81 to 88 m24, 71
			// to 80 carbine and 0 to 70 a wrench. Rolls 0 to 20 give no item.
			if (roll > 85f)
			{
				float gunRoll = UnityEngine.Random.Range(0, 100);
				if (gunRoll > 96f)
				{
					result = "hand-gunautosniper";
				}
				else if (gunRoll > 93f)
				{
					result = "hand-guncarbinemg";
				}
				else if (gunRoll > 91f)
				{
					result = "hand-gunm24electrovibe";
				}
				else if (gunRoll > 90f)
				{
					result = "hand-gunm24sweetleaf";
				}
				else if (gunRoll > 88f)
				{
					result = "hand-gunm24nskull";
				}
				else if (gunRoll > 80f)
				{
					result = "hand-gunm24";
				}
				else if (gunRoll > 70f)
				{
					result = "hand-guncarbine";
				}
				else
				{
					result = "hand-wrench";
				}
			}
			else if (roll > 80f)
			{
				result = "hand-hatchet";
			}
			else if (roll > 70f)
			{
				result = "hand-crowbar";
			}
			else if (roll > 60f)
			{
				result = "hand-rollingpin";
			}
			else if (roll > 50f)
			{
				result = "hand-machete";
			}
			else if (roll > 40f)
			{
				result = "hand-pipe";
			}
			else if (roll > 30f)
			{
				result = "hand-wrench";
			}
			else if (roll > 20f)
			{
				result = "hand-pickaxe";
			}
			else
			{
				result = string.Empty;
			}
			break;
		case "tops":
			if (roll > 95f)
			{
				result = "tops-blackassault";
			}
			else if (roll > 90f)
			{
				result = "tops-camohoodie";
			}
			else if (roll > 80f)
			{
				result = "tops-suit";
			}
			else if (roll > 60f)
			{
				result = "tops-tacshirt";
			}
			else if (roll > 40f)
			{
				result = "tops-leatherjacket";
			}
			else if (roll > 30f)
			{
				result = "tops-checkshirt";
			}
			else
			{
				result = "tops-hoodie";
			}
			break;
		case "legs":
			if (roll > 95f)
			{
				result = "legs-blackcargo";
			}
			else if (roll > 80f)
			{
				result = "legs-greencargo";
			}
			else if (roll > 50f)
			{
				result = "legs-tacpants";
			}
			else
			{
				result = "legs-bluejeans";
			}
			break;
		case "feet":
			if (roll > 70f)
			{
				result = "feet-loafers";
			}
			else if (roll > 30f)
			{
				result = "feet-beigeworkboots";
			}
			else
			{
				result = "feet-camoworkboots";
			}
			break;
		case "head":
			if (roll > 70f)
			{
				result = "head-baseballcap";
			}
			else if (roll > 50f)
			{
				result = "head-booniehat";
			}
			else if (roll > 20f)
			{
				result = "head-armyhelmet";
			}
			else if (roll <= 20f)
			{
				result = "head-cowboyhat";
			}
			break;
		case "face":
			if (roll > 80f)
			{
				result = "face-raybans";
			}
			else if (roll > 60f)
			{
				result = "face-aviators";
			}
			else if (roll > 40f)
			{
				result = "face-bandana";
			}
			else if (roll > 20f)
			{
				result = "face-gasmask";
			}
			else if (roll > 15f)
			{
				result = "face-anonmask";
			}
			else if (roll > 8f)
			{
				result = "face-blackmask";
			}
			else
			{
				result = "face-greenmask";
			}
			break;
		case "food":
			if (roll > 80f)
			{
				result = "food-chips";
			}
			else if (roll > 30f)
			{
				result = "food-soup";
			}
			else if (roll <= 30f)
			{
				result = "food-orange";
			}
			break;
		case "drnk":
			if (roll > 40f)
			{
				result = "drnk-water";
			}
			else
			{
				result = "drnk-soda";
			}
			break;
		case "meds":
			if (roll > 40f)
			{
				result = "meds-bandage";
			}
			else
			{
				result = "meds-vitamins";
			}
			break;
		case "xtra":
			if (roll > 40f)
			{
				result = "xtra-ammo";
			}
			else if (roll > 20f)
			{
				result = "xtra-fuel";
			}
			else
			{
				result = "xtra-bag";
			}
			break;
		}
		return result;
	}

	/// <summary>
	/// Applies a consumable's ItemProps: health through PlayerManager, food clamped to 0..100 and
	/// energy to 0..50; food 90 with a foodIncrease of 20 ends at 100. Splitting at ':' turns
	/// "food-soup:3" into the prefab name "food-soup".
	/// </summary>
	private void consumeItem(string citem)
	{
		citem = citem.Split(':')[0];
		GameObject prefab = getPrefab(citem);
		ItemProps itemProps = prefab.GetComponent<ItemProps>();
		PlayerManager.instance.increaseHealth(itemProps.healthIncrease);
		PlayerManager.instance.food = Mathf.Clamp(PlayerManager.instance.food + itemProps.foodIncrease, 0f, 100f);
		PlayerManager.instance.energy = Mathf.Clamp(PlayerManager.instance.energy + itemProps.energyIncrease, 0f, 50f);
	}

	/// <summary>
	/// Ammo and fuel add 50 each; a bag unlocks the second backpack, or the third if the second is
	/// already open, and makes its UI toggle interactable. A bag with both open changes nothing.
	/// The player HUD is refreshed afterwards.
	/// </summary>
	private void consumeXtraItem(string citemgroup)
	{
		if (citemgroup == "xtra-ammo")
		{
			SoundManager.instance.playSound("reloadammo", Camera.main.transform.position, 1f, 1f, false);
			aa.instance.ppammo += 50;
		}
		if (citemgroup == "xtra-fuel")
		{
			SoundManager.instance.playSound("reloadammo", Camera.main.transform.position, 1f, 1f, false);
			aa.instance.ppfuel += 50;
		}
		if (citemgroup == "xtra-bag")
		{
			if (!aa.instance.ppbackpack1)
			{
				aa.instance.ppbackpack1 = true;
				UI_Inventory.Instance.secondBackpack.interactable = true;
			}
			else if (!aa.instance.ppbackpack2)
			{
				aa.instance.ppbackpack2 = true;
				UI_Inventory.Instance.thirdBackpack.interactable = true;
			}
		}
		UI_PlayerHUD.I.UpdateStateDisplay(UI_PlayerHUD.I.currentPlayerState);
	}

	/// <summary>
	/// Backing field for instance.
	/// </summary>
	private static InvManager s_Instance = null;
}
