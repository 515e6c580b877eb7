/*
 * Builds, in one constructor, every shared ScriptableObject asset that the game's objects are
 * wired to, so that components all point at one instance, as they would with a project asset. The
 * storages are created empty and cross-linked to the one ItemsStorage. Scene names, camera
 * defaults and one building's requirements are set directly. Every public field of type GameEvent,
 * including those declared in other parts of the class, is filled by reflection with an event
 * named after the field. The Create* hooks run last, once all of this exists, so each area's part
 * can use it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Every ScriptableObject asset and GameEvent, made once per world and shared by reference as
    /// Unity's assets are. Fields are named after the src fields that hold them. The data storages start
    /// empty: GameManager's download fills them. Later areas add theirs from their own files through
    /// the Create* hooks (partial class).
    /// </summary>
    public partial class Assets
    {
        // data, filled by the download
        public ItemsStorage itemsStorage;
        public RecipesStorage recipesStorage;
        public TechnologiesTree technologiesTree;
        public LocalizationDictionary localizationDictionary;
        public ShopItemStorage shopItemStorage;
        public CloudStorage cloudStorage;
        public DialogsStorage dialogsStorage;
        public RewardsStorage rewardsStorage;
        public QuestStorage plotStorage;
        public QuestStorage dailyQuestsStorge;
        public RestorableObjects playerRestObjects;
        /// <summary>Not downloaded by the game (boot.md J-6): the asset holds the requirements.</summary>
        public RestorableObjectsItemsStorage restItemsSotrage;

        // shared state
        public ScenesManager scenesManager;
        public PlayerStatsSO playerStatsSO;
        public PlayerChestSO playerChestSO;
        public InventorySO inventorySO;
        public BoxSO displayableBox;
        public RestorableObjectSO RestObjSO;
        public InterfaceControllerSO ICSO;
        public CraftQueueControllerSO craftQContrSO;
        public PlayerQuestsScriptableObject questsController;
        public PlotQuestsSO plotQuestsSO;
        public SpriteAtlasContainer atlases;
        public Vector3SO playerPosition, cameraOffset, cameraRotation;
        public BoolSO attackButtonPressed;
        public TransformSO canvasDisplayer, cameraTransform;
        public NotificationEvent notificationEvent;

        // GameManager's events, and the promo's "continue" (analysis/boot.md J-3)
        public GameEvent showMapUI, showLoadingScreen, hideLoadingScreen, showUIScreen, showNetworkErrorScreen, showOldVersion;
        public GameEvent promoContinue;
        // PlayerManager's events
        public GameEvent damageEventAdd, damageEventDec, goldCoinEvent, techCoinEvent, satietyEventAdd, satietyEventDec,
            thirstEventAdd, thirstEventDec, powerEvent, expEvent, levelEvent, armorEvent, attackEvent, attackSpeedEvent,
            moveSpeedEvent, attackRange, showStats, changeNameEvent, playerDeath;
        // travel, buildings, inventory size, enemy attacks
        public GameEvent travelingTimerEvent, startTravelingEvent, endTravelingEvent;
        public GameEvent buildingTimerEvent, startBuildingEvent, endBuildingEvent;
        public GameEvent sizeChanged, enemyAttack;

        /// <summary>
        /// The order of statements matters: an asset is linked into another only after both exist,
        /// the GameEvent fields are filled before the hooks, and the hooks run last.
        /// </summary>
        public Assets()
        {
            // Created first because the technologies tree, the recipes, both quest storages and
            // the atlas container are all handed this same instance below, so they read one shared
            // item table rather than copies of it.
            itemsStorage = New<ItemsStorage>("ItemsStorage");
            technologiesTree = New<TechnologiesTree>("TechnologiesTree");
            technologiesTree.storage = itemsStorage;
            recipesStorage = New<RecipesStorage>("RecipesStorage");
            recipesStorage.Storage = itemsStorage;
            recipesStorage.Technologies = technologiesTree;
            localizationDictionary = New<LocalizationDictionary>("LocalizationDictionary");
            shopItemStorage = New<ShopItemStorage>("ShopItemStorage");
            cloudStorage = New<CloudStorage>("CloudStorage");
            dialogsStorage = New<DialogsStorage>("DialogsStorage");
            rewardsStorage = New<RewardsStorage>("RewardsStorage");
            plotStorage = New<QuestStorage>("PlotStorage");
            plotStorage.itemsStorage = itemsStorage;
            dailyQuestsStorge = New<QuestStorage>("DailyQuestsStorage");
            dailyQuestsStorge.itemsStorage = itemsStorage;
            playerRestObjects = New<RestorableObjects>("PlayerRestorableObjects");
            restItemsSotrage = New<RestorableObjectsItemsStorage>("RestorableObjectsItemsStorage");
            // Only one building's requirements are set here. Traced through Requirements, top {1,
            // 10, 2, 10} becomes item 1 needing 10 and item 2 needing 10, and bottom {4, 2}
            // becomes item 4 needing 2. The entry is named by the Scenes.Well key.
            restItemsSotrage.restObjects.Add(Requirements(Scenes.Well, new[] { 1, 10, 2, 10 }, new[] { 4, 2 }));

            scenesManager = New<ScenesManager>("ScenesManager");
            scenesManager.startLoadingScene = Scenes.Boot;
            scenesManager.promoScene = Scenes.Promo;
            scenesManager.genderSelectScene = Scenes.CharacterCreation;
            scenesManager.homeScene = Scenes.Home;
            scenesManager.globalMapScene = Scenes.GlobalMap;
            scenesManager.networkErrorScene = Scenes.NetworkError;
            // Only Home, Jungle and Volcano are listed as game scenes; the boot, promo, character
            // creation, map and error scenes appear only in their own fields.
            scenesManager.gameScenes = new List<string> { Scenes.Home, Scenes.Jungle, Scenes.Volcano };

            playerStatsSO = New<PlayerStatsSO>("AllStats");
            playerChestSO = New<PlayerChestSO>("PlayerChestSO");
            inventorySO = New<InventorySO>("InventorySO");
            displayableBox = New<BoxSO>("BoxSO");
            RestObjSO = New<RestorableObjectSO>("RestorableObjectSO");
            ICSO = New<InterfaceControllerSO>("InterfaceControllerSO");
            craftQContrSO = New<CraftQueueControllerSO>("CraftQueueControllerSO");
            questsController = New<PlayerQuestsScriptableObject>("PlayerQuests");
            plotQuestsSO = New<PlotQuestsSO>("PlotQuests");
            atlases = New<SpriteAtlasContainer>("SpriteAtlasContainer");
            atlases.itemsStorage = itemsStorage;
            atlases.technologiesTree = technologiesTree;
            playerPosition = New<Vector3SO>("PlayerPosition");
            cameraOffset = New<Vector3SO>("CameraOffset");
            // Camera defaults: offset 12 up and 8 toward negative z, rotation 55 degrees about x.
            // playerPosition gets no start value.
            cameraOffset.value = new Vector3(0, 12, -8);
            cameraRotation = New<Vector3SO>("CameraRotation");
            cameraRotation.value = new Vector3(55, 0, 0);
            attackButtonPressed = New<BoolSO>("AttackPressed");
            canvasDisplayer = New<TransformSO>("EnemyCanvas");
            cameraTransform = New<TransformSO>("InUICamera");
            notificationEvent = New<NotificationEvent>("Notifications");

            // Reflection over this object's public fields, which covers GameEvent fields declared
            // in any part of the class, so a new event field elsewhere is filled without a line
            // here. The test is exact type equality, so a field typed as a GameEvent subclass is
            // skipped. Each event is named after its field, e.g. damageEventAdd.
            foreach (var f in GetType().GetFields())
                if (f.FieldType == typeof(GameEvent)) f.SetValue(this, New<GameEvent>(f.Name));

            // Runs after every asset above and all GameEvents exist. A hook with no implementing
            // part does nothing when called.
            CreatePlayerAssets();
            CreateInventoryAssets();
            CreateCraftAssets();
            CreateQuestsAssets();
            CreateCombatAssets();
            CreateMapAssets();
            CreateInterfaceAssets();
        }

        // Hooks of the later areas, each implemented in its own file.
        partial void CreatePlayerAssets();
        partial void CreateInventoryAssets();
        partial void CreateCraftAssets();
        partial void CreateQuestsAssets();
        partial void CreateCombatAssets();
        partial void CreateMapAssets();
        partial void CreateInterfaceAssets();

        /// <summary>
        /// Makes an in-memory instance with ScriptableObject.CreateInstance and sets its name;
        /// nothing is saved as a project file here.
        /// </summary>
        public static T New<T>(string name) where T : ScriptableObject
        {
            T asset = ScriptableObject.CreateInstance<T>();
            asset.name = name;
            return asset;
        }

        /// <summary>A building's required items: pairs of item id and count, top slots then bottom slots.</summary>
        public static RestorableObjectItems Requirements(string saveKey, int[] top, int[] bottom)
        {
            // Reads each array as pairs of item id and count. The condition i + 1 < Length drops a
            // trailing odd element, so {7, 3, 9} gives only item 7 needing 3. An empty array adds
            // nothing, and a null array throws on Length.
            var r = new RestorableObjectItems { name = saveKey };
            for (int i = 0; i + 1 < top.Length; i += 2) r.TopRestorableList.Add(new RestorableItem { ItemID = top[i], RequiredCount = top[i + 1] });
            for (int i = 0; i + 1 < bottom.Length; i += 2) r.BottomRestorableList.Add(new RestorableItem { ItemID = bottom[i], RequiredCount = bottom[i + 1] });
            return r;
        }
    }
}
