/*
 * Runs the crafting screen: it fills a grid with recipe cells for one recipe type, shows the
 * selected recipe's item, stats, components and required technologies, and queues crafts. Each
 * cell's click event leads back to DisplayRecipe, which redraws the detail panel and calls
 * SetCraftButton; the craft queue's change event also calls SetCraftButton. SelectedRecipe and
 * countToCraft are the shared state. Crafting, the count buttons and re-enabling all redraw by
 * asking the selected cell to raise its click again. Each craft raises onCraftEvent for the quest
 * and plot controllers.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;
using System.Timers;
using System;


public class CraftRecipesDisplayer : MonoBehaviour
{
    public Transform recipesContainer;
    public GameObject recipePrefab;
    public GameObject NoRecipe;

    public SpriteAtlasContainer atlases;
    public RecipesStorage AllRecipes;
    public LocalizationDictionary localizationDictionary;
    public InventorySO inventory;
    public ItemsStorage storage;
    public PlayerStatsSO playerStatsSO;
    public CraftQueueControllerSO craftControllerSO;

    public Text TimeText;
    public Image DispRecipeImage;
    public Text DispRecipeText;
    public Text DescriptionText;
    public Transform StatsContainer;
    public Transform ComponentsGrid;
    public ShowDescriptionOfItem showDescription;

    // Quests construction:
    public PlayerQuestsScriptableObject quests;
    public PlotQuestsSO plot;

    /// <summary>
    /// The player quests and plot controllers subscribe to this in Awake; it is raised once per
    /// queued craft with a CraftQuestEventArgs.
    /// </summary>
    public event EventHandler onCraftEvent;

    public RightTime rightTime;
    
    public Button CraftButton;

    public Text CountToCraftText;
    public Transform CounterTransform;

    [HideInInspector]
    public RecipeType displayList;

    private RecipeDisplayer SelectedRecipe;
    private List<CraftComponentDisplayer> componentsDisplays;
    private List<Text> StatsText;

    /// <summary>
    /// Number of crafts per press, kept between 1 and 10 by UpdateCount and reset to 1 whenever a
    /// non-stackable recipe is shown.
    /// </summary>
    private int countToCraft = 1;

    private void Awake()
    {
        // There is one display per component grid cell; cells are filled with components first and
        // technologies after, in that index order.
        componentsDisplays = ComponentsGrid.GetComponentsInChildren<CraftComponentDisplayer>().ToList();

        for (int i = 0; i < componentsDisplays.Count; i++)
        {
            componentsDisplays[i].showDescriptionEvent += ShowDescription;
        }

        // Re-evaluates the craft button on every queue change, because the queue's canCraft flag
        // is one of its conditions.
        craftControllerSO.queueController.OnQueueChanged += SetCraftButton;

        StatsText = StatsContainer.GetComponentsInChildren<Text>().ToList();

        onCraftEvent += quests.playerQuests.OnEventCall;
        onCraftEvent += plot.plotController.OnEventCall;

    }

    private void OnEnable()
    {
        // Redisplays through the cell so that counts and the button reflect inventory changes made
        // while the screen was hidden.
        if (SelectedRecipe != null)
        {
            SelectedRecipe.DisplayRecipe();
        }
        else
        {
            LoadRecipesTable(0);
        }
    }

    private void Start()
    {
        LayoutRebuilder.ForceRebuildLayoutImmediate(StatsContainer as RectTransform);
    }

    public int GetPlayerLevel()
    {
        return playerStatsSO.playerManager.currentPlayerStats.playerCurrentLevel;
    }

    public string GetLocalizedTextName(string str)
    {
        return localizationDictionary.GetLocalizedValueName(str, "not localized");
    }

    public void LoadRecipesTable(int id)
    {
        RecipeType table = (RecipeType)id;

        CearTable();
        // The old cells go with the table, the selected one too.
        SelectedRecipe = null;
        storage.LoadData();
        AllRecipes.LoadData();

        // Keeps only recipes of the chosen type, lowest level first, so cell 0, which becomes the
        // selection, holds the lowest-level recipe.
        List<CraftRecipe> tableRecipes = AllRecipes.Recipes.Where(someRecipe => someRecipe.recipeType == table).OrderBy(rec => rec.Level).ToList();

        // The grid has at least 15 cells and is padded up to a multiple of 5 with NoRecipe
        // placeholders: 7 recipes give 15 cells with 8 placeholders, and 17 recipes give 20 cells.
        int lenght = tableRecipes.Count < 15 ? 15 : tableRecipes.Count;

        while (lenght % 5 != 0)
        {
            lenght++;
        }

        for (int i = 0; i < lenght; i++)
        {
            if (i < tableRecipes.Count)
            {
                RecipeDisplayer RecipeDisplayer = Instantiate(recipePrefab, recipesContainer).GetComponent<RecipeDisplayer>();

                RecipeDisplayer.clickEvent += DisplayRecipe;
                RecipeDisplayer.getPlayerLevel += GetPlayerLevel;
                RecipeDisplayer.getLocalizedText += GetLocalizedTextName;

                RecipeDisplayer.SetRecipe(tableRecipes[i]);
                // This is called by hand because the OnEnable that Unity ran at Instantiate came
                // before SetRecipe and drew nothing.
                RecipeDisplayer.OnEnable();

                // Technology recipes take their icon from the technology atlas by ItemID; other
                // recipes look up the item name in storage, and First throws if no item has that
                // Id.
                if (RecipeDisplayer.recipe.recipeType == RecipeType.Technology)
                {
                    RecipeDisplayer.MainImage.sprite = atlases.GetTechnologySpriteById(RecipeDisplayer.recipe.ItemID);
                }
                else {
                    RecipeDisplayer.MainImage.sprite = atlases.GetSpriteByName(storage.Items.Where(someItem => someItem.Id == RecipeDisplayer.recipe.ItemID).First().Name);
                }
                if (i == 0)
                {
                    SelectedRecipe = RecipeDisplayer;
                    // Selecting cell 0 right away fills the detail panel, since DisplayRecipe
                    // raises the click event that draws it.
                    SelectedRecipe.DisplayRecipe();
                    SelectedRecipe.HighlightObject();
                }
            }
            else {
                Instantiate(NoRecipe, recipesContainer);
            }
        }    
    }

    public void CearTable()
    {
        for (int i = 0; i < recipesContainer.childCount; i++)
        {
            // Destroy waits until the end of the frame, so childCount does not shrink during the
            // loop and every child is removed.
            Destroy(recipesContainer.GetChild(i).gameObject);
        }
    }
    
    public void DisplayRecipe(object sender, EventArgs args)
    {
        RecipeDisplayer recipeDisp = sender as RecipeDisplayer;
        // Only a change of cell moves the highlight; a repeat click on the same cell still redraws
        // the panel.
        if (SelectedRecipe != recipeDisp)
        {
            if (SelectedRecipe != null)
            {
                SelectedRecipe.DehighlightObject();
            }
            SelectedRecipe = recipeDisp;
            SelectedRecipe.HighlightObject();
        }

        // The count stepper is shown only for stackable recipes. Other recipes are forced back to
        // one craft, so their time and component needs are never multiplied.
        if(SelectedRecipe.recipe.GetType() == typeof(StackableRecipe))
        {
            CounterTransform.gameObject.SetActive(true);
        }
        else
        {
            countToCraft = 1;
            CountToCraftText.text = countToCraft.ToString();
            CounterTransform.gameObject.SetActive(false);
        }


        DispRecipeImage.sprite = recipeDisp.MainImage.sprite;

        storage.LoadData();
        BaseItemInfo itemInfo = storage.Items.Where(someItem => someItem.Id == recipeDisp.recipe.ItemID).First();

        DispRecipeText.text = localizationDictionary.GetLocalizedValueName(itemInfo.Name, "not localized");
        DescriptionText.text = localizationDictionary.GetLocalizedValueDescription(itemInfo.Name, "not localized");
        // Time scales with the count: a CraftTime of 30 at count 3 is passed to rightTime as 90.
        TimeText.text = rightTime.ToReadableString(recipeDisp.recipe.CraftTime * countToCraft);

        // Ammo and resources show only their per-craft stack size, so their recipe must be a
        // StackableRecipe for the cast below.
        if (itemInfo.InventorySlotType == InventorySlotType.Ammo || itemInfo.InventorySlotType == InventorySlotType.Resource)
        {
            for (int i = 0; i < StatsText.Count; i++)
            {
                StatsText[i].text = string.Empty;
            }

            StatsText[0].text = localizationDictionary.GetLocalizedValueName("_craft_in_stack", "not localized") + ":";
            StatsText[1].text = ((StackableRecipe)SelectedRecipe.recipe).InStack.ToString();
        }
        else
        {
            // GetStats yields label, value, label, value and so on. Even slots get a localized
            // label with a colon, odd slots get the raw value, and texts past the end are cleared.
            string[] stats = itemInfo.GetStats();

            for (int i = 0; i < StatsText.Count; i++)
            {
                if (i < stats.Length)
                {
                    if (i % 2 == 0)
                    {
                        StatsText[i].text = localizationDictionary.GetLocalizedValueName(stats[i], "not localized") + ":";
                    }
                    else
                    {
                        StatsText[i].text = stats[i];
                    }
                }
                else
                {
                    StatsText[i].text = string.Empty;
                }
            }
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(StatsContainer as RectTransform);

        SetCraftButton();

        List<bool> technologyAvailable = new List<bool>();
        for (int i = 0; i < SelectedRecipe.recipe.TechnologiesIDs.Count; i++)
        {
            technologyAvailable.Add(playerStatsSO.IsBuild(SelectedRecipe.recipe.TechnologiesIDs[i]));
        }

        List<int> InventoryElementsCount = inventory.inventory.GetItemsCount(SelectedRecipe.recipe.Components);

        // Cells run components first, then technologies, then hidden ones. With 2 components, 1
        // technology and 6 cells, cells 0-1 show components, cell 2 shows the technology and cells
        // 3-5 are deactivated.
        for(int i = 0; i < componentsDisplays.Count; i++)
        {
            if(i < recipeDisp.recipe.Components.Count)
            {
                componentsDisplays[i].Activate();
                componentsDisplays[i].SetItem(atlases.GetItemSpriteById(recipeDisp.recipe.Components[i].id), InventoryElementsCount[i], recipeDisp.recipe.Components[i].neededCount * countToCraft );
            }
            else if(i - recipeDisp.recipe.Components.Count < recipeDisp.recipe.TechnologiesIDs.Count) {

                componentsDisplays[i].Activate();
                componentsDisplays[i].SetItem(atlases.GetTechnologySpriteById(recipeDisp.recipe.TechnologiesIDs[i - recipeDisp.recipe.Components.Count]), technologyAvailable[i - recipeDisp.recipe.Components.Count] ? 1 : 0, 1);
            }
            else
            {
                componentsDisplays[i].Deactivate();
            }
        }
    }

    /// <summary>
    /// Enables crafting only when every component is held at neededCount times countToCraft, every
    /// required technology is built, the player's level reaches the recipe level and the queue
    /// reports canCraft.
    /// </summary>
    public void SetCraftButton()
    {
        List<int> InventoryElementsCount = inventory.inventory.GetItemsCount(SelectedRecipe.recipe.Components);

        bool isComponentsIsEnough = true;

        // Stops at the first short component; for example, needing 4 per craft at count 3 requires
        // 12 held.
        for (int i = 0; i < InventoryElementsCount.Count; i++)
        {
            if (InventoryElementsCount[i] < SelectedRecipe.recipe.Components[i].neededCount * countToCraft)
            {
                isComponentsIsEnough = false;
                break;
            }
        }

        List<bool> technologyAvailable = new List<bool>();
        for (int i = 0; i < SelectedRecipe.recipe.TechnologiesIDs.Count; i++)
        {
            technologyAvailable.Add(playerStatsSO.IsBuild(SelectedRecipe.recipe.TechnologiesIDs[i]));
        }

        CraftButton.interactable = isComponentsIsEnough && technologyAvailable.All(b => b==true) && GetPlayerLevel() >= SelectedRecipe.recipe.Level && craftControllerSO.queueController.canCraft;
    }

    public void CraftSelectedObject()
    {
        if (SelectedRecipe == null) return;

        inventory.inventory.UseItemsForCraft(SelectedRecipe.recipe.Components, countToCraft);

        SelectedRecipe.DisplayRecipe();

        InventorySlot readySlot = new InventorySlot();
        // stackCount turns the yield back into crafts for the time: CraftTime 10, InStack 5 and
        // count 3 give a CurrentCount of 15 and a queued time of 10 * 15 / 5 = 30.
        int stackCount = 1;
        if (SelectedRecipe.recipe.GetType() == typeof(StackableRecipe))
        {
            stackCount = ((StackableRecipe)SelectedRecipe.recipe).InStack;
            readySlot.CurrentCount = countToCraft * ((StackableRecipe)SelectedRecipe.recipe).InStack;
        }
        else
        {
            readySlot.CurrentCount = 1;
        }

        readySlot.ItemInfo = storage.Items.FirstOrDefault(CraftedItem => CraftedItem.Id == SelectedRecipe.recipe.ItemID);

        // Armor (any bit shared with Inventory.Armor) and weapons start at full durability, which
        // requires their item info to be an EquipmentItemInfo; everything else gets 1.
        if (((readySlot.ItemInfo.InventorySlotType & Inventory.Armor) != 0) || (readySlot.ItemInfo.InventorySlotType == InventorySlotType.Weapon))
        {
            readySlot.currentDurability = ((EquipmentItemInfo)readySlot.ItemInfo).maxDurability;
        }
        else
        {
            readySlot.currentDurability = 1;
        }

        // The (int) cast applies to CraftTime alone, so a fractional craft time is cut down before
        // multiplying, and integer division by stackCount follows.
        craftControllerSO.queueController.AddToCraft(readySlot.ItemID, (int)SelectedRecipe.recipe.CraftTime * readySlot.CurrentCount / stackCount, readySlot.CurrentCount);

        onCraftEvent(this, new CraftQuestEventArgs(readySlot.CurrentCount, QuestType.Craft, readySlot.ItemID));

    }

    /// <summary>
    /// Steps countToCraft within 1 to 10, then redraws so the time, component needs and button
    /// follow the new count.
    /// </summary>
    public void UpdateCount(bool Positive)
    {
      if (SelectedRecipe == null) return;
            

        if(Positive)
        {
            if (countToCraft<10)
            {
                countToCraft++;
            }
        }
        else
        {
            if (countToCraft > 1)
            {
                countToCraft--;
            }
        }
        CountToCraftText.text = countToCraft.ToString();
        SelectedRecipe.DisplayRecipe();
    }

    /// <summary>
    /// Maps a component cell's index the same way the grid fills: below componentCount it is a
    /// component, and below componentCount plus techCount it is a technology. Beyond that, or on an
    /// inactive event, the description hides.
    /// </summary>
    public void ShowDescription(object sender, EventArgs args)
    {
        ComponentDescriptionEventArgs myArgs = args as ComponentDescriptionEventArgs;
        int index = myArgs.index;

        CraftComponentDisplayer craftDis = sender as CraftComponentDisplayer;

        CraftRecipe craftInfo = SelectedRecipe.recipe;

        int techCount = craftInfo.TechnologiesIDs.Count;
        int componentCount = craftInfo.Components.Count;
        int allCount = techCount + componentCount;

        if (index >= allCount || !myArgs.active)
        {
            showDescription.HideDescription();
            return;
        }

        if (index < componentCount)
        {
            showDescription.ShowItemDescription(craftInfo.Components[index].id, craftDis.transform.position);
        }
        else
        {
            showDescription.ShowTechnologyDescription(craftInfo.TechnologiesIDs[index - componentCount], craftDis.transform.position);
        }
    }
}
