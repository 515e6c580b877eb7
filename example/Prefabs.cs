/*
 * Builds the player, interface and blood prefab hierarchies once, in the constructor, and wires
 * their components to the shared objects held by Assets. An event asset given to a player
 * component is the same object the interface or overlay listens to, and that is how the prefabs
 * reach each other. Player() adds all its components in one CreatePrefab call, builds both
 * gendered models, then fills the components in turn, linking later ones to earlier ones.
 * UserInterface() lays out the canvas panels and routes asset events to InterfaceController
 * methods, and Blood() builds the damage overlay. Each builder ends by calling the area hooks
 * declared at the bottom.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The prefabs GameManager spawns: the player, the user interface and the blood overlay, as
    /// EngineHost.CreatePrefab hierarchies. Components are in the order the code needs (PlayerManager
    /// first: analysis/*.md section 6). Later areas add their components and panels from their own
    /// files through the Add* hooks (partial class); the hooks run after the parts built here.
    /// </summary>
    public partial class Prefabs
    {
        /// <summary>Weapon and armour names of the content: the models the Inventory shows by name.</summary>
        public static readonly string[] WearableModels =
        {
            "Stone_Axe", "Iron_Pickaxe", "Stone_Hoe", "Bow", "Iron_Axe", "Iron_Hoe", "Stone_Pickaxe", "Wooden_Sword",
            "Straw_Hat", "Leather_Shirt", "Leather_Pants", "Leather_Boots"
        };

        /// <summary>
        /// The Assets instance every builder reads; the constructor assigns it before any builder
        /// runs.
        /// </summary>
        public readonly Assets assets;
        /// <summary>
        /// Filled once by the constructor; the builders are public, so calling one again creates a
        /// further, separate hierarchy rather than returning these.
        /// </summary>
        public readonly GameObject player, userInterface, blood;

        public Prefabs(Assets assets)
        {
            // Must stay first: Player, UserInterface and Blood all read assets and would see null
            // if this assignment moved below them.
            this.assets = assets;
            // The player is built before the interface, so all player hooks run before any panel
            // hook.
            player = Player();
            userInterface = UserInterface();
            blood = Blood();
        }

        public GameObject Player()
        {
            Assets a = assets;
            // CreatePrefab receives the components in exactly this order, and the class summary
            // requires PlayerManager to stay first; every GetComponent call below relies on the
            // component being in this list.
            GameObject root = EngineHost.CreatePrefab("Player", typeof(NavMeshAgent), typeof(CapsuleCollider), typeof(AudioSource),
                typeof(PlayerManager), typeof(PlayerConroller), typeof(Inventory), typeof(PlayerAnimationController),
                typeof(PlayerSoundManager), typeof(TravelController), typeof(PlayerDecrements), typeof(PlayerTechnologies),
                typeof(CraftQueueController), typeof(PlayerRewards), typeof(PlotController), typeof(PlayerQuestsController));
            root.tag = "Player";
            root.layer = LayerMask.NameToLayer("Player");
            // Both models are always built, whatever gender is played; Model gives only the woman
            // the extra Default_Chest child.
            GameObject man = Model(root, "Man", false);
            GameObject woman = Model(root, "Woman", true);

            PlayerManager pm = root.GetComponent<PlayerManager>();
            pm.manModel = man;
            pm.womanModel = woman;
            // Several of these asset objects are shared across prefabs: damageEventDec is also the
            // event the blood overlay listens to, and playerDeath is the one UserInterface routes
            // to ShowDieScreen.
            pm.currentPlayerStatsSO = a.playerStatsSO;
            pm.notificationEvent = a.notificationEvent;
            pm.damageEventAdd = a.damageEventAdd;
            pm.damageEventDec = a.damageEventDec;
            pm.goldCoinEvent = a.goldCoinEvent;
            pm.techCoinEvent = a.techCoinEvent;
            pm.satietyEventAdd = a.satietyEventAdd;
            pm.satietyEventDec = a.satietyEventDec;
            pm.thirstEventAdd = a.thirstEventAdd;
            pm.thirstEventDec = a.thirstEventDec;
            pm.powerEvent = a.powerEvent;
            pm.expEvent = a.expEvent;
            pm.levelEvent = a.levelEvent;
            pm.armorEvent = a.armorEvent;
            pm.attackEvent = a.attackEvent;
            pm.attackSpeedEvent = a.attackSpeedEvent;
            pm.moveSpeedEvent = a.moveSpeedEvent;
            pm.attackRange = a.attackRange;
            pm.showStats = a.showStats;
            pm.changeNameEvent = a.changeNameEvent;
            pm.playerDeath = a.playerDeath;

            // The member is reached by its name string through Make.Set, so the string has to
            // match the member in PlayerConroller.
            Make.Set(root.GetComponent<PlayerConroller>(), "playerPosition", a.playerPosition);

            Inventory inv = root.GetComponent<Inventory>();
            // Inventory, CraftQueueController and PlayerRewards all receive the same itemsStorage
            // object, so they share one item catalogue.
            inv.ItemsStorage = a.itemsStorage;
            inv.inventorySO = a.inventorySO;
            inv.displayableBox = a.displayableBox;
            inv.sizeChanged = a.sizeChanged;
            inv.ICSO = a.ICSO;
            inv.RestObjSO = a.RestObjSO;
            inv.playerStats = a.playerStatsSO;
            inv.notificationEvent = a.notificationEvent;
            // Each gender list gets its model's root, under which Model placed the wearable
            // children named in WearableModels.
            inv.equipmentModelsMan.Add(man.transform);
            inv.equipmentModelsWoman.Add(woman.transform);

            TravelController travel = root.GetComponent<TravelController>();
            travel.playerStatsSO = a.playerStatsSO;
            travel.travelingTimerEvent = a.travelingTimerEvent;
            travel.startTravelingEvent = a.startTravelingEvent;
            travel.endTravelingEvent = a.endTravelingEvent;

            PlayerDecrements decrements = root.GetComponent<PlayerDecrements>();
            decrements.playerStatsSO = a.playerStatsSO;
            decrements.scenesManager = a.scenesManager;
            decrements.notificationEvent = a.notificationEvent;

            PlayerTechnologies tech = root.GetComponent<PlayerTechnologies>();
            tech.technologiesTree = a.technologiesTree;
            tech.playerStatsSO = a.playerStatsSO;
            tech.buildingTimerEvent = a.buildingTimerEvent;
            tech.startBuildingEvent = a.startBuildingEvent;
            tech.endBuildingEvent = a.endBuildingEvent;

            CraftQueueController craft = root.GetComponent<CraftQueueController>();
            craft.storage = a.itemsStorage;
            craft.craftQContrSO = a.craftQContrSO;
            craft.playerStatsSO = a.playerStatsSO;

            PlayerRewards rewards = root.GetComponent<PlayerRewards>();
            rewards.rewardsStorage = a.rewardsStorage;
            rewards.itemsStorage = a.itemsStorage;

            PlotController plot = root.GetComponent<PlotController>();
            plot.plotStorage = a.plotStorage;
            // plot and quests both get playerRestObjects, one shared object.
            plot.restorableObjects = a.playerRestObjects;
            plot.plotQuestsSO = a.plotQuestsSO;
            plot.rewardsStorage = a.rewardsStorage;
            plot.dialogs = a.dialogsStorage;
            // These point at components on this same root. They exist because CreatePrefab added
            // them all, but the wiring still depends on inv and tech having been fetched above.
            plot.inventory = inv;
            plot.technologies = tech;

            PlayerQuestsController quests = root.GetComponent<PlayerQuestsController>();
            quests.questStorage = a.dailyQuestsStorge;
            quests.rewardsStorage = a.rewardsStorage;
            quests.questsController = a.questsController;
            quests.inventory = inv;
            // The last cross-links: the quests controller holds pm, inv and the plot controller,
            // all on this root.
            quests.playerManager = pm;
            quests.restorableObjects = a.playerRestObjects;
            quests.plotController = plot;

            // The hooks run after every assignment above, so an area can read or replace those
            // fields. Under C# partial method rules, a hook that no file implements is a call that
            // does nothing.
            AddPlayerParts(root);
            AddInventoryParts(root);
            AddCraftParts(root);
            AddQuestsParts(root);
            AddCombatParts(root);
            AddMapParts(root);
            AddInterfaceParts(root);
            return root;
        }

        /// <summary>A model child (inactive: PlayerManager shows the one of the player's gender) with its default clothes and the wearable models.</summary>
        private static GameObject Model(GameObject player, string name, bool woman)
        {
            // The Animator goes on the model child, not on the player root; the name argument
            // becomes the child's name.
            GameObject model = Make.Hidden(player, name, typeof(Animator));
            // Both models get Hair and Default_Pants; only a woman model gets Default_Chest as
            // well.
            Make.Child(model, "Hair");
            Make.Child(model, "Default_Pants");
            if (woman) Make.Child(model, "Default_Chest");
            // One hidden child for each of the 12 WearableModels entries, named exactly as listed
            // so they can be found by name.
            foreach (string item in WearableModels) Make.Hidden(model, item);
            return model;
        }

        public GameObject UserInterface()
        {
            Assets a = assets;
            GameObject root = EngineHost.CreatePrefab("UserInterface", typeof(RectTransform), typeof(Canvas), typeof(AudioSource),
                typeof(InterfaceController), typeof(InterfaceSoundManager), typeof(InterfaceCameraController),
                typeof(PopUpController), typeof(AppodealManager));
            // The camera controller needs only scenesManager.
            root.GetComponent<InterfaceCameraController>().scenesManager = a.scenesManager;
            // The pop-up's panel, keys and assets; its widgets and buttons come with the interface area.
            PopUpController popUp = root.GetComponent<PopUpController>();
            popUp.popUp = Make.Hidden(root, "PopUp", typeof(RectTransform), typeof(Image)).transform;
            popUp.localizationDictionary = a.localizationDictionary;
            popUp.playerStatsSO = a.playerStatsSO;
            // These strings are keys, looked up through the localizationDictionary assigned above,
            // not display text.
            popUp.deleteConfirmSubject = "_popup_delete";
            popUp.spendGoldConfirmSubject = "_popup_spend_gold";
            popUp.noSpaceSubject = "_popup_no_space";
            popUp.energyGetSubject = "_popup_energy";
            popUp.techCoinGetSubject = "_popup_tech_coin";
            popUp.confirmText = "_popup_confirm";
            popUp.cancelText = "_popup_cancel";
            popUp.showVideoText = "_popup_video";
            InterfaceController ic = root.GetComponent<InterfaceController>();
            ic.ICSO = a.ICSO;
            ic.scenesManager = a.scenesManager;
            ic.playerStatsSO = a.playerStatsSO;
            ic.localizationDictionary = a.localizationDictionary;

            // MainGameInterface, BackDeffInterface and GlobalMapInterface are siblings under the
            // root. The quests area's path constants depend on these exact names.
            ic.mainGameInterface = Make.Hidden(root, "MainGameInterface", typeof(RectTransform)).transform;
            // The GameObject is kept because every panel below is parented to it, not to the root.
            GameObject back = Make.Hidden(root, "BackDeffInterface", typeof(RectTransform), typeof(Image));
            ic.backDeffInterface = back.transform;
            ic.globalMapInterface = Make.Hidden(root, "GlobalMapInterface", typeof(RectTransform)).transform;
            // The panels the overlay holds, inactive until a Show* method opens them (inventory.md J-12).
            ic.equipment = Make.Hidden(back, "Equipment", typeof(RectTransform)).transform;
            ic.inventory = Make.Hidden(back, "Inventory", typeof(RectTransform)).transform;
            ic.box = Make.Hidden(back, "Box", typeof(RectTransform)).transform;
            ic.restorableObject = Make.Hidden(back, "RestorableObject", typeof(RectTransform)).transform;
            ic.playerChestTransform = Make.Hidden(back, "PlayerChest", typeof(RectTransform)).transform;
            ic.CraftPannel = Make.Hidden(back, "CraftPannel", typeof(RectTransform)).transform;
            ic.technologiesPanel = Make.Hidden(back, "TechnologiesPanel", typeof(RectTransform)).transform;
            ic.shopPanel = Make.Hidden(back, "ShopPanel", typeof(RectTransform)).transform;
            ic.questsPannel = Make.Hidden(back, "QuestsPannel", typeof(RectTransform)).transform;
            ic.loadingNewScene = Make.Hidden(back, "LoadingNewScene", typeof(RectTransform), typeof(Image)).transform;
            // The close button is a child of back, so it shows only when the overlay does, and
            // clicking it calls ic.CloseButton.
            ic.closeButton = Make.Button(back, "CloseButton", ic.CloseButton).transform;
            ic.topButtons = TopButtons(back);
            GameObject death = Make.Hidden(back, "DeathScreen", typeof(RectTransform));
            ic.deathScreen = death.transform;
            // dieText sits on a child of DieTextString, two levels under DeathScreen.
            ic.dieTextString = Make.Child(death, "DieTextString", typeof(RectTransform)).transform;
            ic.dieText = Make.Text(ic.dieTextString.gameObject, "DieText");

            // Each listener is placed on the UI root and calls the given InterfaceController
            // method whenever its asset event is raised.
            Make.Listener(root, a.showUIScreen, ic.ShowMainUI);
            Make.Listener(root, a.showMapUI, ic.ShowGlobalMap);
            Make.Listener(root, a.showLoadingScreen, ic.ShowLoadingScreen);
            Make.Listener(root, a.playerDeath, ic.ShowDieScreen);

            // The panel hooks run after every shared panel exists, so an area can parent its own
            // panels under, for example, ic.questsPannel.
            AddPlayerPanels(ic);
            AddInventoryPanels(ic);
            AddCraftPanels(ic);
            AddQuestsPanels(ic);
            AddCombatPanels(ic);
            AddMapPanels(ic);
            AddInterfacePanels(ic);
            return root;
        }

        /// <summary>The top bar: tabs quests, shop, tech, craft, inventory (SelectByIndex 0..4).</summary>
        private static SelectedButtonController TopButtons(GameObject parent)
        {
            // The tab bar starts hidden inside the overlay; tabs use white by default and yellow
            // when selected.
            GameObject bar = Make.Hidden(parent, "TopButtons", typeof(RectTransform), typeof(SelectedButtonController));
            SelectedButtonController controller = bar.GetComponent<SelectedButtonController>();
            controller.defaultColor = Color.white;
            controller.selectedColor = Color.yellow;
            // The array order fixes the tab indices (Quests 0, Shop 1, Tech 2, Craft 3, Inventory
            // 4), so reordering it changes what SelectByIndex selects.
            foreach (string tab in new[] { "Quests", "Shop", "Tech", "Craft", "Inventory" })
            {
                // Each tab is named after its label plus "Tab", for example "QuestsTab".
                Button b = Make.Button(bar, tab + "Tab");
                SelectedButton s = b.gameObject.AddComponent<SelectedButton>();
                s.highlight = Make.Hidden(b.gameObject, "Highlight", typeof(Image));
                s.icon = Make.Image(b.gameObject, "Icon");
                // A click on the Button is forwarded to that tab's SelectedButton.OnClick.
                b.onClick.AddListener(s.OnClick);
            }
            return controller;
        }

        public GameObject Blood()
        {
            GameObject root = EngineHost.CreatePrefab("BloodParticle", typeof(RectTransform), typeof(Canvas), typeof(BllodController));
            BllodController blood = root.GetComponent<BllodController>();
            blood.playerStatsSO = assets.playerStatsSO;
            GameObject display = Make.Hidden(root, "BloodDisplay", typeof(Image));
            blood.bloodDisplay = display.transform;
            // bloodDisplay and image both come from the one BloodDisplay child: its transform and
            // its Image.
            blood.image = display.GetComponent<Image>();
            // Listens to damageEventDec, the same asset PlayerManager holds, and calls
            // ShowBloodDisplay each time it is raised.
            Make.Listener(root, assets.damageEventDec, blood.ShowBloodDisplay);
            AddBloodParts(root);
            return root;
        }

        // Hooks of the later areas (player, inventory, craft, quests, combat, map, interface), each implemented in its own file.
        partial void AddPlayerParts(GameObject player);
        partial void AddInventoryParts(GameObject player);
        partial void AddCraftParts(GameObject player);
        partial void AddQuestsParts(GameObject player);
        partial void AddCombatParts(GameObject player);
        partial void AddMapParts(GameObject player);
        partial void AddInterfaceParts(GameObject player);
        partial void AddPlayerPanels(InterfaceController ui);
        partial void AddInventoryPanels(InterfaceController ui);
        partial void AddCraftPanels(InterfaceController ui);
        partial void AddQuestsPanels(InterfaceController ui);
        partial void AddCombatPanels(InterfaceController ui);
        partial void AddMapPanels(InterfaceController ui);
        partial void AddInterfacePanels(InterfaceController ui);
        partial void AddBloodParts(GameObject blood);
    }
}
