/*
 * Holds one item's definition: its type, display text, icon, build time, extraction tool, required
 * abilities and ingredient amounts.
 */
using System;
using UnityEngine;

public class CraftItem : MonoBehaviour
{
    public PhotonView PView;
    public CraftItem.Type ItemType;
    public int BaseConstructionTime;

    public string PropLink;
    public string Title;
    public string Description;

    public string CreationAdverb;
    /// <summary>
    /// Gathering looks this up in CraftTree.Definitions, and None means no tool is needed. A
    /// definition of type None must therefore exist.
    /// </summary>
    public Type ExtractionRequirement;

    public AbilityArea.Ability[] CreationRequirements;
    public Sprite Icon;

    public CraftItemDependency[] Dependencies;

    public enum Type
	{
        None,
        Wood,
        Stone,
        Pickaxe,
        Axe,
        SmallFire,
        TastySteak,
        RawMeat,
        Reeds,
        Rope,
        FishingRod,
        Fish,
        FishFillet,
	}

    [Serializable]
    public class CraftItemDependency
    {
        public Type Type;
        public int Amount ;
    }
}
