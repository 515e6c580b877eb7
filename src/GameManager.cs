/*
 * Runs the game's session against a web backend. On start it checks the app version with the
 * server, downloads shared game data into the storage assets, signs the player in, and picks the
 * first scene from the server's answers. Every scene change passes through a save step: it posts
 * the player's state in parallel requests and waits until each request clears its coroutine field,
 * then loads the next scene asynchronously with time frozen. When a gameplay scene becomes active,
 * the player's account data is fetched into PlayerPrefs in parallel, and the player prefab is
 * spawned only after every download field is null. Pausing or quitting runs the same save without
 * changing scene, and a timer polls an online endpoint about every 40 seconds.
 */
using GooglePlayGames;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

/// <summary>
/// Every save and load coroutine runs on this component and reports completion through the
/// Coroutine fields declared near the end of the class.
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// PlayerSpown instantiates this once per gameplay scene and then finds the instance again by
    /// playerTag, so the prefab must carry that tag and a PlayerManager component.
    /// </summary>
    [Tooltip("Player prefab")] public GameObject playerPrefab;
    /// <summary>
    /// Instantiated after the player in each gameplay scene, so its scripts find a player that
    /// already exists.
    /// </summary>
    public GameObject userInterface;
    public GameObject bloodParticle;
    /// <summary>
    /// Set by PlayerSpown and PlayerRebornInSameLoacation. The upload coroutines read inventory,
    /// quests, rewards and the account ID through it.
    /// </summary>
    private PlayerManager playerManager;

    /// <summary>
    /// Fetched from this same GameObject in Start. InitializePurchasing is called on it only after
    /// DownloadStartingInfo has finished every catalog download.
    /// </summary>
    [HideInInspector] public PurchaseManager purchaseManager;

    public ScenesManager scenesManager;
    public PlayerStatsSO playerStatsSO;
    public PlayerChestSO playerChestSO;

    public ItemsStorage itemsStorage;
    public RecipesStorage recipesStorage;
    public TechnologiesTree technologiesTree;
    public LocalizationDictionary localizationDictionary;
    public ShopItemStorage shopItemStorage;
    /// <summary>
    /// Its items are merged into the inventory at spawn. Entries left with a count of zero are then
    /// removed, so only leftovers stay in the cloud list.
    /// </summary>
    public CloudStorage cloudStorage;
    public DialogsStorage dialogsStorage;
    public RewardsStorage rewardsStorage;
    public QuestStorage plotStorage;
    public QuestStorage dailyQuestsStorge;
    /// <summary>
    /// Overwritten in place from server JSON by DownloadPlayerRestObjects and stamped with
    /// currentID before each upload.
    /// </summary>
    public RestorableObjects playerRestObjects;

    /// <summary>
    /// Filled in place by DownloadRestObjects.
    /// </summary>
    public RestorableObjectsItemsStorage restItemsSotrage;

    /// <summary>
    /// Handle of the DownloadParameters run. CheckSceneAndSpawnPlayer stops it before starting a
    /// new one.
    /// </summary>
    private Coroutine loadingPlayerCoroutine;
    /// <summary>
    /// Handle of the UploadingParameters wrapper. The wrapper clears it at its end, and
    /// LoadingMapScene refuses to start a save while it is set.
    /// </summary>
    private Coroutine savePlayerCoroutine;

    [Tooltip("Event for show GlobalMap")] public GameEvent showMapUI;
    [Tooltip("Event for show LoadingScreen")] public GameEvent showLoadingScreen;
    [Tooltip("Event for hide LoadingScreen")] public GameEvent hideLoadingScreen;
    [Tooltip("Event for show MainUI")] public GameEvent showUIScreen;
    [Tooltip("Event for show DisconnectedUI")] public GameEvent showNetworkErrorScreen;
    [Tooltip("Event for show OldVersion")] public GameEvent showOldVersion;
    /// <summary>
    /// Gates the polling in Update. IsPlayer sets it when checkOnlineStatus is on, and every path
    /// to the network error scene clears it.
    /// </summary>
    private bool checkOnline;

    /// <summary>
    /// Static base address chosen in Start. Every request URL in this class is built by appending a
    /// path to it, so it must be set before CheckVersion runs.
    /// </summary>
    [HideInInspector] public static string webAddress;
    /// <summary>
    /// Account identifier sent as googleID in every per-player request. It holds the Google Play
    /// user ID after a successful sign-in, or the device identifier as a fallback.
    /// </summary>
    [HideInInspector] public string currentID;
    /// <summary>
    /// Makes DownloadStartingInfo start its catalog downloads only once, even if it is called
    /// again.
    /// </summary>
    private bool startLoading;
    /// <summary>
    /// Set when the version check lets the game proceed. Saves on quit or pause happen only after
    /// that.
    /// </summary>
    private bool playerLoaded;
    public string webTest = "http://test.game-backend.example/api/";
    private readonly string webBase = "http://live.game-backend.example/api/";
    /// <summary>
    /// Kept between spawns. If a scene has none of the tagged spawn points, the player appears at
    /// the previous position, or at the origin on the first spawn.
    /// </summary>
    private Vector3 loadingPosition = new Vector3(0, 0, 0);

    /// <summary>
    /// When false, a server version that differs from Application.version does not block loading.
    /// </summary>
    public bool checkVersion = true;
    /// <summary>
    /// Selects which of the two base addresses Start assigns to webAddress.
    /// </summary>
    public bool testVersion = true;
    /// <summary>
    /// Overwritten with currentID in IsPlayer.
    /// </summary>
    public string newPlayerID = "newPlayer";
    public string playerTag = "Player";
    public string tagRebornPoint = "RebornPoint";
    public string tagMapPoint = "MapPoint";
    public string tagIslandPoint = "IslandPoint";
    /// <summary>
    /// PlayerPrefs keys under which downloaded JSON is stored for the spawned player's components
    /// to read. playerTechKey and playerTechSave hold the same string, so they name one entry.
    /// </summary>
    private string playerSaveLey = "player_save";
    private string playerPrefsSaveKey = "Inventory";
    private string equipmentSaveKey = "Equipment";
    private string playerTechKey = "player_tech_save";
    private string queueSaveKey = "CraftQueue";
    private string readyItemsSaveKey = "ReadyItems";
    private string savePlayerChestKey = "PlayerChest";
    private string playerShipSave = "Ship";
    private string playerTechSave = "player_tech_save";
    private string shopItemSave = "shop_storage";
    private string playerCloudKey = "cloud_storage";
    private string questKey = "QuestsData";
    private string playerRewardsKey = "PlayerRewards";
    private string playerPlotKey = "PlotController";
    private string prefixLanguage = "localization_";
    /// <summary>
    /// The only value ClearPrefs keeps, so the chosen language survives an account reset.
    /// </summary>
    private string playerCurrentLanguage = "curent_game_language";

    /// <summary>
    /// When false, IsPlayer never turns on the periodic online check.
    /// </summary>
    public bool checkOnlineStatus = true;
    /// <summary>
    /// When false, sending the app to the background does not trigger a save.
    /// </summary>
    public bool saveOnPause = true;

    /// <summary>
    /// Unity's async scene load stops reporting progress at 0.9 while allowSceneActivation is
    /// false. The threshold must therefore be at most 0.9, or the loading loop never activates the
    /// scene.
    /// </summary>
    private float loadReadyPercent = 0.9f;
    private const string appKey = "YOUR_APPODEAL_APP_KEY";

    /// <summary>
    /// Initializes rewarded-video ads, keeps the screen awake, picks the backend address and starts
    /// the version check that drives all later loading.
    /// </summary>
    void Start()
    {
		AppodealAds.Unity.Api.Appodeal.disableLocationPermissionCheck();
		AppodealAds.Unity.Api.Appodeal.initialize (appKey, AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO);
		Debug.Log("bundle - " + Application.version);
        purchaseManager = gameObject.GetComponent<PurchaseManager>();

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // This must run before CheckVersion starts, because the version request URL begins with
        // webAddress.
        if (testVersion)
        {
            webAddress = webTest;
        }
        else
        {
            webAddress = webBase;
        }
        StartCoroutine(CheckVersion());
    }

    /// <summary>
    /// Seconds accumulated by Update between online checks.
    /// </summary>
    float timer = 0;
    private Coroutine chackOnlineCoroutine;

    /// <summary>
    /// Polls only while checkOnline is set and the current scene is neither promo nor gender
    /// selection. The timer keeps counting in other scenes and restarts at zero after each check.
    /// At 60 frames per second a check fires after roughly 2400 frames.
    /// </summary>
    void Update()
    {
        if (checkOnline && scenesManager.currentScene != scenesManager.promoScene && scenesManager.currentScene != scenesManager.genderSelectScene)
        {
            timer += Time.deltaTime;
            if (timer > 40)
            {
                timer = 0;
                if (chackOnlineCoroutine != null)
                {
                    chackOnlineCoroutine = null;
                }
                chackOnlineCoroutine = StartCoroutine(ChackOnline());
            }
        }
    }

    /// <summary>
    /// Sends the account ID to the online endpoint. A transport or HTTP failure, or a body that
    /// parses as true, raises the error screen, stops polling and goes to the network error scene
    /// through LoadingScene, so a save runs first. A body of false, or one that does not parse,
    /// changes nothing.
    /// </summary>
    public IEnumerator ChackOnline()
    {
        string url = webAddress + "online?googleID=" + currentID;
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                showNetworkErrorScreen.Raise();
                checkOnline = false;
                LoadingScene(scenesManager.networkErrorScene);
            }
            else
            {
                // bool.TryParse ignores case and trims surrounding whitespace, so a body such as "
                // True" parses as true.
                if (bool.TryParse(www.downloadHandler.text, out bool online))
                {
                    if (online)
                    {
                        showNetworkErrorScreen.Raise();
                        checkOnline = false;
                        LoadingScene(scenesManager.networkErrorScene);
                    }}
            }
        }

        // Cleared so the field reflects that no check is in flight.
        chackOnlineCoroutine = null;
    }

    /// <summary>
    /// Saves only after the version check passed, and only outside the four non-gameplay scenes.
    /// Passing true to UploadingParameters skips the loading screen and the scene change. Sign-out
    /// runs whenever the player was loaded, even if no save was started.
    /// </summary>
    private void OnApplicationQuit()
    {
        if (playerLoaded)
        {
            if (scenesManager.currentScene != scenesManager.genderSelectScene)
            {
                if (scenesManager.currentScene != scenesManager.startLoadingScene)
                {
                    if (scenesManager.currentScene != scenesManager.promoScene)
                    {
                        if (scenesManager.currentScene != scenesManager.networkErrorScene)
                        {
                            if (savePlayerCoroutine != null)
                            {
                                savePlayerCoroutine = null;
                            }
                            savePlayerCoroutine = StartCoroutine(UploadingParameters(true));
                        }
                    }
                }
            }
            PlayGamesPlatform.Instance.SignOut();
        }
    }

    /// <summary>
    /// Reacts only when the app goes to the background (pauseStatus true). Resuming does nothing.
    /// The scene checks match OnApplicationQuit, so no save is attempted before a player exists.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (saveOnPause)
        {
            if (pauseStatus)
            {
                if (playerLoaded)
                {
                    if (scenesManager.currentScene != scenesManager.genderSelectScene)
                    {
                        if (scenesManager.currentScene != scenesManager.startLoadingScene)
                        {
                            if (scenesManager.currentScene != scenesManager.promoScene)
                            {
                                if (scenesManager.currentScene != scenesManager.networkErrorScene)
                                {
                                    if (savePlayerCoroutine != null)
                                    {
                                        savePlayerCoroutine = null;
                                    }
                                    savePlayerCoroutine = StartCoroutine(UploadingParameters(true));
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Removes the per-account entries written by the download coroutines, so a new sign-in does
    /// not read another account's inventory, quests or chest. The language key and any other prefs
    /// are kept.
    /// </summary>
    private void ClearPlayerPrefs()
    {
        PlayerPrefs.DeleteKey(playerSaveLey);
        PlayerPrefs.DeleteKey(playerPrefsSaveKey);
        PlayerPrefs.DeleteKey(equipmentSaveKey);
        PlayerPrefs.DeleteKey(playerTechKey);
        PlayerPrefs.DeleteKey(queueSaveKey);
        PlayerPrefs.DeleteKey(readyItemsSaveKey);
        PlayerPrefs.DeleteKey(savePlayerChestKey);
        PlayerPrefs.DeleteKey(playerTechSave);
        PlayerPrefs.DeleteKey(shopItemSave);
        PlayerPrefs.DeleteKey(playerCloudKey);
        PlayerPrefs.DeleteKey(questKey);
        PlayerPrefs.DeleteKey(playerRewardsKey);
    }

    /// <summary>
    /// DeleteAll also removes the language, so it is read first and written back afterwards.
    /// </summary>
    private void ClearPrefs()
    {
        var currentLanguage = PlayerPrefs.GetString(playerCurrentLanguage);
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetString(playerCurrentLanguage, currentLanguage);
    }

    /// <summary>
    /// Entry point after sign-in. It clears cached account data, settles the ID, starts online
    /// polling, and asks the server whether the account exists. On success it fetches the home
    /// chest and restorable objects one after the other, then hands off to GetPlayerRaftState to
    /// choose the first scene.
    /// </summary>
    private IEnumerator IsPlayer()
    {
        ClearPlayerPrefs();
        // Fallback for a failed or skipped Google sign-in. The account is then keyed by this
        // device's identifier.
        if (currentID == null || currentID == string.Empty)
        {
            currentID = SystemInfo.deviceUniqueIdentifier;
        }
        newPlayerID = currentID;
        if (checkOnlineStatus)
        {
            checkOnline = true;
        }
        string url = webAddress + "player?googleID=" + currentID;
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
                Debug.Log(www.responseCode);
                Debug.Log(www.downloadHandler.text);
                // A 404 means the server has no player for this ID. All prefs except the language
                // are wiped and the promo scene starts a new account. Any other error goes to the
                // network error scene.
                if (www.responseCode == 404)
                {
                    ClearPrefs();
                    ChangeScene(scenesManager.promoScene);
                }
                else
                {
                    showNetworkErrorScreen.Raise();
                    checkOnline = false;
                    ChangeScene(scenesManager.networkErrorScene);
                }
            }
            else
            {
                // The home chest and the restorable objects read their saves when their scene starts, before DownloadParameters runs.
                yield return StartCoroutine(DownloadPlayerChest());
                yield return StartCoroutine(DownloadPlayerRestObjects());
                // Not awaited, so IsPlayer finishes while the raft request is still running. The
                // scene change happens when that request returns.
                StartCoroutine(GetPlayerRaftState());
            }
        }
    }

    /// <summary>
    /// Chooses the first gameplay scene. A response body of exactly "3" loads the global map, and
    /// any other successful body loads the home scene. These first loads use ChangeScene, so no
    /// save runs before them.
    /// </summary>
    private IEnumerator GetPlayerRaftState()
    {
        string url = webAddress + "raft?googleID=" + currentID;
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
                Debug.Log(www.responseCode);
                showNetworkErrorScreen.Raise();
                checkOnline = false;
                ChangeScene(scenesManager.networkErrorScene);
            }
            else
            {
                if (www.downloadHandler.text == "3")
                {
                    ChangeScene(scenesManager.globalMapScene);
                }
                else
                {
                    ChangeScene(scenesManager.homeScene);
                }
            }
        }
    }

    /// <summary>
    /// Called when a new account is confirmed. The loading screen is raised before the request so
    /// it covers the wait.
    /// </summary>
    public void CreateNewPlayer(PlayerStats playerStats)
    {
        showLoadingScreen.Raise();
        StartCoroutine(NewPlayer(playerStats));
    }

    /// <summary>
    /// Stamps currentID into the stats before serializing, posts them, and loads the home scene
    /// whether or not the post succeeded, so a failed creation is only logged.
    /// </summary>
    private IEnumerator NewPlayer(PlayerStats playerStats)
    {
        string url = webAddress + "player";
        playerStats.googleID = currentID;
        SaveLoadPlayer saveLoad = new SaveLoadPlayer();
        var saveFile = saveLoad.SendPlayer(playerStats);
        var encodedText = UTF8Encoding.UTF8.GetBytes(saveFile);
        // Put builds a raw upload body from the bytes. Switching the method to POST keeps that
        // JSON body unencoded, and the header tells the server how to read it.
        UnityWebRequest www = UnityWebRequest.Put(url, encodedText);

        www.method = "POST";
        www.SetRequestHeader("Content-Type", "application/json");
        yield return www.SendWebRequest();
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
            Debug.Log(www.responseCode);
        }
        else
        {
            Debug.Log(www.downloadHandler.text);
        }
        // This request is not in a using block, so it is released here.
        www.Dispose();
        ChangeScene(scenesManager.homeScene);
    }

    /// <summary>
    /// Activates the Play Games platform and starts authentication. IsPlayer runs inside the
    /// callback on both success and failure, so a failed sign-in continues with whatever currentID
    /// holds. currentScene is set as soon as authentication starts, so LoadingSceneRealProgress
    /// will skip unloading the startup scene.
    /// </summary>
    void StartLoadingPlayer()
    {
        PlayGamesPlatform.Activate();
        Social.localUser.Authenticate(success =>
        {
            if (success)
            {
                // Both checks are needed: a null ID passes the empty-string test and is then
                // stopped by the null test, and currentID keeps its old value.
                if (Social.localUser.id != string.Empty)
                {
                    if (Social.localUser.id != null)
                    {
                        currentID = Social.localUser.id;
                    }
                }
            }
            StartCoroutine(IsPlayer());
        });
        Debug.Log("Android - current platform");
        scenesManager.currentScene = scenesManager.startLoadingScene;
    }

    /// <summary>
    /// Destroys every object tagged as a player, so exactly one exists after the new spawn. Then it
    /// restarts the account download that ends in PlayerSpown.
    /// </summary>
    void CheckSceneAndSpawnPlayer()
    {
        GameObject[] players = GameObject.FindGameObjectsWithTag(playerTag);
        if (players != null)
        {
            foreach (var player in players)
            {
                Destroy(player);
            }
        }
        // Stopping the old DownloadParameters does not stop the per-item downloads it started,
        // because each was started as its own coroutine.
        if (loadingPlayerCoroutine != null)
        {
            StopCoroutine(loadingPlayerCoroutine);
            loadingPlayerCoroutine = null;
        }
        loadingPlayerCoroutine = StartCoroutine(DownloadParameters());
    }

    /// <summary>
    /// Public way to change scene with a save. It cancels a pending save wrapper and starts a new
    /// one that loads name once every upload has finished.
    /// </summary>
    public void LoadingScene(string name)
    {
        if (savePlayerCoroutine != null)
        {
            StopCoroutine(savePlayerCoroutine);
            savePlayerCoroutine = null;
        }
        savePlayerCoroutine = StartCoroutine(UploadingParameters(false, name));
    }

    /// <summary>
    /// Unlike LoadingScene, this does nothing while a save is pending, so repeated calls do not
    /// restart the save.
    /// </summary>
    public void LoadingMapScene()
    {
        if (savePlayerCoroutine == null)
        {
            savePlayerCoroutine = StartCoroutine(UploadingParameters(false, scenesManager.globalMapScene));
        }
    }

    /// <summary>
    /// Builds the player for the active scene from data the downloads left in PlayerPrefs. A dead
    /// player spawns at the reborn point if the scene has one, otherwise at the usual spawn point.
    /// A dead player is revived at half of each maximum: 100 max HP gives 50. Then it instantiates
    /// the effects and UI, loads inventory and equipment, merges cloud items and shows the right
    /// UI.
    /// </summary>
    private void PlayerSpown()
    {
        GameObject rebornPoint = GameObject.FindGameObjectWithTag(tagRebornPoint);
        PlayerStats newPlayerStats = new SaveLoadPlayer().LoadPlayer();
        // SaveLoadPlayer.LoadPlayer reads the stats that LoadPlayer stored just before, so the
        // spawn point is chosen from server data, not from the player object.
        if (newPlayerStats.isDie == true)
        {
            // Setting fromMap makes SelectSpownPosition prefer the map point when the scene has no
            // reborn point.
            scenesManager.fromMap = true;
            if (rebornPoint != null)
            {
                loadingPosition = rebornPoint.transform.position;
            }
            else
            {
                SelectSpownPosition();
            }
        }
        else
        {
            SelectSpownPosition();
        }

        Instantiate(playerPrefab, loadingPosition, Quaternion.identity);
        playerManager = GameObject.FindGameObjectWithTag(playerTag).GetComponent<PlayerManager>();
        // The instantiated player reads its own stats, so the death flag is checked again on the
        // live object and cleared there. The next save therefore uploads a living player.
        if (playerManager.currentPlayerStats.isDie)
        {
            Debug.Log("Player Die");
            if (playerManager.currentPlayerStats.isSpawnInLocation)
            {
                playerManager.currentPlayerStats.isSpawnInLocation = false;
            }
            playerManager.currentPlayerStats.isDie = false;
            playerManager.currentPlayerStats.playerCurrentHP = playerManager.currentPlayerStats.playerMaximumHP / 2;
            playerManager.currentPlayerStats.playerCurrentSatiety = playerManager.currentPlayerStats.playerMaximumSatiety / 2;
            playerManager.currentPlayerStats.playerCurrentThirst = playerManager.currentPlayerStats.playerMaximumThirst / 2;
            playerManager.currentPlayerStats.playerCurrentPower = playerManager.currentPlayerStats.playerMaximumPower / 2;
        }

        // Only scenes listed as game scenes are recorded as the previous island, so the map and
        // menus never overwrite it.
        if (scenesManager.gameScenes.Contains(scenesManager.currentScene))
            playerStatsSO.SetPrevIsland(scenesManager.currentScene);

        Instantiate(bloodParticle);
        Instantiate(userInterface);
        // Inventory must be loaded before the cloud merge below, otherwise the merged items would
        // be replaced by the saved inventory.
        playerManager.playerInventory.LoadInventoryData();
        playerManager.playerInventory.LoadEquipmentData();
        foreach (CloudItem cloudItem in cloudStorage.cloudItems.cloudItems)
        {
            playerManager.playerInventory.ComplexAdd(cloudItem);
        }
        // The list is pruned only after the loop, because removing entries while a foreach runs
        // over the same list would throw.
        cloudStorage.cloudItems.cloudItems.RemoveAll(cloudItem => cloudItem.count == 0);
        hideLoadingScreen.Raise();

        // The global map gets its own UI event. Every other gameplay scene gets the main UI.
        if (scenesManager.currentScene != scenesManager.globalMapScene)
        {
            showUIScreen.Raise();
        }
        if (scenesManager.currentScene == scenesManager.globalMapScene)
        {
            showMapUI.Raise();
        }
        playerManager.ShowStats();
    }

    /// <summary>
    /// Uses the map point when fromMap is set and the scene has one. Otherwise it uses the island
    /// point. With neither, loadingPosition is left unchanged.
    /// </summary>
    private void SelectSpownPosition()
    {
        GameObject mapPoint = GameObject.FindGameObjectWithTag(tagMapPoint);
        GameObject islandPoint = GameObject.FindGameObjectWithTag(tagIslandPoint);
        if (scenesManager.fromMap && mapPoint != null)
        {
            loadingPosition = mapPoint.transform.position;
        }
        else
        {
            if (islandPoint != null)
            {
                loadingPosition = islandPoint.transform.position;
            }
        }
    }

    /// <summary>
    /// Applies the inventory's death handling, sets home as the target island, then saves and loads
    /// the home scene.
    /// </summary>
    public void PlayerRebornInHomeLocation()
    {
        playerStatsSO.playerManager.playerInventory.OnDie();
        playerStatsSO.SetTargetIsland(scenesManager.homeScene);
        LoadingScene(scenesManager.homeScene);
    }

    /// <summary>
    /// Marks the live player to respawn in place, then saves and reloads the current scene. The
    /// flag travels with the saved stats.
    /// </summary>
    public void PlayerRebornInSameLoacation()
    {
        playerManager = GameObject.FindGameObjectWithTag(playerTag).GetComponent<PlayerManager>();
        playerManager.currentPlayerStats.isSpawnInLocation = true;
        LoadingScene(scenesManager.currentScene);
    }

    /// <summary>
    /// Loads a scene with no save step. It is used for the startup, new-account and error flows,
    /// and as the last step of UploadingParameters.
    /// </summary>
    public void ChangeScene(string sceneName)
    {
        StartCoroutine(LoadingSceneRealProgress(sceneName));
    }

    /// <summary>
    /// Waits briefly, then unloads the current level unless this is the first load from the startup
    /// scene. It loads the target with activation held back and time frozen. Progress is mirrored
    /// to scenesManager.loadingLevel until it reaches loadReadyPercent; then the bar is shown full,
    /// activation is allowed and time resumes. For example, progress 0.45 shows 0.45, and 0.9 shows
    /// 1.
    /// </summary>
    IEnumerator LoadingSceneRealProgress(string sceneName)
    {
        // WaitForSeconds uses scaled time, so this wait runs before timeScale is set to 0 further
        // down.
        yield return new WaitForSeconds(0.1f);
        if (scenesManager.currentScene != scenesManager.startLoadingScene)
        {
            AsyncOperation sceneAO = scenesManager.UploadingLevel();
            while (!sceneAO.isDone)
            {
                yield return null;
            }
        }
        AsyncOperation scene = scenesManager.LoadingLevel(sceneName);
        scene.allowSceneActivation = false;
        // Freezes gameplay while the new scene streams in. It is restored only when activation is
        // allowed.
        Time.timeScale = 0;

        while (!scene.isDone)
        {
            scenesManager.loadingLevel = scene.progress;
            if (scene.progress >= loadReadyPercent)
            {
                scenesManager.loadingLevel = 1;
                scene.allowSceneActivation = true;
                Time.timeScale = 1;
            }
            yield return null;
        }
        // StartNewScene compares against scenesManager.currentScene, so the active scene must be
        // recorded first.
        scenesManager.SetActive(sceneName);
        StartNewScene();
    }

    /// <summary>
    /// Spawns the player in gameplay scenes, that is, any scene other than gender selection,
    /// startup, promo or network error. On the global map it also raises the map UI. The network
    /// error scene gets neither.
    /// </summary>
    private void StartNewScene()
    {
        if (scenesManager.currentScene != scenesManager.genderSelectScene)
        {
            if (scenesManager.currentScene != scenesManager.startLoadingScene)
            {
                if (scenesManager.currentScene != scenesManager.promoScene)
                {
                    if (scenesManager.currentScene != scenesManager.networkErrorScene)
                    {
                        CheckSceneAndSpawnPlayer();
                    }
                }
            }
        }

        if (scenesManager.currentScene != scenesManager.networkErrorScene)
        {
            if (scenesManager.currentScene == scenesManager.globalMapScene)
            {
                showMapUI.Raise();
            }
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// Starts every upload at once. Each upload sets its own handle field to null when it ends, and
    /// this wrapper polls those fields once per frame. The chest upload starts only in the home
    /// scene; elsewhere its field stays null and is not waited on. The startLoading parameter hides
    /// the field of the same name: true, as passed from quit and pause, means no loading screen and
    /// no scene change.
    /// </summary>
    private IEnumerator UploadingParameters(bool startLoading = false, string sceneName = "")
    {
        Debug.Log("Saving...");
        uploadPlayer = StartCoroutine(SavePlayer());
        uploadPlayerQuests = StartCoroutine(UploadPlayerQuests());
        uploadEquipment = StartCoroutine(UploadEquipment());
        uploadInventory = StartCoroutine(UploadInventory());
        uploadPlayerTech = StartCoroutine(SavePlayerTech());
        uploadCraftQueue = StartCoroutine(UploadCraftQueue());
        uploadReadyItems = StartCoroutine(UploadReadyItems());
        uploadPlayerRewards = StartCoroutine(UploadPlayerRewards());
        uploadPlayerRestObjects = StartCoroutine(UploadPlayerRestObjects());

        if (!startLoading)
        {
            showLoadingScreen.Raise();
        }
        // The chest is saved only from the home scene, matching DownloadParameters, which loads it
        // only there.
        if (scenesManager.currentScene == scenesManager.homeScene)
        {
            uploadPlayerChest = StartCoroutine(UploadPlayerChest());
        }

        uploadPlayerCloud = StartCoroutine(UploadPlayerCloud());

        while (uploadPlayer != null || uploadInventory != null || uploadEquipment != null || uploadPlayerTech != null || uploadCraftQueue != null || uploadReadyItems != null || uploadPlayerChest != null || uploadPlayerCloud != null || uploadPlayerQuests != null || uploadPlayerRewards != null|| uploadPlayerRestObjects!= null)
        {
            yield return null;
        }

        // One extra physics step passes before the scene change starts.
        yield return new WaitForFixedUpdate();

        if (!startLoading)
        {
            ChangeScene(sceneName);
        }
        // Cleared last, so LoadingMapScene sees the save as pending until the scene change has
        // been requested.
        savePlayerCoroutine = null;
    }

    /// <summary>
    /// Serializes the live player's stats through SaveLoadPlayer and posts them. A failure is only
    /// logged, and the field is cleared either way so the save wrapper never waits forever.
    /// </summary>
    private IEnumerator SavePlayer()
    {
        string url = webAddress + "player";
        SaveLoadPlayer saveLoad = new SaveLoadPlayer();
        var saveFile = saveLoad.SendPlayer(playerStatsSO.playerManager.currentPlayerStats);
        var encodedText = UTF8Encoding.UTF8.GetBytes(saveFile);
        UnityWebRequest www = UnityWebRequest.Put(url, encodedText);

        www.method = "POST";
        www.SetRequestHeader("Content-Type", "application/json");
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
            Debug.Log(www.responseCode);
        }
        
        www.Dispose();
        uploadPlayer = null;
    }

    /// <summary>
    /// Stamps the current account ID into the restorable objects asset and posts the asset as JSON.
    /// The result is only logged.
    /// </summary>
    private IEnumerator UploadPlayerRestObjects()
    {
        Debug.Log("Begins to upload player rewards");

        string url = webAddress + "restorable-objects";
        playerRestObjects.googleID = currentID;

        var encodedText = UTF8Encoding.UTF8.GetBytes(JsonUtility.ToJson(playerRestObjects));
        UnityWebRequest www = UnityWebRequest.Put(url, encodedText);

        www.method = "POST";
        www.SetRequestHeader("Content-Type", "application/json");
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
            Debug.Log(www.responseCode);
            Debug.Log("PlayerRestObject are not uploaded successfully");
        }
        else
        {
            Debug.Log(JsonUtility.ToJson(playerRestObjects));
            Debug.Log("PlayerRestObject are uploaded successfully");
        }

        www.Dispose();
        uploadPlayerRestObjects = null;
    }

    /// <summary>
    /// Packs quest state into one body. It holds one entry per active quest, with the controller
    /// serialized to a JSON string inside it, plus the star quest and the plot quest in their own
    /// fields. Two active quests give two questsData entries. The account ID comes from the
    /// player's stats, not from currentID.
    /// </summary>
    public IEnumerator UploadPlayerQuests()
    {
        var url = webAddress + "player-quests";

        var playerQuests = playerManager.GetComponent<PlayerQuestsController>();

        var allQuestsData = new AllQuestControllersData();
        allQuestsData.questsData = new List<QuestControllerData>();
        allQuestsData.googleID = playerManager.currentPlayerStats.googleID;
        for (int i = 0; i < playerQuests.quests.Count; i++)
        {
            var questData = new QuestControllerData();
            questData.questID = playerQuests.quests[i].quest.questID;
            questData.questControllerData = JsonUtility.ToJson(playerQuests.quests[i]);

            allQuestsData.questsData.Add(questData);
        }
        var starQuestdata = new QuestControllerData();
        starQuestdata.questID = playerQuests.starQuest.quest.questID;
        starQuestdata.questControllerData = JsonUtility.ToJson(playerQuests.starQuest);
        allQuestsData.starQuest = starQuestdata;
        var plotQuestData = new QuestControllerData();
        // With no current plot quest, the ID is sent as 999 and the controller JSON is left unset.
        if (playerQuests.plotController.currentQuest.quest == null)
        {
            plotQuestData.questID = 999;
        }
        else
        {
            plotQuestData.questID = playerQuests.plotController.currentQuest.quest.questID;
            plotQuestData.questControllerData = JsonUtility.ToJson(playerQuests.plotController.currentQuest);
        }
        allQuestsData.plotQuest = plotQuestData;

        var encodedText = UTF8Encoding.UTF8.GetBytes(JsonUtility.ToJson(allQuestsData));
        UnityWebRequest www = UnityWebRequest.Put(url, encodedText);

        www.method = "POST";
        www.SetRequestHeader("Content-Type", "application/json");
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
            Debug.Log(www.responseCode);
        }

        www.Dispose();
        uploadPlayerQuests = null;
    }

    /// <summary>
    /// Sends each reward as a pair of its count and the reward's ID under the current account. With
    /// no rewards, the list in the body is empty.
    /// </summary>
    public IEnumerator UploadPlayerRewards()
    {
        var url = webAddress + "player-rewards";

        var playerRewards = playerManager.GetComponent<PlayerRewards>();

        var allData = new AllChestData();
        allData.googleID = currentID;

        for (int i = 0; i < playerRewards.rewards.Count; i++)
        {
            allData.allChestDatas.Add(new ChestData(playerRewards.rewards[i].count, playerRewards.rewards[i].reward.id));
        }

        var encodedText = UTF8Encoding.UTF8.GetBytes(JsonUtility.ToJson(allData));
        UnityWebRequest www = UnityWebRequest.Put(url, encodedText);

        www.method = "POST";
        www.SetRequestHeader("Content-Type", "application/json");
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
            Debug.Log(www.responseCode);

            Debug.Log("Player Rewards DEOSNT Uploaded successfully");
        }

        www.Dispose();
        uploadPlayerRewards = null;
    }

    /// <summary>
    /// Posts only the current plot quest to the quests endpoint. The controller is serialized even
    /// when it has no quest, and the ID is then -1.
    /// </summary>
    public IEnumerator UploadPlayerPlot()
    {
        var url = webAddress + "player-quests";

        var playerPlot = playerManager.GetComponent<PlotController>();

        var plotQuestData = new QuestControllerData();
        if (playerPlot.currentQuest.quest != null)
		{
            plotQuestData.questID = playerPlot.currentQuest.quest.questID;
        }
        else
		{
            plotQuestData.questID = -1;
        }
        plotQuestData.questControllerData = JsonUtility.ToJson(playerPlot.currentQuest);
        var allQuestsData = new AllQuestControllersData();
        allQuestsData.questsData.Add(plotQuestData);

        allQuestsData.googleID = currentID;
        
        var encodedText = UTF8Encoding.UTF8.GetBytes(JsonUtility.ToJson(plotQuestData));
        UnityWebRequest www = UnityWebRequest.Put(url, encodedText);

        www.method = "POST";
        www.SetRequestHeader("Content-Type", "application/json");
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
            Debug.Log(www.responseCode);
        }

        uploadPlayerPlot = null;
    }

    /// <summary>
    /// Posts the player's technology list from playerStatsSO as JSON.
    /// </summary>
    private IEnumerator SavePlayerTech()
    {
        string url = webAddress + "tech-list";
        var encodedText = UTF8Encoding.UTF8.GetBytes(JsonUtility.ToJson(playerStatsSO.playerTechnologies.playerTechnologies));
        UnityWebRequest www = UnityWebRequest.Put(url, encodedText);

        www.method = "POST";
        www.SetRequestHeader("Content-Type", "application/json");
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
            Debug.Log(www.responseCode);
        }

        www.Dispose();
        uploadPlayerTech = null;
    }

    /// <summary>
    /// Serializes each inventory slot to its own JSON string and pairs it with the slot's item ID.
    /// The outer JSON therefore carries each slot as an escaped string: 20 slots produce 20
    /// SlotData entries.
    /// </summary>
    private IEnumerator UploadInventory()
    {
        string url = webAddress + "inventory";
        var slotDatas = new List<SlotData>();
        foreach (var slot in playerManager.playerInventory.inventorySlots) 
        {
            var jsonSlot = JsonUtility.ToJson(slot);
            var itemID = slot.ItemID;
            slotDatas.Add(new SlotData(jsonSlot, itemID));
        }
        var allSlotData = new AllSlotData();
        allSlotData.slotsData = slotDatas.ToArray();
        allSlotData.googleID = playerManager.currentPlayerStats.googleID;
        var encodedText = UTF8Encoding.UTF8.GetBytes(JsonUtility.ToJson(allSlotData));
        UnityWebRequest www = UnityWebRequest.Put(url, encodedText);

        www.method = "POST";
        www.SetRequestHeader("Content-Type", "application/json");
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error + " " + www.responseCode);
        }
        www.Dispose();
        uploadInventory = null;
    }

    /// <summary>
    /// Same packing as UploadInventory, applied to the equipment slots.
    /// </summary>
    private IEnumerator UploadEquipment()
    {
        string url = webAddress + "equipment";
        var slotDatas = new List<SlotData>();
        foreach (var slot in playerManager.playerInventory.EquipmentSlots)
        {
            var jsonSlot = JsonUtility.ToJson(slot);
            var itemID = slot.ItemID;
            slotDatas.Add(new SlotData(jsonSlot, itemID));
        }
        var allSlotData = new AllSlotData();
        allSlotData.slotsData = slotDatas.ToArray();
        allSlotData.googleID = playerManager.currentPlayerStats.googleID;
        var encodedText = UTF8Encoding.UTF8.GetBytes(JsonUtility.ToJson(allSlotData));
        UnityWebRequest www = UnityWebRequest.Put(url, encodedText);

        www.method = "POST";
        www.SetRequestHeader("Content-Type", "application/json");
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error + " " + www.responseCode);
        }
        www.Dispose();
        uploadEquipment = null;
    }

    /// <summary>
    /// Sends the craft queue as it stands in playerStatsSO under the player's account ID.
    /// </summary>
    public IEnumerator UploadCraftQueue()
    {
        string url = webAddress + "items-in-craft";
        var allItemsInCraft = new AllItemsInCraft();
        allItemsInCraft.itemsInCraft = playerStatsSO.craftQueueController.craftQueue;
        allItemsInCraft.googleID = playerManager.currentPlayerStats.googleID;
        var encodedText = UTF8Encoding.UTF8.GetBytes(JsonUtility.ToJson(allItemsInCraft));
        UnityWebRequest www = UnityWebRequest.Put(url, encodedText);
        www.method = "POST";
        www.SetRequestHeader("Content-Type", "application/json");
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error + " " + www.responseCode);
        }
        www.Dispose();
        uploadCraftQueue = null;
    }

    /// <summary>
    /// A missing chest clears the field and ends at once, so the save wrapper does not stall
    /// outside a loaded home chest. Otherwise all chest lists are flattened in order: two lists of
    /// 10 slots give 20 entries, list 0 first.
    /// </summary>
    public IEnumerator UploadPlayerChest()
    {
        var url = webAddress + "player-chest-items";
        var slotDatas = new List<SlotData>();
        if (playerChestSO.playerChest == null)
        {
            uploadPlayerChest = null;
            yield break;
        }
        else
        {
            for (int i = 0; i < playerChestSO.playerChest.playerChestLists.Count; i++)
            {
                for (int j = 0; j < playerChestSO.playerChest.playerChestLists[i].Count; j++)
                {
                    var slot = (playerChestSO.playerChest.playerChestLists[i][j]);
                    var jsonSlot = JsonUtility.ToJson(slot);
                    var itemID = slot.ItemID;
                    slotDatas.Add(new SlotData(jsonSlot, itemID));
                }
            }
        }
        var allSlotData = new AllSlotData();
        allSlotData.slotsData = slotDatas.ToArray();
        allSlotData.googleID = playerManager.currentPlayerStats.googleID;
        var encodedText = UTF8Encoding.UTF8.GetBytes(JsonUtility.ToJson(allSlotData));
        UnityWebRequest www = UnityWebRequest.Put(url, encodedText);

        www.method = "POST";
        www.SetRequestHeader("Content-Type", "application/json");
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error + " " + www.responseCode);
        }
        www.Dispose();
        uploadPlayerChest = null;
    }

    /// <summary>
    /// Sends finished crafted items waiting for pickup, packed slot by slot like the inventory.
    /// </summary>
    public IEnumerator UploadReadyItems()
    {
        var url = webAddress + "after-craft-items";
        var slotDatas = new List<SlotData>();
        foreach (var slot in playerStatsSO.craftQueueController.readyItems)
        {
            var jsonSlot = JsonUtility.ToJson(slot);
            var itemID = slot.ItemID;
            slotDatas.Add(new SlotData(jsonSlot, itemID));
        }

        var allSlotData = new AllSlotData();
        allSlotData.slotsData = slotDatas.ToArray();
        allSlotData.googleID = playerManager.currentPlayerStats.googleID;
        var encodedText = UTF8Encoding.UTF8.GetBytes(JsonUtility.ToJson(allSlotData));
        UnityWebRequest www = UnityWebRequest.Put(url, encodedText);

        www.method = "POST";
        www.SetRequestHeader("Content-Type", "application/json");
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error + " " + www.responseCode);
        }
        www.Dispose();
        uploadReadyItems = null;
    }

    /// <summary>
    /// Posts the whole cloud items object as-is. On failure it also logs the body and the server's
    /// reply for diagnosis.
    /// </summary>
    IEnumerator UploadPlayerCloud()
    {
        var url = webAddress + "cloud-items";

        var encodedText = UTF8Encoding.UTF8.GetBytes(JsonUtility.ToJson(cloudStorage.cloudItems));
        UnityWebRequest www = UnityWebRequest.Put(url, encodedText);

        www.method = "POST";
        www.SetRequestHeader("Content-Type", "application/json");
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(encodedText);
            Debug.Log(www.error);
            Debug.Log(www.responseCode);
            Debug.Log(www.downloadHandler.text);
            Debug.Log(www.uploadHandler.data);
        }

        www.Dispose();
        uploadPlayerCloud = null;
    }

    /// <summary>
    /// Mirror of UploadingParameters for downloads. Each request writes its result to PlayerPrefs
    /// or a storage asset and clears its field. When every field is null, the player is spawned
    /// from that data. The chest is fetched only in the home scene, as on upload.
    /// </summary>
    IEnumerator DownloadParameters()
    {
        Debug.Log("Loading...");
        downloadPlayer = StartCoroutine(LoadPlayer());
        downloadQuests = StartCoroutine(DownloadPlayerQuests());
        downloadEquipment = StartCoroutine(DownloadEquipment());
        downloadInventory = StartCoroutine(DownloadInventory());
        downloadPlayerTech = StartCoroutine(LoadPlayerTech());
        downloadCraftQueue = StartCoroutine(DownloadCraftQueue());
        downloadReadyItems = StartCoroutine(DownloadReadyItems());
        downloadPlayerRewards = StartCoroutine(DownloadPlayerRewards());
        downloadPlayerRestObjects = StartCoroutine(DownloadPlayerRestObjects());
        if (scenesManager.currentScene == scenesManager.homeScene)
        {
            downloadPlayerChest = StartCoroutine(DownloadPlayerChest());
        }
        downloadPlayerCloud = StartCoroutine(DownloadPlayerCloud());

        while (downloadPlayer != null || downloadInventory != null || downloadEquipment != null || downloadPlayerTech != null || downloadCraftQueue != null || downloadReadyItems != null || downloadPlayerChest != null || downloadPlayerCloud != null || downloadQuests != null || downloadPlayerRewards != null || downloadPlayerRestObjects !=null)
        {
            yield return null;
        }
        yield return new WaitForFixedUpdate();

        PlayerSpown();
    }

    /// <summary>
    /// Stores the quests JSON for the player's quest components. On error the key is overwritten
    /// with an empty string, so quest data from an earlier download is not kept.
    /// </summary>
    private IEnumerator DownloadPlayerQuests()
    {
        var url = webAddress+ "player-quests?googleID=" + currentID;
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
			{
                Debug.Log(www.error);
                PlayerPrefs.SetString(questKey, string.Empty);
            }
            else
            {
                PlayerPrefs.SetString(questKey, www.downloadHandler.text);
            }
        }
        downloadQuests = null;
    }

    /// <summary>
    /// Same pattern as the quests download: an error leaves an empty string, not the previous
    /// rewards.
    /// </summary>
    private IEnumerator DownloadPlayerRewards()
    {
        var url = webAddress + "player-rewards?googleID=" + currentID;
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
                PlayerPrefs.SetString(playerRewardsKey, string.Empty);
            }
            else
            {
                PlayerPrefs.SetString(playerRewardsKey, www.downloadHandler.text);
            }
        }
        downloadPlayerRewards = null;
    }

    /// <summary>
    /// Overwrites the restorable objects asset in place. Fields absent from the JSON keep their
    /// values, and on error the asset is left as it was. IsPlayer also awaits this before the first
    /// scene loads.
    /// </summary>
    private IEnumerator DownloadPlayerRestObjects()
    {

        var url = webAddress + "restorable-objects?googleID=" + currentID;
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
                Debug.Log("PlayerRestObject are downloaded successfully");
                Debug.Log(www.downloadHandler.text);

                JsonUtility.FromJsonOverwrite(www.downloadHandler.text, playerRestObjects);
            }
        }
        downloadPlayerRestObjects = null;
    }

    /// <summary>
    /// Parses the server's player JSON and stores it through SaveLoadPlayer. That is what
    /// PlayerSpown's LoadPlayer call reads back. On failure the previously stored stats remain.
    /// </summary>
    private IEnumerator LoadPlayer()
    {
        string url = webAddress + "player?googleID=" + currentID;
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            yield return www.SendWebRequest();
            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
                Debug.Log(www.responseCode);
            }
            else
            {
                SaveLoadPlayer saveLoad = new SaveLoadPlayer();
                saveLoad.SavePlayer(PlayerStats.CreateFromJson(www.downloadHandler.text));
            }
        }
        downloadPlayer = null;
    }

    /// <summary>
    /// On failure the tech key keeps its old value. Right after sign-in, ClearPlayerPrefs has
    /// removed it, so it is absent.
    /// </summary>
    private IEnumerator LoadPlayerTech()
    {
        var url = webAddress + "tech-list?googleID=" + currentID;
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
                Debug.Log(www.responseCode);
            }
            else
            {
                PlayerPrefs.SetString(playerTechKey, www.downloadHandler.text);
            }
        }
        downloadPlayerTech = null;
    }

    /// <summary>
    /// Writes the raw inventory JSON under the key that LoadInventoryData is read with at spawn. An
    /// error leaves the key as it was.
    /// </summary>
    private IEnumerator DownloadInventory()
    {
        string url = webAddress + "inventory?googleID=" + currentID;
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
                PlayerPrefs.SetString(playerPrefsSaveKey, www.downloadHandler.text);
            }
        }
        downloadInventory = null;
    }

    /// <summary>
    /// Equipment counterpart of DownloadInventory. LoadEquipmentData reads this key at spawn.
    /// </summary>
    private IEnumerator DownloadEquipment()
    {
        string url = webAddress + "equipment?googleID=" + currentID;
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
                PlayerPrefs.SetString(equipmentSaveKey, www.downloadHandler.text);
            }
        }
        downloadEquipment = null;
    }

    /// <summary>
    /// The field is cleared before the final yield, so DownloadParameters can proceed without
    /// waiting for that extra frame.
    /// </summary>
    public IEnumerator DownloadCraftQueue()
    {
        string url = webAddress + "items-in-craft?googleID=" + currentID;
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
                Debug.Log(www.responseCode);
            }
            else
            {
                PlayerPrefs.SetString(queueSaveKey, www.downloadHandler.text);
            }
        }
        downloadCraftQueue = null;
        yield return null;
    }

    public IEnumerator DownloadReadyItems()
    {
        string url = webAddress + "after-craft-items?googleID=" + currentID;
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
                Debug.Log(www.responseCode);
            }
            else
            {
                PlayerPrefs.SetString(readyItemsSaveKey, www.downloadHandler.text);
            }
        }
        downloadReadyItems = null;
        yield return null;
    }

    /// <summary>
    /// Also awaited from IsPlayer before the first scene, so the home chest finds its data already
    /// stored.
    /// </summary>
    public IEnumerator DownloadPlayerChest()
    {
        string url = webAddress + "player-chest-items?googleID=" + currentID;
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
                PlayerPrefs.SetString(savePlayerChestKey, www.downloadHandler.text);
            }
        }
        downloadPlayerChest = null;
    }

    /// <summary>
    /// LoadFromPrefs runs right after the write, so cloudStorage holds the new items before
    /// PlayerSpown merges them into the inventory.
    /// </summary>
    IEnumerator DownloadPlayerCloud()
    {
        string url = webAddress + "cloud-items?googleID=" + currentID;
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
                Debug.Log(www.responseCode);
            }
            else
            {
                PlayerPrefs.SetString(playerCloudKey, www.downloadHandler.text);
                cloudStorage.LoadFromPrefs();
            }
        }
        downloadPlayerCloud = null;
    }

    /// <summary>
    /// Fetches the server's version string with the legacy WWW API. An exact match, or any reply
    /// when checkVersion is off, starts the catalog downloads and the sign-in together. A mismatch
    /// raises the old-version screen. A network error raises only the error screen, with no scene
    /// change and no polling.
    /// </summary>
    private IEnumerator CheckVersion()
    {
        var www = new WWW(webAddress + "version");
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            // The comparison is an exact string match, so "1.2" and "1.2.0" count as different, as
            // would a trailing newline in the reply.
            if (www.text == Application.version)
            {
                playerLoaded = true;
                // Catalog downloads and sign-in run side by side. The account flow does not wait
                // for items, recipes or localization to arrive.
                StartCoroutine(DownloadStartingInfo());
                StartLoadingPlayer();
            }
            else
            {
                if (!checkVersion)
                {
                    playerLoaded = true;
                    StartCoroutine(DownloadStartingInfo());
                    StartLoadingPlayer();
                }
                else
                {
                    showOldVersion.Raise();
                }
            }
        }
        else
        {
            Debug.Log(www.error);
            showNetworkErrorScreen.Raise();
        }
        www.Dispose();
    }

    /// <summary>
    /// Starts the shared-catalog downloads once, guarded by startLoading. It waits until their
    /// fields are null, then builds the language tables and starts purchasing, which can then use
    /// the downloaded shop items. A second call only waits on the same fields.
    /// </summary>
    private IEnumerator DownloadStartingInfo()
    {
        Debug.Log("Start Loading...");
        if (startLoading == false)
        {
            startLoading = true;
            downloadItems = StartCoroutine(DownloadItems());
            downloadReciepes = StartCoroutine(DownloadReciepes());
            downloadTech = StartCoroutine(DownloadTech());
            downloadDialogs = StartCoroutine(DownloadDialogs());
            downloadRewards = StartCoroutine(DownloadRewards());
            downloadBasePlayer = StartCoroutine(DownloadBasePlayer());
            downloadDaiyQStorage = StartCoroutine(DownloadDailyQStorage());
            downloadPlotStorage = StartCoroutine(DownloadPlot());
            downloadShopItems = StartCoroutine(DownloadShopItems());
            downloadEnglich = StartCoroutine(DownloadEnglish());
            downloadRussian = StartCoroutine(DownloadRussian());
            downloadUkrainian = StartCoroutine(DownloadUkrainian());
        }

        while (downloadItems != null || downloadReciepes != null || downloadTech != null|| downloadEnglich != null|| 
            downloadRussian != null|| downloadUkrainian != null||downloadShopItems!=null||downloadBasePlayer!=null||downloadRewards!=null||
            downloadDaiyQStorage != null|| downloadPlotStorage!=null|| downloadRestObjects!= null)
        {
            yield return null;
        }
        localizationDictionary.LoadLanguage();
        purchaseManager.InitializePurchasing();
    }

    /// <summary>
    /// Each handle is non-null from the moment its coroutine starts until the coroutine's last line
    /// clears it. The wait loops poll these fields, so a coroutine that ends without clearing its
    /// field would hold its loop forever.
    /// </summary>
    Coroutine uploadPlayer;
    Coroutine uploadPlayerQuests;
    Coroutine uploadPlayerTech;
    Coroutine uploadEquipment;
    Coroutine uploadInventory;
    Coroutine uploadCraftQueue;
    Coroutine uploadReadyItems;
    Coroutine uploadPlayerChest;
    Coroutine uploadPlayerCloud;
    Coroutine uploadPlayerRewards;
    Coroutine uploadPlayerPlot;
    Coroutine uploadPlayerRestObjects;

    /// <summary>
    /// Per-account download handles polled by DownloadParameters.
    /// </summary>
    Coroutine downloadQuests;
    Coroutine downloadEquipment;
    Coroutine downloadInventory;
    Coroutine downloadPlayerTech;
    Coroutine downloadCraftQueue;
    Coroutine downloadReadyItems;
    Coroutine downloadPlayerChest;
    Coroutine downloadPlayerCloud;
    Coroutine downloadPlayerRewards;
    Coroutine downloadPlayerRestObjects;

    /// <summary>
    /// downloadPlayer belongs to the per-account set. The rest are shared-catalog handles polled by
    /// DownloadStartingInfo.
    /// </summary>
    Coroutine downloadPlayer;
    Coroutine downloadItems;
    Coroutine downloadReciepes;
    Coroutine downloadTech;
    Coroutine downloadDialogs;
    Coroutine downloadBasePlayer;
    Coroutine downloadRewards;
    Coroutine downloadPlotStorage;
    Coroutine downloadDaiyQStorage;
    Coroutine downloadRestObjects;
    Coroutine downloadShopItems;
    Coroutine downloadEnglich;
    Coroutine downloadRussian;
    Coroutine downloadUkrainian;

    /// <summary>
    /// Stores the base player template in the static PlayerStats.playerBase, shared by every
    /// PlayerStats instance.
    /// </summary>
    public IEnumerator DownloadBasePlayer()
    {
        string url = webAddress + "base-player";
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
                PlayerStats.playerBase = PlayerBase.CreateFromJson(www.downloadHandler.text);
            }
        }
        downloadBasePlayer = null;
    }

    /// <summary>
    /// Overwrites restItemsSotrage in place from the response. Fields missing from the JSON keep
    /// their values.
    /// </summary>
    public IEnumerator DownloadRestObjects()
    {
        string url = webAddress + "base-player";
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
                JsonUtility.FromJsonOverwrite(www.downloadHandler.text, restItemsSotrage);
            }
        }

        downloadRestObjects = null;
    }

    /// <summary>
    /// Passes the item catalog JSON to itemsStorage. The count is logged whether or not the request
    /// succeeded.
    /// </summary>
    public IEnumerator DownloadItems()
    {
        string url = webAddress + "item";
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
                itemsStorage.UpdateData(www.downloadHandler.text);
            }
        }

        Debug.Log(itemsStorage.Items.Count);
        downloadItems = null;
    }

    /// <summary>
    /// Overwrites the dialogs asset in place. On error it keeps its current contents.
    /// </summary>
    public IEnumerator DownloadDialogs()
    {
        string url = webAddress + "dialogs";
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
                JsonUtility.FromJsonOverwrite(www.downloadHandler.text, dialogsStorage);
            }
        }

        downloadDialogs = null;
    }

    /// <summary>
    /// Overwrites the rewards catalog in place. The reward IDs that UploadPlayerRewards sends come
    /// from these entries.
    /// </summary>
    public IEnumerator DownloadRewards()
    {
        string url = webAddress + "rewards";
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
                JsonUtility.FromJsonOverwrite(www.downloadHandler.text, rewardsStorage);
            }
        }

        downloadRewards = null;
    }

    /// <summary>
    /// Fills the plot quest storage from the server's JSON.
    /// </summary>
    public IEnumerator DownloadPlot()
    {
        string url = webAddress + "plot-quests";
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
                Debug.Log(www.responseCode);
            }
            else
            {
                plotStorage.UpdateData(www.downloadHandler.text);
            }
        }

        downloadPlotStorage = null;
    }

    /// <summary>
    /// Fills the daily quest storage. It uses the same QuestStorage type as the plot storage, with
    /// a different endpoint.
    /// </summary>
    public IEnumerator DownloadDailyQStorage()
    {
        string url = webAddress + "daily-quests";
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
                Debug.Log(www.responseCode);
            }
            else
            {
                dailyQuestsStorge.UpdateData(www.downloadHandler.text);
            }
        }

        downloadDaiyQStorage = null;
    }

    /// <summary>
    /// Recipe catalog. It is stored as returned, and on error the asset keeps its previous data.
    /// </summary>
    public IEnumerator DownloadReciepes()
    {
        string url = webAddress + "recipe";
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
                recipesStorage.UpdateData(www.downloadHandler.text);
            }
        }

        downloadReciepes = null;
    }

    /// <summary>
    /// Builds the technology tree from the server's JSON.
    /// </summary>
    public IEnumerator DownloadTech()
    {
        string url = webAddress + "technology";
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {
                technologiesTree.Load(www.downloadHandler.text);
            }
        }

        downloadTech = null;
    }

    /// <summary>
    /// Loads the shop catalog before InitializePurchasing runs at the end of DownloadStartingInfo.
    /// </summary>
    public IEnumerator DownloadShopItems()
    {
        string url = webAddress + "shop";

        using(UnityWebRequest request = UnityWebRequest.Get(url))
        {
            yield return request.SendWebRequest();

            if(request.isNetworkError || request.isHttpError)
            {
                Debug.Log(request.error);
            }
            else
            {
                shopItemStorage.LoadItems(request.downloadHandler.text);
            }
        }

        downloadShopItems = null;
    }

    /// <summary>
    /// Each language fetch appends its name to the descriptions path and adds the result under the
    /// matching Languages value. LoadLanguage runs only after all three have finished or failed.
    /// </summary>
    public IEnumerator DownloadEnglish()
    {
        string sufixLanguage = "English";
        var url = webAddress + "descriptions/" + sufixLanguage;
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
                Debug.Log(www.responseCode);
            }
            else
            {
                localizationDictionary.AddLocalization(Languages.English, www.downloadHandler.text);
            }
        }
        downloadEnglich = null;
    }

    /// <summary>
    /// Same request as DownloadEnglish, stored under Languages.Russian.
    /// </summary>
    public IEnumerator DownloadRussian()
    {
        string sufixLanguage = "Russian";
        var url = webAddress + "descriptions/" + sufixLanguage;
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
                Debug.Log(www.responseCode);
            }
            else
            {
                localizationDictionary.AddLocalization(Languages.Russian, www.downloadHandler.text);
            }
        }
        downloadRussian = null;
    }

    /// <summary>
    /// Same request as DownloadEnglish, stored under Languages.Ukrainian.
    /// </summary>
    public IEnumerator DownloadUkrainian()
    {
        string sufixLanguage = "Ukrainian";
        var url = webAddress + "descriptions/" + sufixLanguage;
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
                Debug.Log(www.responseCode);
            }
            else
            {
                localizationDictionary.AddLocalization(Languages.Ukrainian, www.downloadHandler.text);
            }
        }
        downloadUkrainian = null;
    }

}
