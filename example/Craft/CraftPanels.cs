/*
 * Builds the craft and technologies screens inside the existing interface and wires their
 * displayers to the shared assets. AddCraftPanels looks up the pop-up and ad components already on
 * the UI root and creates a single item-description panel, which both screens share. CraftPanel
 * and TechPanel each add a displayer to their panel and fill its references. They then create
 * child buttons, texts, images and fixed-size grids of cells. Clicks are stored as persistent
 * UnityEvent listeners with their arguments, and game events drive the build timer through
 * listeners. RecipeCell and TechCard produce the cell prefabs handed to the displayers.
 */
using System.Collections.Generic;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The craft and technologies panels of the user interface (craft.md section 6, C1-C8, T1-T6): the recipe grid
    /// with its tabs, counter, details and components; the queue with its skip and ad buttons; the ready cells; the
    /// technology cards, the learn and build buttons, the timer panel and the build events' listeners. The pop-up
    /// (with its links to the queue and the technologies) and the HUD badge are the interface area's; the pop-up and
    /// the ad manager sit on the UI root.
    /// </summary>
    public partial class Prefabs
    {
        /// <summary>The craft tabs: RecipeType's item tables, in tab order.</summary>
        public static readonly string[] CraftTabs = { "Materials", "Tools", "Equipment", "Food" };

        /// <summary>
        /// Both panels receive the same description panel, created on backDeffInterface, so either
        /// screen uses that one object.
        /// </summary>
        partial void AddCraftPanels(InterfaceController ui)
        {
            GameObject root = ui.gameObject;
            // The pop-up and the ad manager are looked up, not added, so they must already be on
            // the UI root before this runs; the queue, skip and ad buttons below use them.
            PopUpController popUp = root.GetComponent<PopUpController>();
            AppodealManager ads = root.GetComponent<AppodealManager>();
            ShowDescriptionOfItem description = Description(ui.backDeffInterface.gameObject);
            CraftPanel(ui, popUp, ads, description);
            TechPanel(ui.technologiesPanel.gameObject, ads, description);
        }

        private void CraftPanel(InterfaceController ui, PopUpController popUp, AppodealManager ads, ShowDescriptionOfItem description)
        {
            Assets a = assets;
            GameObject panel = ui.CraftPannel.gameObject;
            CraftRecipesDisplayer craft = panel.AddComponent<CraftRecipesDisplayer>();
            // One RightTime component on the craft panel; the queue below is given this same
            // component rather than its own.
            craft.rightTime = panel.AddComponent<RightTime>();
            craft.atlases = a.atlases;
            craft.AllRecipes = a.recipesStorage;
            craft.localizationDictionary = a.localizationDictionary;
            craft.inventory = a.inventorySO;
            craft.storage = a.itemsStorage;
            craft.playerStatsSO = a.playerStatsSO;
            craft.craftControllerSO = a.craftQContrSO;
            craft.quests = a.questsController;
            craft.plot = a.plotQuestsSO;
            craft.showDescription = description;

            GameObject tabs = Make.Child(panel, "Tabs", typeof(RectTransform));
            for (int i = 0; i < CraftTabs.Length; i++)
                UnityEventTools.AddIntPersistentListener(Make.Button(tabs, CraftTabs[i] + "Tab").onClick, craft.LoadRecipesTable, i);
            craft.recipesContainer = Make.Child(panel, "Recipes", typeof(RectTransform)).transform;
            craft.recipePrefab = RecipeCell();
            craft.NoRecipe = EngineHost.CreatePrefab("NoRecipe", typeof(RectTransform), typeof(Image));

            GameObject details = Make.Child(panel, "Details", typeof(RectTransform));
            craft.DispRecipeImage = Make.Image(details, "Image");
            craft.DispRecipeText = Make.Text(details, "Name");
            craft.DescriptionText = Make.Text(details, "Description");
            craft.TimeText = Make.Text(details, "Time");
            GameObject stats = Make.Child(details, "Stats", typeof(RectTransform));
            // Six stat texts are created as children of the container; only the container is
            // handed to the displayer.
            for (int i = 0; i < 6; i++) Make.Text(stats, "Stat" + i);
            craft.StatsContainer = stats.transform;
            craft.ComponentsGrid = ComponentsGrid(details);
            craft.CraftButton = Make.Button(details, "CraftButton", craft.CraftSelectedObject);
            GameObject counter = Make.Child(details, "Counter", typeof(RectTransform));
            craft.CounterTransform = counter.transform;
            UnityEventTools.AddBoolPersistentListener(Make.Button(counter, "Minus").onClick, craft.UpdateCount, false);
            // The count text starts at 1. Minus calls UpdateCount(false), and Plus calls
            // UpdateCount(true).
            craft.CountToCraftText = Make.Text(counter, "Count", "1");
            UnityEventTools.AddBoolPersistentListener(Make.Button(counter, "Plus").onClick, craft.UpdateCount, true);

            // The queue: the current item with its timer, skip and ad buttons, then the waiting slots.
            GameObject queueObject = Make.Child(panel, "Queue", typeof(RectTransform), typeof(CraftQueueDisplayer));
            CraftQueueDisplayer queue = queueObject.GetComponent<CraftQueueDisplayer>();
            queue.craftQueue = a.craftQContrSO;
            queue.rightTime = craft.rightTime;
            queue.atlases = a.atlases;
            queue.popUpController = popUp;
            queue.secondsPerCoin = 10;
            queue.currentItem = Make.Image(queueObject, "CurrentItem");
            queue.timerText = Make.Text(queueObject, "Timer");
            queue.countText = Make.Text(queueObject, "Count");
            // The queue displayer keeps the skip button's transform and its Price text. The button
            // is given ShowPopUp, and the queue's pop-up is the one found on the UI root.
            Button skip = Make.Button(queueObject, "SkipButton", queue.ShowPopUp);
            queue.skipButton = skip.transform;
            queue.skipPriceText = Make.Text(skip.gameObject, "Price");
            Make.Button(queueObject, "AdButton", ads.CraftVideo);
            queue.PlayerCoins = Make.Text(queueObject, "PlayerCoins");
            // Refreshes the coin text through a listener on goldCoinEvent, which Make.Listener
            // adds to the queue object.
            Make.Listener(queueObject, a.goldCoinEvent, queue.DisplayPlayerCoins);
            GameObject slots = Make.Child(queueObject, "Slots", typeof(RectTransform));
            queue.queueContainer = slots.transform;
            // Four waiting slots, each with an item image, a cost notification and a lock. The
            // displayer is given only their container.
            for (int i = 0; i < 4; i++)
            {
                GameObject cell = Make.Child(slots, "Slot" + i, typeof(Image), typeof(ItemInCraftDisplayer));
                ItemInCraftDisplayer slot = cell.GetComponent<ItemInCraftDisplayer>();
                slot.ItemImage = Make.Image(cell, "Item");
                slot.notificationPanel = Make.Child(cell, "Notification", typeof(Image)).transform;
                slot.notificationText = Make.Text(slot.notificationPanel.gameObject, "Cost");
                slot.LockImageTransform = Make.Image(cell, "Lock").transform;
            }

            // The ready cells: a tap (PointerDown on the cell's touch area) moves the item into the inventory.
            GameObject ready = Make.Child(panel, "ReadyItems", typeof(RectTransform), typeof(ReadyItemsAfterCraft));
            ready.GetComponent<ReadyItemsAfterCraft>().craftQueue = a.craftQContrSO;
            // Five ready cells, each an inventory item view with a filled durability bar and a
            // count. Each also has a Touch child with an Image and an EventTrigger so it can
            // receive pointer events.
            for (int i = 0; i < 5; i++)
            {
                GameObject cell = Make.Child(ready, "Ready" + i, typeof(Image), typeof(BaseInventoryItemView));
                BaseInventoryItemView view = cell.GetComponent<BaseInventoryItemView>();
                view.Sprites = a.atlases;
                view.mainImage = Make.Image(cell, "Item");
                view.slider = Make.Child(cell, "Durability", typeof(RectTransform)).transform;
                Make.Image(view.slider.gameObject, "Fill").type = Image.Type.Filled;
                view.countText = Make.Text(cell, "Count");
                Make.Child(cell, "Touch", typeof(Image), typeof(EventTrigger));
            }
        }

        /// <summary>The recipe cell prefab of the grid.</summary>
        private GameObject RecipeCell()
        {
            // The background Image is the cell's own, and both background sprites are created by
            // name here.
            GameObject cell = EngineHost.CreatePrefab("Recipe", typeof(RectTransform), typeof(Image), typeof(RecipeDisplayer));
            RecipeDisplayer recipe = cell.GetComponent<RecipeDisplayer>();
            recipe.AvailableBackground = EngineHost.CreateSprite("recipe_available");
            recipe.UnavailableBackground = EngineHost.CreateSprite("recipe_unavailable");
            recipe.BackgroundImage = cell.GetComponent<Image>();
            recipe.MainImage = Make.Image(cell, "Item");
            recipe.Highlight = Make.Hidden(cell, "Highlight", typeof(Image));
            recipe.NotificationImage = Make.Image(cell, "Notification");
            recipe.notificationText = Make.Text(recipe.NotificationImage.gameObject, "Text");
            recipe.Lock = Make.Image(cell, "Lock");
            return cell;
        }

        /// <summary>Six component slots (components first, then required technologies), pressed and held for a description.</summary>
        private static Transform ComponentsGrid(GameObject parent)
        {
            // The slots are plain children of the returned transform, so a displayer holding only
            // the transform reaches them through it. Each caller gets its own grid of six.
            GameObject grid = Make.Child(parent, "Components", typeof(RectTransform));
            for (int i = 0; i < 6; i++)
            {
                GameObject cell = Make.Child(grid, "Component" + i, typeof(Image), typeof(CraftComponentDisplayer));
                CraftComponentDisplayer c = cell.GetComponent<CraftComponentDisplayer>();
                c.Background = cell.GetComponent<Image>();
                c.MainImage = Make.Image(cell, "Item");
                GameObject count = Make.Child(cell, "Count", typeof(RectTransform));
                c.CurrentCountText = Make.Text(count, "Current");
                c.MaxCount = Make.Text(count, "Max");
            }
            return grid.transform;
        }

        private ShowDescriptionOfItem Description(GameObject parent)
        {
            // The panel is made with Make.Hidden and linked to the items, the technologies tree
            // and the localization, so it can look up both items and technologies.
            GameObject panel = Make.Hidden(parent, "CraftDescription", typeof(RectTransform), typeof(Image), typeof(ShowDescriptionOfItem));
            ShowDescriptionOfItem d = panel.GetComponent<ShowDescriptionOfItem>();
            d.itemsStorage = assets.itemsStorage;
            d.technologiesTree = assets.technologiesTree;
            d.localizationDictionary = assets.localizationDictionary;
            d.nameText = Make.Text(panel, "Name");
            d.descriptionText = Make.Text(panel, "Description");
            d.statsText = Make.Text(panel, "Stats");
            return d;
        }

        private void TechPanel(GameObject panel, AppodealManager ads, ShowDescriptionOfItem description)
        {
            Assets a = assets;
            TechnologiesDisplay tech = panel.AddComponent<TechnologiesDisplay>();
            tech.playerStatsSO = a.playerStatsSO;
            tech.localizationDictionary = a.localizationDictionary;
            // A second RightTime on the technologies panel, separate from the craft panel's.
            tech.rightTime = panel.AddComponent<RightTime>();
            tech.atlases = a.atlases;
            tech.allRecipes = a.recipesStorage;
            tech.inventory = a.inventorySO;
            tech.storage = a.itemsStorage;
            tech.technologiesTree = a.technologiesTree;
            tech.plot = a.plotQuestsSO;
            tech.quests = a.questsController;
            tech.showDescription = description;

            GameObject scroll = Make.Child(panel, "Cards", typeof(RectTransform), typeof(ScrollRect));
            tech.scrollRect = scroll.GetComponent<ScrollRect>();
            tech.techContainer = Make.Child(scroll, "Content", typeof(RectTransform)).transform;
            tech.techPrefab = TechCard();
            tech.leftButton = Make.Button(panel, "LeftArrow");
            // The arrows call MoveScroll with false for left and true for right, stored as
            // persistent arguments.
            UnityEventTools.AddBoolPersistentListener(tech.leftButton.onClick, tech.MoveScroll, false);
            tech.rightButton = Make.Button(panel, "RightArrow");
            UnityEventTools.AddBoolPersistentListener(tech.rightButton.onClick, tech.MoveScroll, true);

            GameObject details = Make.Child(panel, "Details", typeof(RectTransform));
            tech.dispTechImage = Make.Image(details, "Image");
            tech.dispTechText = Make.Text(details, "Name");
            tech.descriptionText = Make.Text(details, "Description");
            tech.timeText = Make.Text(details, "Time");
            tech.techCoin = Make.Text(details, "TechCoinCost");
            tech.allStar = Stars(details, "Star");
            tech.buildStar = Stars(details, "BuildStar");
            tech.componentsGrid = ComponentsGrid(details);
            GameObject opens = Make.Child(details, "Opens", typeof(RectTransform));
            // Eight cells for what the selected technology opens, all under one container passed
            // to the displayer.
            for (int i = 0; i < 8; i++)
            {
                GameObject cell = Make.Child(opens, "Opens" + i, typeof(Image), typeof(OppenedItemDisplayer));
                OppenedItemDisplayer o = cell.GetComponent<OppenedItemDisplayer>();
                o.Background = cell.GetComponent<Image>();
                o.MainImage = Make.Image(cell, "Item");
            }
            tech.oppeningGrid = opens.transform;
            tech.learningButton = Make.Button(details, "LearnButton", tech.LearningSelectedObject);
            tech.buildButton = Make.Button(details, "BuildButton", tech.BuildSelectedObject);

            // The running build: its timer, gold and ad buttons.
            GameObject timer = Make.Hidden(panel, "TimerPanel", typeof(RectTransform), typeof(Image));
            // The timer panel, made with Make.Hidden, holds the running build's image, its timer
            // text and the gold and ad buttons. GoldButton is given ImmediatlyBuild and shows its
            // cost as a child text.
            tech.timerPanel = timer.transform;
            tech.currentBuildingTech = Make.Image(timer, "Technology");
            tech.timerText = Make.Text(timer, "Timer");
            Button gold = Make.Button(timer, "GoldButton", tech.ImmediatlyBuild);
            tech.goldCoinCost = Make.Text(gold.gameObject, "Cost");
            Make.Button(timer, "AdButton", ads.BuildingVideo);

            // The listeners live on the panel object itself. Over a build's life,
            // startBuildingEvent, buildingTimerEvent and endBuildingEvent call ShowTimerPanel,
            // ShowTimer and ReloadScreen in turn.
            Make.Listener(panel, a.startBuildingEvent, tech.ShowTimerPanel);
            Make.Listener(panel, a.buildingTimerEvent, tech.ShowTimer);
            Make.Listener(panel, a.endBuildingEvent, tech.ReloadScreen);
        }

        /// <summary>The technology card prefab: one branch's current technology with its stars.</summary>
        private GameObject TechCard()
        {
            // Like the recipe cell, the card creates its closed and open sprites by name and uses
            // its own Image as the back. Its star lists come from Stars with the same prefixes the
            // details panel uses.
            GameObject card = EngineHost.CreatePrefab("TechCard", typeof(RectTransform), typeof(Image), typeof(TechnologyDisplayer));
            TechnologyDisplayer t = card.GetComponent<TechnologyDisplayer>();
            t.backImage = card.GetComponent<Image>();
            t.closeSprite = EngineHost.CreateSprite("tech_card_closed");
            t.openSprite = EngineHost.CreateSprite("tech_card_open");
            t.localizationDictionary = assets.localizationDictionary;
            t.MainImage = Make.Image(card, "Technology");
            t.Highlight = Make.Hidden(card, "Highlight", typeof(Image));
            t.NotificationImage = Make.Image(card, "Notification");
            t.notificationText = Make.Text(t.NotificationImage.gameObject, "Text");
            t.lockImage = Make.Image(card, "Lock");
            t.allStarImages = Stars(card, "Star");
            t.buildStarImages = Stars(card, "BuildStar");
            return card;
        }

        /// <summary>One star per technology of the longest branch (four in the content).</summary>
        private static List<Image> Stars(GameObject parent, string name)
        {
            var stars = new List<Image>();
            // Always exactly four Images, named prefix plus index, e.g. BuildStar0 to BuildStar3,
            // returned in that order.
            for (int i = 0; i < 4; i++) stars.Add(Make.Image(parent, name + i));
            return stars;
        }
    }
}
