/*
 * Builds every scene's objects in code. The constructor makes the shared icon and well prefabs,
 * Register hands the engine one builder per scene name, and CreateBoot builds the boot scene
 * directly. Each Build method creates GameObjects, wires their components to the shared Assets
 * fields, and connects GameEvent listeners. It stores what it made in a BootScene, PromoScene,
 * CreationScene or LevelScene holder, which is overwritten on every build. After the base objects
 * exist, BuildBoot and BuildLevel call the partial Add*Boot and Add*Content hooks, so other files
 * can find those objects and add their own.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>The boot scene's objects (analysis/boot.md 6b).</summary>
    public class BootScene
    {
        /// <summary>
        /// Set by BuildBoot on the object tagged "GameManager", which also carries the
        /// PurchaseManager and ShoppingManager.
        /// </summary>
        public GameManager gameManager;
        public CameraFollower cameraFollower;
        /// <summary>
        /// These hold the hidden panels, not their canvases: the canvases stay active and their
        /// listeners show the panels.
        /// </summary>
        public GameObject loadingPanel, oldVersionPanel, networkErrorPanel;
        /// <summary>
        /// Lives on the loading panel, so it is inactive whenever the panel is hidden.
        /// </summary>
        public SceneLoadingController loading;
    }

    public class PromoScene
    {
        /// <summary>
        /// Raises assets.promoContinue, which BuildBoot's listener turns into a ChangeScene call.
        /// </summary>
        public Button continueButton;
    }

    public class CreationScene
    {
        public DemoPlayerManager demo;
        public InputField nameInput;
        /// <summary>
        /// Each button calls one DemoPlayerManager method, and Confirm receives the name's Text
        /// component.
        /// </summary>
        public Button manButton, womanButton, backButton, pirateButton, inventorButton, sailorButton, confirmButton;
    }

    /// <summary>A game scene (home, an island or the global map) and the objects later areas find in it.</summary>
    public class LevelScene
    {
        /// <summary>
        /// The scene key this level was built for; content hooks compare it with Home.
        /// </summary>
        public string name;
        /// <summary>
        /// Each point sits at a fixed position and is tagged with its own name.
        /// </summary>
        public GameObject rebornPoint, mapPoint, islandPoint, ground;
        /// <summary>
        /// Null except in the Home scene, as is well.
        /// </summary>
        public PlayerChest chest;
        public RestorableObject well;
    }

    /// <summary>
    /// The scenes, named as the server content names them. Register gives the engine a builder per
    /// scene (run each time it loads); the fields hold the objects of each scene as last built. Later
    /// areas add their scene objects through the Add*Content hooks (partial class).
    /// </summary>
    public partial class Scenes
    {
        /// <summary>
        /// These strings are passed to RegisterScene and CreateScene and compared in BuildLevel, so
        /// they must match the names the engine loads.
        /// </summary>
        public const string Boot = "Boot", Promo = "Promo", CharacterCreation = "CharacterCreation", GlobalMap = "GlobalMap",
            NetworkError = "NetworkError", Home = "L01_Home", Jungle = "L02_Jungle", Volcano = "L03_Volcano";
        /// <summary>
        /// Well is the object's name, its SaveKey, the entry name looked up in restItemsSotrage,
        /// and the prefix of the done prefab "Home_Well_Done".
        /// </summary>
        public const string Well = "Home_Well";
        /// <summary>
        /// The tip count sets the loop in BuildLoadingScreen. That loop indexes a three-row items
        /// table and the sprites "loading_background_1" to "_3", so adding a tip also needs a new
        /// row.
        /// </summary>
        public static readonly string[] LoadingTips = { "_loading_tip_1", "_loading_tip_2", "_loading_tip_3" };

        public readonly Assets assets;
        public readonly Prefabs prefabs;
        /// <summary>
        /// Created once per Scenes instance and reused by every later build.
        /// </summary>
        public readonly GameObject loadingItemIcon, wellDone;
        /// <summary>
        /// These fields hold the objects of the last build of each scene and are replaced each time
        /// a scene is built again.
        /// </summary>
        public BootScene boot;
        public PromoScene promo;
        public CreationScene creation;
        public LevelScene level;

        public Scenes(Assets assets, Prefabs prefabs)
        {
            this.assets = assets;
            this.prefabs = prefabs;
            loadingItemIcon = EngineHost.CreatePrefab("LoadingItemIcon", typeof(RectTransform), typeof(Image), typeof(LoadingScreenItem));
            // The icon prefab's LoadingScreenItem is wired here once, so every copy spawned from
            // it already has the atlases and its Image.
            LoadingScreenItem icon = loadingItemIcon.GetComponent<LoadingScreenItem>();
            icon.atlasContainer = assets.atlases;
            icon.itemImage = loadingItemIcon.GetComponent<Image>();
            wellDone = EngineHost.CreatePrefab(Well + "_Done");
        }

        public void Register()
        {
            // Only stores the builders; each builder runs whenever the engine loads that scene.
            EngineHost.RegisterScene(Promo, BuildPromo);
            EngineHost.RegisterScene(CharacterCreation, BuildCreation);
            EngineHost.RegisterScene(NetworkError, BuildNetworkError);
            // The foreach variable is fresh on each pass, so each lambda builds its own scene name
            // rather than the last one.
            foreach (string name in new[] { Home, Jungle, Volcano, GlobalMap })
                EngineHost.RegisterScene(name, () => BuildLevel(name));
        }

        /// <summary>Creates the boot scene (active) with GameManager pointed at the server; its Start runs on the next frame.</summary>
        public BootScene CreateBoot(string serverUrl)
        {
            // boot is written by the builder callback, not by CreateScene's return, so the method
            // returns whatever that callback last stored.
            EngineHost.CreateScene(Boot, () => boot = BuildBoot(serverUrl));
            return boot;
        }

        /// <summary>The boot scene's objects. This and the other Build* methods run inside a scene build (CreateBoot, Register).</summary>
        public BootScene BuildBoot(string serverUrl)
        {
            Assets a = assets;
            var b = new BootScene();
            // The tag lets other code find this object by tag.
            GameObject gmObject = new GameObject("GameManager", typeof(GameManager), typeof(PurchaseManager), typeof(ShoppingManager));
            gmObject.tag = "GameManager";
            GameManager gm = b.gameManager = gmObject.GetComponent<GameManager>();
            // The server address given to CreateBoot is stored in webTest.
            gm.webTest = serverUrl;
            gm.playerPrefab = prefabs.player;
            gm.userInterface = prefabs.userInterface;
            gm.bloodParticle = prefabs.blood;
            gm.scenesManager = a.scenesManager;
            gm.playerStatsSO = a.playerStatsSO;
            gm.playerChestSO = a.playerChestSO;
            gm.itemsStorage = a.itemsStorage;
            gm.recipesStorage = a.recipesStorage;
            gm.technologiesTree = a.technologiesTree;
            gm.localizationDictionary = a.localizationDictionary;
            gm.shopItemStorage = a.shopItemStorage;
            gm.cloudStorage = a.cloudStorage;
            gm.dialogsStorage = a.dialogsStorage;
            gm.rewardsStorage = a.rewardsStorage;
            gm.plotStorage = a.plotStorage;
            gm.dailyQuestsStorge = a.dailyQuestsStorge;
            gm.playerRestObjects = a.playerRestObjects;
            gm.restItemsSotrage = a.restItemsSotrage;
            gm.showMapUI = a.showMapUI;
            gm.showLoadingScreen = a.showLoadingScreen;
            gm.hideLoadingScreen = a.hideLoadingScreen;
            gm.showUIScreen = a.showUIScreen;
            gm.showNetworkErrorScreen = a.showNetworkErrorScreen;
            gm.showOldVersion = a.showOldVersion;
            // The purchase and shopping managers get the same asset instances as GameManager, so
            // all three read and change shared state.
            gmObject.GetComponent<PurchaseManager>().shopItemStorage = a.shopItemStorage;
            ShoppingManager shopping = gmObject.GetComponent<ShoppingManager>();
            shopping.playerStatsSO = a.playerStatsSO;
            shopping.cloudStorage = a.cloudStorage;
            shopping.itemsStorage = a.itemsStorage;
            // Nothing in src loads the character creation after the promo (analysis/boot.md J-3).
            Make.Listener(gmObject, a.promoContinue, () => gm.ChangeScene(a.scenesManager.genderSelectScene));

            // The "MainCamera" tag makes this the camera Camera.main returns.
            GameObject cam = new GameObject("Main Camera", typeof(Camera), typeof(AudioListener), typeof(AudioSource), typeof(CameraFollower), typeof(MusicSoundManager));
            cam.tag = "MainCamera";
            CameraFollower follower = b.cameraFollower = cam.GetComponent<CameraFollower>();
            follower.targetPosition = a.playerPosition;
            follower.Offset = a.cameraOffset;
            follower.Rotation = a.cameraRotation;
            // The follower reacts to showUIScreen through OnPlayerWasLoaded.
            Make.Listener(cam, a.showUIScreen, follower.OnPlayerWasLoaded);

            // Runs before the message panels and hooks, so hooks can already read b.loadingPanel
            // and b.loading.
            BuildLoadingScreen(b);
            // The old version is found before anything is downloaded, so its text is not a localized one.
            b.oldVersionPanel = MessagePanel("OldVersionCanvas", a.showOldVersion);
            Make.Text(b.oldVersionPanel, "Message", "Update the game: a newer version is required.");
            // This text is localized through the dictionary key, unlike the old-version message.
            b.networkErrorPanel = MessagePanel("NetworkErrorCanvas", a.showNetworkErrorScreen);
            Make.Localized(b.networkErrorPanel, "Message", "_network_error", a.localizationDictionary);
            // The hooks run last and get the filled BootScene, so they can use every object made
            // above.
            AddPlayerBoot(b);
            AddInventoryBoot(b);
            AddCraftBoot(b);
            AddQuestsBoot(b);
            AddCombatBoot(b);
            AddMapBoot(b);
            AddInterfaceBoot(b);
            return b;
        }

        /// <summary>The loading canvas stays active and holds the listeners; its panel shows and hides (analysis/boot.md J7).</summary>
        private void BuildLoadingScreen(BootScene b)
        {
            Assets a = assets;
            GameObject canvas = new GameObject("LoadingCanvas", typeof(Canvas));
            // The controller and its background Image share the hidden panel.
            GameObject panel = b.loadingPanel = Make.Hidden(canvas, "LoadingPanel", typeof(Image), typeof(SceneLoadingController));
            SceneLoadingController loading = b.loading = panel.GetComponent<SceneLoadingController>();
            loading.scenesManager = a.scenesManager;
            loading.itemsStorage = a.itemsStorage;
            loading.localizationDictionary = a.localizationDictionary;
            loading.presentationBackground = panel.GetComponent<Image>();
            loading.loadingBar = Make.Image(panel, "LoadingBar");
            // The Filled type is what lets the Image's fillAmount show progress.
            loading.loadingBar.type = Image.Type.Filled;
            loading.loadingPercent = Make.Text(panel, "LoadingPercent");
            loading.presentationName = Make.Text(panel, "TipName");
            loading.presentationDescription = Make.Text(panel, "TipDescription");
            loading.iconContainer = Make.Child(panel, "Icons", typeof(RectTransform)).transform;
            loading.itemIcon = loadingItemIcon;
            // Row i holds the item names shown with tip i.
            string[][] items = { new[] { "Wood", "Stone", "Rope" }, new[] { "Stone_Axe", "Bow" }, new[] { "Coconut", "Cooked_Fish", "Raw_Fish" } };
            // For i = 0 the entry gets "_loading_tip_1", sprite "loading_background_1" and the
            // items Wood, Stone and Rope.
            for (int i = 0; i < LoadingTips.Length; i++)
                loading.scenePresentations.Add(new ScenePresentation
                {
                    loadingScreenDescription = LoadingTips[i],
                    backgroundImage = EngineHost.CreateSprite("loading_background_" + (i + 1)),
                    itemsNames = new List<string>(items[i])
                });
            // The panel is activated before ReloadScreen in this listener's action list, so the
            // controller is active when it refreshes.
            Make.Listener(canvas, a.showLoadingScreen, () => panel.SetActive(true), loading.ReloadScreen);
            // Hiding only deactivates the panel; the canvas and both listeners stay active.
            Make.Listener(canvas, a.hideLoadingScreen, () => panel.SetActive(false));
        }

        /// <summary>An always-active canvas whose listener shows its hidden panel.</summary>
        private static GameObject MessagePanel(string name, GameEvent show)
        {
            GameObject canvas = new GameObject(name, typeof(Canvas));
            GameObject panel = Make.Hidden(canvas, "Panel", typeof(Image));
            // No listener hides this panel, so once shown it stays visible.
            Make.Listener(canvas, show, () => panel.SetActive(true));
            return panel;
        }

        public void BuildPromo()
        {
            GameObject canvas = new GameObject("PromoCanvas", typeof(Canvas));
            // The button calls the event's Raise directly; promo is replaced on every promo build.
            promo = new PromoScene { continueButton = Make.Button(canvas, "Continue", assets.promoContinue.Raise) };
        }

        public void BuildCreation()
        {
            Assets a = assets;
            var c = new CreationScene();
            GameObject root = new GameObject("CharacterCreation", typeof(DemoPlayerManager));
            DemoPlayerManager demo = c.demo = root.GetComponent<DemoPlayerManager>();
            // Clothes adds to the demo's outfit lists, so those lists must already exist on the
            // component.
            demo.manClothes = Clothes(root, "ManClothes", demo.manPirate, demo.manInventor, demo.manSailor);
            demo.womanClothes = Clothes(root, "WomanClothes", demo.womanPirate, demo.womanInventor, demo.womanSailor);
            // The main camera point is centred, and the man and woman points sit at x = -1 and x =
            // 1.
            demo.cameraPositionMain = Make.At(Make.Child(root, "CameraMain"), 0, 2, -5).transform;
            demo.cameraPositionMan = Make.At(Make.Child(root, "CameraMan"), -1, 1.6f, -2).transform;
            demo.cameraPositionWoman = Make.At(Make.Child(root, "CameraWoman"), 1, 1.6f, -2).transform;
            demo.restorableObjects = a.playerRestObjects;
            // The demo's own events forward to the global ones, so its showUIScreen hides the
            // shared loading screen.
            demo.showUIScreen.AddListener(a.hideLoadingScreen.Raise);
            demo.showLoadingScreen.AddListener(a.showLoadingScreen.Raise);

            GameObject canvas = new GameObject("CreationCanvas", typeof(Canvas));
            demo.interfaceTransform = canvas.transform;
            c.nameInput = Make.Child<InputField>(canvas, "NameInput");
            // The same Text becomes the field's textComponent and is captured for Confirm, which
            // reads the name from it.
            Text nameText = c.nameInput.textComponent = Make.Text(c.nameInput.gameObject, "NameText");
            // true selects the man and false the woman.
            c.manButton = Make.Button(canvas, "Man", () => demo.SetPlayerGender(true));
            c.womanButton = Make.Button(canvas, "Woman", () => demo.SetPlayerGender(false));
            c.backButton = Make.Button(canvas, "Back", demo.ToMain);
            c.pirateButton = Make.Button(canvas, "Pirate", demo.SetPirate);
            c.inventorButton = Make.Button(canvas, "Inventor", demo.SetInventor);
            c.sailorButton = Make.Button(canvas, "Sailor", demo.SetSailor);
            c.confirmButton = Make.Button(canvas, "Confirm", () => demo.Confirm(nameText));
            // Stored only after every button is wired.
            creation = c;
        }

        /// <summary>A gender's clothes root with one outfit piece per class.</summary>
        private static Transform Clothes(GameObject parent, string name, List<Transform> pirate, List<Transform> inventor, List<Transform> sailor)
        {
            GameObject clothes = Make.Child(parent, name);
            // Each call adds exactly one piece per class, for example "ManClothes_PirateHat" to
            // the pirate list.
            pirate.Add(Make.Child(clothes, name + "_PirateHat").transform);
            inventor.Add(Make.Child(clothes, name + "_InventorGoggles").transform);
            sailor.Add(Make.Child(clothes, name + "_SailorCap").transform);
            return clothes.transform;
        }

        /// <summary>A game scene: the spawn points, the ground and, at home, the chest and the well; then the areas' hooks.</summary>
        public void BuildLevel(string name)
        {
            var l = new LevelScene { name = name };
            l.ground = new GameObject("Ground", typeof(BoxCollider)) { layer = LayerMask.NameToLayer("Ground") };
            l.rebornPoint = Point("RebornPoint", 0, 0, 0);
            l.mapPoint = Point("MapPoint", 0, 0, -20);
            l.islandPoint = Point("IslandPoint", 20, 0, 0);
            // Only the Home scene gets the chest and the well; other levels keep both null.
            if (name == Home)
            {
                l.chest = Make.At(new GameObject("PlayerChest", typeof(BoxCollider), typeof(PlayerChest)), 3, 0, 3).GetComponent<PlayerChest>();
                // The chest and the well both use the "Resource" layer.
                l.chest.gameObject.layer = LayerMask.NameToLayer("Resource");
                l.chest.storage = assets.itemsStorage;
                l.chest.SO = assets.playerChestSO;
                l.well = BuildWell(-3, 0, 3);
            }
            // Assigned before the hooks, so a hook can reach this level through Scenes.level as
            // well as through its argument.
            level = l;
            AddPlayerContent(l);
            AddInventoryContent(l);
            AddCraftContent(l);
            AddQuestsContent(l);
            AddCombatContent(l);
            AddMapContent(l);
            AddInterfaceContent(l);
        }

        private static GameObject Point(string tag, float x, float y, float z)
        {
            GameObject point = Make.At(new GameObject(tag), x, y, z);
            // Unity throws when a tag is not defined in the project, so every point name must
            // exist as a tag.
            point.tag = tag;
            return point;
        }

        /// <summary>The home well, a restorable building (requirements in Assets.restItemsSotrage).</summary>
        private RestorableObject BuildWell(float x, float y, float z)
        {
            GameObject go = Make.At(new GameObject(Well, typeof(BoxCollider), typeof(RestorableObject)), x, y, z);
            go.layer = LayerMask.NameToLayer("Resource");
            RestorableObject well = go.GetComponent<RestorableObject>();
            well.SaveKey = Well;
            well.itemsStorage = assets.itemsStorage;
            well.restItemsStorage = assets.restItemsSotrage;
            well.restorableObjects = assets.playerRestObjects;
            GameObject container = Make.Child(go, "Model");
            // The "Ruin" model is a child of the container given as restoreContainer.
            Make.Child(container, "Ruin");
            well.restoreContainer = container.transform;
            well.donePrefab = wellDone;
            // restItemsSotrage must hold an entry named Home_Well; otherwise needs is null and the
            // next line throws.
            RestorableObjectItems needs = assets.restItemsSotrage.restObjects.Find(r => r.name == Well);
            // The sizes are the lengths of the entry's lists, so a top list of 3 items gives
            // realTopSize 3.
            well.realTopSize = needs.TopRestorableList.Count;
            well.realBottomSize = needs.BottomRestorableList.Count;
            return well;
        }

        public void BuildNetworkError()
        {
            // A standalone scene using the same localized key as the boot scene's network error
            // panel.
            GameObject canvas = new GameObject("NetworkErrorScene", typeof(Canvas));
            Make.Localized(canvas, "Message", "_network_error", assets.localizationDictionary);
        }

        // Hooks of the later areas, each implemented in its own file.
        partial void AddPlayerBoot(BootScene boot);
        /// <summary>
        /// A partial method with no implementing declaration is removed together with every call to
        /// it, so a hook no area implements costs nothing.
        /// </summary>
        partial void AddInventoryBoot(BootScene boot);
        partial void AddCraftBoot(BootScene boot);
        partial void AddQuestsBoot(BootScene boot);
        partial void AddCombatBoot(BootScene boot);
        partial void AddMapBoot(BootScene boot);
        partial void AddInterfaceBoot(BootScene boot);
        /// <summary>
        /// The content hooks run for every level scene, so each implementation checks level.name
        /// itself, as the quests hook returns unless it is Home.
        /// </summary>
        partial void AddPlayerContent(LevelScene level);
        partial void AddInventoryContent(LevelScene level);
        partial void AddCraftContent(LevelScene level);
        partial void AddQuestsContent(LevelScene level);
        partial void AddCombatContent(LevelScene level);
        partial void AddMapContent(LevelScene level);
        partial void AddInterfaceContent(LevelScene level);
    }
}
