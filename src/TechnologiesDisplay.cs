/*
 * Builds the technology screen: for each technology type it picks the one recipe the player should
 * act on next, spawns a card for it with its star counts, and fills the detail panel, component
 * slots and unlocked-items row when a card is clicked. Learning spends tech coins and raises an
 * event to the plot and quest listeners, while building starts a timed build and consumes
 * components. Both actions rebuild the table, and the selected type is kept across rebuilds so the
 * same branch stays chosen. While a build is running, the timer panel is shown over the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TechnologiesDisplay : MonoBehaviour
{
    [Tooltip("SO with all plater stats")]
    public PlayerStatsSO playerStatsSO;

    public LocalizationDictionary localizationDictionary;
    public RightTime rightTime;
    public Transform techContainer;
    public GameObject techPrefab;
    public SpriteAtlasContainer atlases;

    public RecipesStorage allRecipes;

    public InventorySO inventory;
    public ItemsStorage storage;
    public TechnologiesTree technologiesTree;
    public Text timeText;
    public Text techCoin;

    public Image dispTechImage;
    public Text dispTechText;
    public Text descriptionText;

    public Transform componentsGrid;
    public Transform oppeningGrid;

    public Button buildButton;
    public Button learningButton;

    //Два массива со звёздочками, что означают нужно ли будет строить предметы чтобы получить технологию, или же достаточно только её изучить
    public List<Image> allStar;
    public List<Image> buildStar;

    public Transform timerPanel;
    public Text timerText;
    public Image currentBuildingTech;
    public Text goldCoinCost;
    public ShowDescriptionOfItem showDescription;

    public PlotQuestsSO plot;
    public PlayerQuestsScriptableObject quests;
    /// <summary>
    /// Gold price for finishing the current build at once; ShowTimer sets it, and ImmediatlyBuild
    /// and ImmediatlyBuildConfirmed read it, so ShowTimer must run first.
    /// </summary>
    private int goldCost;

    /// <summary>
    /// Type of the last clicked card; after each rebuild, LoadRecipesTable reselects the card of
    /// this type, starting with Home.
    /// </summary>
    TechnologyType selected = TechnologyType.Home;
    public ScrollRect scrollRect;
    public Button leftButton;
    public Button rightButton;

    /// <summary>
    /// Highlighted card whose recipe the learn, build and description handlers act on.
    /// </summary>
    private TechnologyDisplayer selectedTech;
    private List<CraftComponentDisplayer> componentsDisplays;
    private List<OppenedItemDisplayer> oppenedItemDisplayers;
    /// <summary>
    /// Awake subscribes the plot controller and player quests to this event, and
    /// LearningSelectedObject raises it.
    /// </summary>
    private event EventHandler OnLearnOrBuildEvent;

    /// <summary>
    /// Subscribes the plot and quest handlers, then collects the fixed component and unlocked-item
    /// slots once and wires each one's description event. From here the slot counts stay fixed, and
    /// DisplayRecipe fills or hides the slots by index.
    /// </summary>
    private void Awake()
    {
        OnLearnOrBuildEvent += plot.plotController.OnEventCall;
        OnLearnOrBuildEvent += quests.playerQuests.OnEventCall;

        componentsDisplays = componentsGrid.GetComponentsInChildren<CraftComponentDisplayer>().ToList();

        for (int i = 0; i < componentsDisplays.Count; i++)
        {
            componentsDisplays[i].showDescriptionEvent += ShowDesctiption;
        }

        oppenedItemDisplayers = oppeningGrid.GetComponentsInChildren<OppenedItemDisplayer>().ToList();

        for (int i = 0; i < oppenedItemDisplayers.Count; i++)
        {
            oppenedItemDisplayers[i].showDescriptionEvent += ShowOpeningItemDescription;
        }
    }

    /// <summary>
    /// Disables each scroll arrow once the list reaches that end, with a 0.01 margin inside the 0
    /// to 1 normalized range.
    /// </summary>
    private void FixedUpdate()
    {
        if (scrollRect.horizontalNormalizedPosition < 0.01f)
        {
            leftButton.interactable = false;
        }
        else
        {
            leftButton.interactable = true;
        }

        if (scrollRect.horizontalNormalizedPosition > 0.99f)
        {
            rightButton.interactable = false;
        }
        else
        {
            rightButton.interactable = true;
        }
    }

    /// <summary>
    /// During a build, the timer panel is shown over the freshly loaded table; otherwise
    /// ReloadScreen also hides that panel.
    /// </summary>
    public void OnEnable()
    {
        LoadRecipesTable();

        if (playerStatsSO.playerTechnologies.playerTechnologies.inBuilding)
        {
            ShowTimerPanel();
        }
        else
        {
            ReloadScreen();
        }
    }

    /// <summary>
    /// Handed to every card as its getPlayerLevel delegate, so the card can lock recipes above the
    /// player's level.
    /// </summary>
    public int GetPlayerLevel()
    {
        return playerStatsSO.playerManager.currentPlayerStats.playerCurrentLevel;
    }

    /// <summary>
    /// Clears the container, then for each technology type picks the first technology not yet
    /// Built, or the last one if all are built, and spawns one card for it with its branch size and
    /// built-star count.
    /// </summary>
    public void LoadRecipesTable()
    {
        CearTable();

        storage.LoadData();

        // Each technology in the tree needs a Technology recipe with a matching ItemID, or First
        // throws.
        List<CraftRecipe> allTechRecipes = allRecipes.Recipes.Where(someRecipe => someRecipe.recipeType == RecipeType.Technology).ToList();
        List<CraftRecipe> onlyActualTech = new List<CraftRecipe>();
        List<int> allTechCount = new List<int>();
        List<int> allBuildTechCount = new List<int>();

        // Lists filled in this loop stay index-aligned with onlyActualTech: every type with
        // technologies adds exactly one recipe, and a type with none adds nothing.
        foreach (TechnologyType type in Enum.GetValues(typeof(TechnologyType)))
        {
            // The tree's list order within a type is treated as branch order, and the last entry
            // listed supplies lastIDinThisType.
            List<Technology> technologiesOneType = technologiesTree.technologies.Where(someTech => someTech.technologyType == type).ToList();
            if (technologiesOneType.Count == 0) continue;
            int lastIDinThisType = 0;
            List<CraftRecipe> allTechRecipesOneType = new List<CraftRecipe>();

            foreach (Technology technology in technologiesOneType)
            {
                CraftRecipe findedRecipe = allTechRecipes.First(someRecipe => someRecipe.ItemID == technology.id);
                allTechRecipesOneType.Add(findedRecipe);
                lastIDinThisType = findedRecipe.ItemID;
            }

            // Branch size becomes the number of outline stars on the card.
            allTechCount.Add(technologiesOneType.Count);
            int buildCounter = 0;

            // Walks the branch in order and stops at the first technology not yet Built, or at the
            // last one; that recipe becomes the branch's card.
            foreach (var tech in allTechRecipesOneType)
            {
                // Every recipe in the branch needs a matching entry in the player's technology
                // list.
                CurrentPlayerTechnology techState = playerStatsSO.playerTechnologies.playerTechnologies.playerTechList.First(someTech => someTech.id == tech.ItemID);
                if (techState.id == lastIDinThisType)
                {
                    //Последняя изученная технология, высвечиваем последнюю звезду сборки
                    if (techState.technologyState < TechnologyState.Built)
                    {
                        // Last in the branch and still unbuilt: a branch of 4 fills 3 stars; once
                        // it is built, all 4.
                        buildCounter = technologiesOneType.Count - 1;
                    }
                    else
                    {
                        buildCounter = technologiesOneType.Count;
                    }
                    onlyActualTech.Add(tech);
                    break;
                }
                else if (techState.technologyState < TechnologyState.Built)
                {
                    //Если это не последняя технология в ветке, и она не построенна, то зажигаются все звёзды до неё, и она добавляется в лист       
                    int buildLvl = technologiesTree.technologies.First(someTech => someTech.id == techState.id).level;
                    // Filled stars are the unbuilt technology's tree level minus one, so an
                    // unbuilt level 3 technology fills two.
                    buildCounter = buildLvl - 1;
                    onlyActualTech.Add(tech);
                    break;
                }
            }

            allBuildTechCount.Add(buildCounter);
        }

        // From here, only the one chosen recipe per type is displayed.
        allTechRecipes = onlyActualTech;

        for (int i = 0; i < allTechRecipes.Count; i++)
        {
            // Stars, delegates and recipe are set on the card before its OnEnable is called by
            // hand below, because OnEnable reads all of them.
            TechnologyDisplayer recipeDisplayer = Instantiate(techPrefab, techContainer).GetComponent<TechnologyDisplayer>();
            recipeDisplayer.allStar = allTechCount[i];
            recipeDisplayer.buildStar = allBuildTechCount[i];
            recipeDisplayer.clickEvent += DisplayRecipe;
            recipeDisplayer.getPlayerLevel += GetPlayerLevel;

            recipeDisplayer.recipe = allTechRecipes[i];
            if (recipeDisplayer.recipe.recipeType == RecipeType.Technology)
            {
                recipeDisplayer.MainImage.sprite = atlases.GetTechnologySpriteById(recipeDisplayer.recipe.ItemID);
            }
            else
            {
                recipeDisplayer.MainImage.sprite = atlases.GetSpriteByName(storage.Items.First(someItem => someItem.Id == recipeDisplayer.recipe.ItemID).Name);
            }

            // Re-runs the card's setup now that its recipe, stars and level delegate are assigned.
            recipeDisplayer.OnEnable();
            // The card matching the remembered type is made selectedTech before its click path
            // runs, so DisplayRecipe sees no change of selection and just refills the detail
            // panel.
            if (selected == technologiesTree.technologies.First(someTech => someTech.id == recipeDisplayer.recipe.ItemID).technologyType)
            {
                selectedTech = recipeDisplayer;
                selectedTech.DisplayRecipe();
                selectedTech.HighlightObject();
            }
        }
    }

    /// <summary>
    /// Destroy only takes effect at the end of the frame, so childCount stays the same during the
    /// loop and every existing child is removed.
    /// </summary>
    public void CearTable()
    {
        for (int i = 0; i < techContainer.childCount; i++)
        {
            Destroy(techContainer.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Click handler for a card: moves the highlight, records the card's type, then fills the name,
    /// description, build time, coin cost, stars, button states, component slots and unlocked items
    /// from the tree entry and the inventory.
    /// </summary>
    public void DisplayRecipe(object sender, EventArgs args)
    {
        TechnologyDisplayer recipeDisp = sender as TechnologyDisplayer;

        if (selectedTech != recipeDisp)
        {
            if (selectedTech != null)
            {
                selectedTech.DehighlightObject();
            }
            selectedTech = recipeDisp;
            selectedTech.HighlightObject();
        }

        selected = technologiesTree.technologies.First(someTech => someTech.id == selectedTech.recipe.ItemID).technologyType;
        Technology tech = technologiesTree.technologies.First(someTech => someTech.id == selectedTech.recipe.ItemID);
        dispTechImage.sprite = recipeDisp.MainImage.sprite;

        storage.LoadData();

        Technology dispTech = technologiesTree.technologies.First(someItem => someItem.id == recipeDisp.recipe.ItemID);
        dispTechText.text = localizationDictionary.GetLocalizedValueName(dispTech.name, "not localized");
        descriptionText.text = localizationDictionary.GetLocalizedValueDescription(dispTech.name, "not localized");
        timeText.text = rightTime.ToReadableString(tech.timeToBuild);
        techCoin.text = technologiesTree.technologies.First(someItem => someItem.id == recipeDisp.recipe.ItemID).coinCost.ToString();

        //Отключаем все звёзды
        for (int i = 0; i < buildStar.Count; i++)
        {
            buildStar[i].gameObject.SetActive(false);
            allStar[i].gameObject.SetActive(false);
        }

        //Включаем только необходимое количество звёзд
        for (int i = 0; i < recipeDisp.buildStar; i++)
        {
            buildStar[i].gameObject.SetActive(true);
        }

        for (int i = 0; i < recipeDisp.allStar; i++)
        {
            allStar[i].gameObject.SetActive(true);
        }

        // countState lines up with recipe.Components, and the build is affordable only if each
        // held count reaches its need; holding 3 of 5 needed disables Build.
        List<int> countState = inventory.inventory.GetItemsCount(recipeDisp.recipe.Components);
        bool available = true;

        for (int i = 0; i < countState.Count; i++)
        {
            if (countState[i] < recipeDisp.recipe.Components[i].neededCount)
            {
                available = false;
                break;
            }
        }

        // One flag per required technology; with no requirements the list is empty and All() is
        // true.
        List<bool> techsBuilded = new List<bool>();
        for (int i = 0; i < recipeDisp.recipe.TechnologiesIDs.Count; i++)
        {
            techsBuilded.Add(playerStatsSO.IsBuild(recipeDisp.recipe.TechnologiesIDs[i]));
        }

        buildButton.interactable = false;
        learningButton.interactable = false;

        // Learning opens while the technology is below Studied and the player meets the recipe
        // level. Building also needs the components, all required technologies built, the
        // technology learned and no build already running.
        learningButton.interactable = playerStatsSO.TechnologyState(selectedTech.recipe.ItemID) < TechnologyState.Studied && !(playerStatsSO.playerManager.currentPlayerStats.playerCurrentLevel < recipeDisp.recipe.Level);

        buildButton.interactable = available && techsBuilded.All(b => b == true) && playerStatsSO.playerManager.currentPlayerStats.playerCurrentLevel >= recipeDisp.recipe.Level && playerStatsSO.IsLearned(recipeDisp.recipe.ItemID) && !playerStatsSO.PlayerInBuilding();


        //Setting item component
        for (int i = 0; i < componentsDisplays.Count; i++)
        {
            if (i < recipeDisp.recipe.Components.Count)
            {
                componentsDisplays[i].Activate();
                Sprite sprite = atlases.GetItemSpriteById(recipeDisp.recipe.Components[i].id);
                componentsDisplays[i].SetItem(sprite, countState[i], recipeDisp.recipe.Components[i].neededCount);
            }
            else if ((i - recipeDisp.recipe.Components.Count) < recipeDisp.recipe.TechnologiesIDs.Count)
            {
                componentsDisplays[i].Activate();
                Sprite sprite = atlases.GetTechnologySpriteById(recipeDisp.recipe.TechnologiesIDs[i - recipeDisp.recipe.Components.Count]);
                componentsDisplays[i].SetItem(sprite, techsBuilded[i - recipeDisp.recipe.Components.Count] ? 1 : 0, 1);
            }
            else
            {
                componentsDisplays[i].Deactivate();
            }
        }

        // Unlocked items fill the slots in order, and any slots left over are hidden.
        for (int i = 0; i < oppenedItemDisplayers.Count; i++)
        {
            List<int> oppenedItems = technologiesTree.technologies.First(someItem => someItem.id == recipeDisp.recipe.ItemID).oppenedItems;
            if (i < oppenedItems.Count)
            {
                oppenedItemDisplayers[i].Activate();
                Sprite sprite = atlases.GetItemSpriteById(oppenedItems[i]);
                oppenedItemDisplayers[i].SetItem(sprite);
            }
            else
            {
                oppenedItemDisplayers[i].Deactivate();
            }
        }

    }


    /// <summary>
    /// Starts the build, takes one set of components, and rebuilds the table so the buttons show
    /// that a build is running.
    /// </summary>
    public void BuildSelectedObject()
    {
        playerStatsSO.StartBuild(selectedTech.recipe.ItemID);
        inventory.inventory.UseItemsForCraft(selectedTech.recipe.Components, 1);
        LoadRecipesTable();
    }

    /// <summary>
    /// If tech coins cover the cost, it learns the technology, deducts the coins, sends a Learn
    /// quest event with count 1 and the technology id, then rebuilds the table. Otherwise it calls
    /// the parent popup controller's AddTechCoin.
    /// </summary>
    public void LearningSelectedObject()
    {
        if (playerStatsSO.playerManager.currentPlayerStats.techCoin >= technologiesTree.technologies.First(someItem => someItem.id == selectedTech.recipe.ItemID).coinCost)
        {
            playerStatsSO.LearnTechnology(selectedTech.recipe.ItemID);
            playerStatsSO.ChangeTechCoin(-1 * technologiesTree.technologies.First(someItem => someItem.id == selectedTech.recipe.ItemID).coinCost);
            OnLearnOrBuildEvent(this, new TechQuestEventArgs(1, QuestType.Learn, selectedTech.recipe.ItemID));

            LoadRecipesTable();
        }
        else
        {
            transform.GetComponentInParent<PopUpController>().AddTechCoin();
        }

    }

    /// <summary>
    /// Shows the sprite of the technology currently being built.
    /// </summary>
    public void ShowTimerPanel()
    {
        currentBuildingTech.sprite = atlases.GetTechnologySpriteById(playerStatsSO.playerTechnologies.playerTechnologies.idCurrentBuildingTech);
        timerPanel.gameObject.SetActive(true);
    }

    /// <summary>
    /// Gold price is the remaining build time divided by 6, truncated, with a minimum of 1: 45
    /// gives 7, and 4 gives 1.
    /// </summary>
    public void ShowTimer()
    {
        timerText.text = rightTime.ToReadableString(playerStatsSO.playerTechnologies.timeToBuild);
        goldCost = (int)(playerStatsSO.playerTechnologies.timeToBuild / 6f);
        if (goldCost < 1) { goldCost = 1; }
        goldCoinCost.text = goldCost.ToString();
    }

    /// <summary>
    /// Passes the price computed by ShowTimer to the parent popup controller's Build.
    /// </summary>
    public void ImmediatlyBuild()
    {
        GetComponentInParent<PopUpController>().Build(goldCost);
    }

    /// <summary>
    /// Charges goldCost and ends the current build for the technology id recorded as in building.
    /// </summary>
    public void ImmediatlyBuildConfirmed()
    {
        playerStatsSO.ChangeGoldCoin(-1 * goldCost);
        playerStatsSO.playerTechnologies.EndBuildStudied(playerStatsSO.playerTechnologies.playerTechnologies.idCurrentBuildingTech);
    }


    public void ReloadScreen()
    {
        LoadRecipesTable();
        timerPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each press moves the list by a tenth of the normalized scroll range.
    /// </summary>
    public void MoveScroll(bool right)
    {
        if (right)
        {
            scrollRect.horizontalNormalizedPosition += 0.1f;
        }
        else
        {
            scrollRect.horizontalNormalizedPosition -= 0.1f;
        }
    }

    /// <summary>
    /// Maps the slot index the same way DisplayRecipe lays out slots. Indexes below
    /// Components.Count describe items, and the next TechnologiesIDs.Count describe technologies.
    /// With 2 components, index 3 shows technology 1; higher indexes, or an inactive event, hide
    /// the description.
    /// </summary>
    public void ShowDesctiption(object sender, EventArgs args)
    {
        var myArgs = args as ComponentDescriptionEventArgs;
        int index = myArgs.index;

        var sendinItemDisplayer = sender as CraftComponentDisplayer;

        CraftRecipe recipe = selectedTech.recipe;
        var totalCount = recipe.TechnologiesIDs.Count + recipe.Components.Count;
        if (index < totalCount && myArgs.active)
        {
            if (index < recipe.Components.Count)
            {
                showDescription.ShowItemDescription(recipe.Components[index].id, sendinItemDisplayer.transform.position);
                return;
            }
            int techIndex = index - recipe.Components.Count;
            showDescription.ShowTechnologyDescription(recipe.TechnologiesIDs[techIndex], sendinItemDisplayer.transform.position);
        }
        else
        {
            showDescription.HideDescription();
        }

    }

    /// <summary>
    /// Slot index maps straight to the selected technology's unlocked items; empty slots or an
    /// inactive event hide the description.
    /// </summary>
    public void ShowOpeningItemDescription(object sender, EventArgs args)
    {
        var myArgs = args as ComponentDescriptionEventArgs;
        int index = myArgs.index;

        var sendinItemDisplayer = sender as OppenedItemDisplayer;

        List<int> allOppenings = technologiesTree.technologies.First(someItem => someItem.id == selectedTech.recipe.ItemID).oppenedItems;
        var oppeningsCount = allOppenings.Count;
        if (index < oppeningsCount && myArgs.active)
        {
            showDescription.ShowItemDescription(allOppenings[index], sendinItemDisplayer.transform.position);
        }
        else
        {
            showDescription.HideDescription();
        }
    }
}
