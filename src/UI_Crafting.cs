/*
 * Crafting menu that lists every recipe with at least one ingredient, shows the selected recipe's
 * ingredient and ability rows, and crafts it over time. Selection arrives through the static
 * UI_CraftableItem.OnSelectionChange event, which rebuilds the requirement rows and sets the
 * Create button's label and state. Craft runs as a coroutine that locks the list and fills
 * progressSlider. It stops early if the player moves, loses an ingredient or ability, cancels, or
 * the menu becomes inactive. On success it adds the item to the backpack, consumes the ingredients
 * and saves the inventory.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_Crafting : UI_Menu
{
    public GameObject                   CraftItemPrefab;
    public GameObject                   CraftItemDependencyPrefab;
    public GameObject                   CraftItemAbilityPrefab;

    public Transform                    CraftItemsContent;
    public Transform                    CraftItemDependenciesContent;
    public Transform                    CraftItemAbilityContent;

    public Button                       CloseButton;
    public Button                       CreateButton;
    public Button                       CancelButton;

    public Text                         itemDescription;

    public Slider                       progressSlider;
    public ToggleGroup                  itemsGroup;

    bool                                interrupted;

    void Start()
    {
        // Subscribed before the toggles are created, so turning the first toggle on below sets
        // UI_CraftableItem.Selected through the handler.
        UI_CraftableItem.OnSelectionChange += UI_CraftableItem_OnSelectionChange;

        bool first = true;

        foreach(var item in CraftTree.Definitions.Values)
        {
            if (item.Dependencies.Length == 0)
                continue;

            var prefab = Instantiate(CraftItemPrefab);
            var ui = prefab.GetComponent<UI_CraftableItem>();

            ui.ItemCreated = item;
            ui.GetComponent<Toggle>().group = this.itemsGroup;

            if(first)
            {
                // Only the first listed item is switched on, which fires OnToggle and makes it the
                // initial selection.
                ui.GetComponent<Toggle>().isOn = true;
                first = false;
            }

            prefab.transform.SetParent(CraftItemsContent);
            prefab.transform.localScale = Vector3.one;
        }

        // Selected is passed without a null check, so at least one recipe with ingredients must
        // exist.
        UI_CraftableItem_OnSelectionChange(UI_CraftableItem.Selected);
    }

    void OnEnable()
    {
        // Deactivating the menu stops its coroutines, so Craft's own cleanup may not run; OnEnable
        // restores the idle button and toggle states instead.
        interrupted = false;
        foreach (Transform child in CraftItemsContent)
        {
            child.GetComponent<Toggle>().interactable = true;
        }
        CancelButton.gameObject.SetActive(false);
        CreateButton.gameObject.SetActive(true);
        CloseButton.gameObject.SetActive(true);

        if(UI_CraftableItem.Selected != null)
            UI_CraftableItem_OnSelectionChange(UI_CraftableItem.Selected);
    }

    public void OnClose()
    {
        UI.Instance.ShowMenu(UI_Menu.MenuType.PlayerHUD);
    }

    void OnDestroy()
    {
        UI_CraftableItem.OnSelectionChange -= UI_CraftableItem_OnSelectionChange;
    }

    void UI_CraftableItem_OnSelectionChange(UI_CraftableItem uiItem)
    {
        bool enough = true;
        string needed = string.Empty;

        // Old rows are cleared before new ones are added; Destroy takes effect at the end of the
        // frame.
        foreach (Transform child in CraftItemDependenciesContent.transform)
        {
            Destroy(child.gameObject);
        }
        foreach (Transform child in CraftItemAbilityContent.transform)
        {
            Destroy(child.gameObject);
        }

        foreach (var dependency in uiItem.ItemCreated.Dependencies)
        {
            var prefab = Instantiate(CraftItemDependencyPrefab);
            var ui = prefab.GetComponent<UI_CraftableItemDepdency>();

            ui.ItemRequired = dependency;

            prefab.transform.SetParent(CraftItemDependenciesContent);
            prefab.transform.localScale = Vector3.one;

            if (!ui.HasEnough)
            {
                enough = false;
                // If several ingredients are short, needed ends up holding the last short item's
                // title, and that title appears in the button label.
                needed = ui.itemName.text;
            }
        }

        bool hasAbility = true;
        string needAbility = string.Empty;

        foreach (var ability in uiItem.ItemCreated.CreationRequirements)
        {
            var prefab = Instantiate(CraftItemAbilityPrefab);
            var ui = prefab.GetComponent<UI_CraftableItemDependencyAbility>();
            ui.Ability = ability;

            prefab.transform.SetParent(CraftItemAbilityContent);
            prefab.transform.localScale = Vector3.one;

            if (!ui.HasAbility)
            {
                hasAbility = false;
                needAbility = ability.ToString();
            }
        }

        // Create is enabled only when every ingredient and every ability is available; an
        // ingredient shortage takes priority in the label over a missing ability.
        CreateButton.interactable = enough && hasAbility;

        itemDescription.text = uiItem.ItemCreated.Description;

        if (!enough)
            CreateButton.GetComponentInChildren<Text>().text = "NEED MORE " + needed;
        else if (!hasAbility)
            CreateButton.GetComponentInChildren<Text>().text = "NEED " + needAbility;
        else
            CreateButton.GetComponentInChildren<Text>().text = "CREATE - " + uiItem.ItemCreated.BaseConstructionTime.ToString("0") + " seconds";
    }

    public void OnCraftClick()
    {
        // Started by name; the Create button stays hidden while Craft runs.
        StartCoroutine("Craft");
    }

    public void OnCancelClick()
    {
        // Only sets a flag, which Craft checks on its next loop test.
        interrupted = true;
    }

    IEnumerator Craft()
    {
        interrupted = false;

        // The start position is recorded so that moving away from it cancels the craft.
        var position = LocalPlayerMove.Instance.transform.position;

        // Uses scaled time, so a timeScale of 0 also pauses progress.
        var endTime = Time.time + UI_CraftableItem.Selected.ItemCreated.BaseConstructionTime;

        CancelButton.gameObject.SetActive(true);
        CreateButton.gameObject.SetActive(false);
        CloseButton.gameObject.SetActive(false);

        foreach (Transform child in CraftItemsContent)
        {
            child.GetComponent<Toggle>().interactable = false;
        }

        CancelButton.GetComponentInChildren<Text>().text = UI_CraftableItem.Selected.ItemCreated.CreationAdverb + "... - Cancel";

        while (Time.time < endTime && gameObject.activeInHierarchy && !interrupted)
        {
            float delta = endTime - Time.time;

            // Progress is elapsed time over total time; with 10 s total and 4 s left, the slider
            // shows 0.6.
            progressSlider.value = 1f - (delta / UI_CraftableItem.Selected.ItemCreated.BaseConstructionTime);

            yield return new WaitForEndOfFrame();

            // A sqrMagnitude above 1 means the player has moved more than one unit from the start
            // position.
            if ((LocalPlayerMove.Instance.transform.position - position).sqrMagnitude > 1f)
            {
                interrupted = true;
                break;
            }

            foreach(var dependency in UI_CraftableItem.Selected.ItemCreated.Dependencies)
            {
                var realItem = CraftTree.Definitions[dependency.Type];

                if(InvManager.instance.ItemCount(realItem.PropLink) < dependency.Amount)
                {
                    interrupted = true;
                    // This break leaves only the inner foreach; the while condition then sees
                    // interrupted and exits.
                    break;
                }
            }

            foreach(var ability in UI_CraftableItem.Selected.ItemCreated.CreationRequirements)
            {
                if (!AbilityArea.HasAbility(ability))
                {
                    interrupted = true;
                    // As with ingredients, the while test ends the loop once this flag is set.
                    break;
                }
            }
        }

        // The item is granted only when no check set interrupted, which is the case when the loop
        // ended because endTime was reached.
        if (!interrupted)
        {
            string name = aa.instance.adjustName(UI_CraftableItem.Selected.ItemCreated.PropLink);

            // The new item is added before the ingredients are consumed, and all changes are saved
            // in one call afterward.
            InvManager.instance.addBackPackItem(name, null);

            foreach (var dependency in UI_CraftableItem.Selected.ItemCreated.Dependencies)
            {
                var realItem = CraftTree.Definitions[dependency.Type];
                InvManager.instance.ConsumeItems(realItem.PropLink, dependency.Amount);
            }

            InvManager.instance.savePlayerItems();
        }
        
        foreach (Transform child in CraftItemsContent)
        {
            child.GetComponent<Toggle>().interactable = true;
        }

        CancelButton.gameObject.SetActive(false);
        CreateButton.gameObject.SetActive(true);
        CloseButton.gameObject.SetActive(true);

        // Rebuilds the rows so that the counts and the Create button reflect the consumed
        // ingredients.
        UI_CraftableItem_OnSelectionChange(UI_CraftableItem.Selected);
    }
}
