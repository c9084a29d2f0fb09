/*
 * Plain data record describing one item: its name, type, group, scene object and flags.
 */
using UnityEngine;

public class bp
{
	public string itemName = null;
	public string itemType = null;
	public string itemGroup = null;
	public GameObject itemGO = null;
	public bool inPack = true;
	public bool isDropable = true;
	public bool ownedBy = true;
	public bool onBody = true;
}
