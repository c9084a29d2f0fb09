/*
 * A row showing one ability that a recipe requires, with a has or has-not icon chosen when Ability
 * is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_CraftableItemDependencyAbility : MonoBehaviour
{
    public Text                         needText;
    public GameObject                   hasIcon;
    public GameObject                   hasNotIcon;

    AbilityArea.Ability                 ability;
    public AbilityArea.Ability Ability
    {
        get
        {
            return this.ability;
        }
        set
        {
            this.ability = value;
            hasIcon.SetActive(AbilityArea.HasAbility(this.ability));
            // activeInHierarchy also depends on the row's parents being active, not only on the
            // SetActive call above.
            hasNotIcon.SetActive(!hasIcon.activeInHierarchy);
        }
    }

    public bool HasAbility
    {
        get
        {
            return AbilityArea.HasAbility(this.ability);
        }
    }
}
