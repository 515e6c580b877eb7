/*
 * Keeps the player's per-technology states, stores them in PlayerPrefs as JSON, and times one
 * building at a time against server clocks. StartBuildStudied marks a technology InBuilding and
 * posts to the server, whose reply gives the start time; GetTime then fetches the server's current
 * time, and only then is canBuild set. Update advances that time by frame time, and at zero
 * EndBuildStudied marks the technology Built and raises the end events. GetStartBuilding refetches
 * the start time on enable and on resume, and the list is saved on pause, disable, quit and
 * destroy.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using System.Globalization;

[System.Serializable]
public class PlayerTechnologiesList
{
    public string googleID;

    public List<CurrentPlayerTechnology> playerTechList;
    public bool inBuilding;
    public int idCurrentBuildingTech;
    public DateTime timeStartBuilding;

    public static PlayerTechnologiesList CreateFromJson(string jsonString)
    {
        return JsonUtility.FromJson<PlayerTechnologiesList>(jsonString);
    }
}

public class PlayerTechnologies : MonoBehaviour {

    public TechnologiesTree technologiesTree;

    public PlayerStatsSO playerStatsSO;

    public string playerTechKey = "player_tech_save";

    [Tooltip("Event for building timer")]
    public GameEvent buildingTimerEvent;
    [Tooltip("Event for start building")]
    public GameEvent startBuildingEvent;
    [Tooltip("Event for end building")]
    public GameEvent endBuildingEvent;

    public PlayerTechnologiesList playerTechnologies;

    /// <summary>
    /// Server time from GetTime, advanced each frame by Update; it is compared with
    /// timeStartBuilding, so both sides of the difference come from the server.
    /// </summary>
    private DateTime currentTimer;
    /// <summary>
    /// Remaining build seconds, recomputed on each counting frame, rounded and never below zero.
    /// </summary>
    public float timeToBuild;
    /// <summary>
    /// Set only after GetTime succeeds while building and cleared by EndBuildStudied, so Update
    /// does nothing until server times are known.
    /// </summary>
    private bool canBuild;

    private Coroutine startBuildingCoroutine;
    private BuildingManager buildingManager;

    private string urlString = GameManager.webAddress;

    public event EventHandler onBuildEvent;

    void Start ()
    {
        LoadPlayerTechnologies();
        buildingManager = gameObject.GetComponent<BuildingManager>();

    }

    private void OnEnable()
    {
        // Registers this component on the shared stats asset, then fetches the start time each
        // time the component is enabled.
        playerStatsSO.playerTechnologies = this;
        StartCoroutine(GetStartBuilding());
    }

    void Update ()
    {
        if (playerTechnologies.inBuilding && canBuild)
        {
            currentTimer = currentTimer.AddSeconds(Time.deltaTime);
            // Remaining time is the tree technology's timeToBuild minus the elapsed server
            // seconds; e.g. 300 with 250.4 elapsed gives 49.6, rounded to 50. First throws if the
            // tree has no technology with the current id.
            timeToBuild = Mathf.Round(technologiesTree.technologies.First(someTech=> 
                someTech.id == playerTechnologies.idCurrentBuildingTech).timeToBuild - 
                (float)currentTimer.Subtract(playerTechnologies.timeStartBuilding).TotalSeconds);

            // EndBuildStudied clears inBuilding and canBuild, so this is the last counting frame;
            // the timer event still fires once with zero.
            if (timeToBuild <= 0)
            {
                timeToBuild = 0;
                EndBuildStudied(playerTechnologies.idCurrentBuildingTech);
            }
            buildingTimerEvent.Raise();
        }
    }

    void OnApplicationPause(bool pause)
    {
        if(pause)
        {
            // Writes the list to PlayerPrefs whenever the app goes to the background.
            SavePlayerTechnologies();
        }

        // On resume the local clock is not trusted; the start and server times are re-fetched
        // before the timer resumes.
        if (!pause)
        {
            Debug.Log("not pause");
            if(playerTechnologies.inBuilding)
            {
                StartCoroutine(GetStartBuilding());
            }
        }
    }

    private void OnDisable()
    {
        SavePlayerTechnologies();
    }

    private void OnApplicationQuit()
    {
        SavePlayerTechnologies();
    }

    private void OnDestroy()
    {
        SavePlayerTechnologies();
    }

    private void LoadPlayerTechnologies()
    {
        // With no saved string, one default entry is added per tree technology, and googleID is
        // copied from the current player stats.
        if (PlayerPrefs.GetString(playerTechKey, String.Empty) == string.Empty)
        {
            foreach (var technology in technologiesTree.technologies)
            {
                playerTechnologies.googleID = playerStatsSO.playerManager.currentPlayerStats.googleID;
                playerTechnologies.playerTechList.Add(new CurrentPlayerTechnology(technology.id));
            }
        }
        else
        {         
            // Loading replaces the whole object, including any googleID set elsewhere; tree
            // technologies that the save lacks are added in their default state.
            playerTechnologies = PlayerTechnologiesList.CreateFromJson(PlayerPrefs.GetString(playerTechKey, String.Empty));
            foreach (var technology in technologiesTree.technologies)
            {
                if (!playerTechnologies.playerTechList.Any(someItem => someItem.id == technology.id))
                    playerTechnologies.playerTechList.Add(new CurrentPlayerTechnology(technology.id));
            }
        }
    }

    private void SavePlayerTechnologies()
    {
        PlayerPrefs.SetString(playerTechKey, JsonUtility.ToJson(playerTechnologies));
    }


    /// <summary>
    /// Marks the technology Studied; an id not in the list is ignored.
    /// </summary>
    public void LearnTechnologie(int id)
    {
        var tech = playerTechnologies.playerTechList.FirstOrDefault(someItem => someItem.id == id);

        if (tech != null)
        {
            tech.technologyState = TechnologyState.Studied;
        }
    }

    /// <summary>
    /// Sets the state and inBuilding at once, but the countdown waits for StartBuilding and GetTime
    /// to succeed; an unknown id changes nothing.
    /// </summary>
    public void StartBuildStudied(int id)
    {
        var tech = playerTechnologies.playerTechList.FirstOrDefault(someItem => someItem.id == id);

        if (tech != null)
        {
            tech.technologyState = TechnologyState.InBuilding;
            playerTechnologies.idCurrentBuildingTech = id;
            playerTechnologies.inBuilding = true;
            startBuildingCoroutine = StartCoroutine(StartBuilding());
        }
    }

    /// <summary>
    /// Posts the seconds with the player's id, and the reply replaces the start time; does nothing
    /// when no building is running.
    /// </summary>
    public void ChangeBuilTime(int _seconds)
    {
        if(playerTechnologies.inBuilding)
        {
            StartCoroutine(ChangetBuilding(_seconds));
        }
    }

    /// <summary>
    /// Clears the building flags before looking up the id, so an unknown id still stops the timer
    /// but raises no events.
    /// </summary>
    public void EndBuildStudied(int id)
    {
        playerTechnologies.inBuilding = false;
        canBuild = false;

        var tech = playerTechnologies.playerTechList.FirstOrDefault(someItem => someItem.id == id);

        if (tech != null)
        {
            tech.technologyState = TechnologyState.Built;
            // Listeners get a Build quest event carrying this technology's id before buildings are
            // respawned and endBuildingEvent fires.
            onBuildEvent(this, new TechQuestEventArgs(1, QuestType.Build, tech.id));

            buildingManager.SpawnBuildings();
            endBuildingEvent.Raise();
        }
    }

    /// <summary>
    /// True only when an entry with this id is Built; the next two methods check Studied and
    /// InBuilding the same way.
    /// </summary>
    public bool DoYouHaveThisBuilding(int id)
    {
        return playerTechnologies.playerTechList.Any(someItem => someItem.id == id && someItem.technologyState == TechnologyState.Built);
    }

    public bool DoYouHaveThisLearning(int id)
    {
        return playerTechnologies.playerTechList.Any(someItem => someItem.id == id && someItem.technologyState == TechnologyState.Studied);
    }

    public bool BuildingInProgress(int id)
    {
        return playerTechnologies.playerTechList.Any(someItem => someItem.id == id && someItem.technologyState == TechnologyState.InBuilding);
    }

    public bool PlayerInBuilding()
    {
        return playerTechnologies.inBuilding;
    }

    /// <summary>
    /// Requires an id present in the list, since the lookup result is dereferenced directly.
    /// </summary>
    public TechnologyState StateTechnology(int id)
    {
        return playerTechnologies.playerTechList.FirstOrDefault(someItem => someItem.id == id).technologyState;
    }

    /// <summary>
    /// Posts the player's googleID, and the response body is the build start time. On a network or
    /// HTTP error it only logs and does not fetch the server time.
    /// </summary>
    IEnumerator StartBuilding()
    {
        string url = urlString + "timer/tech";

        WWWForm form = new WWWForm();
        form.AddField("googleID", playerStatsSO.playerManager.currentPlayerStats.googleID);

        UnityWebRequest www = UnityWebRequest.Post(url, form);

        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
        }
        else
        {
            // ParseExact with the invariant culture accepts only the exact yyyy-MM-dd HH:mm:ss
            // form and throws FormatException otherwise.
            playerTechnologies.timeStartBuilding = DateTime.ParseExact(www.downloadHandler.text, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            StartCoroutine(GetTime());
        }       
    }

    IEnumerator ChangetBuilding(int _seconds)
    {
        string url = urlString + "timer/tech";

        WWWForm form = new WWWForm();
        form.AddField("googleID", playerStatsSO.playerManager.currentPlayerStats.googleID);
        form.AddField("seconds", _seconds);

        UnityWebRequest www = UnityWebRequest.Post(url, form);

        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
        }
        else
        {
            playerTechnologies.timeStartBuilding = DateTime.ParseExact(www.downloadHandler.text, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            StartCoroutine(GetTime());
        }
    }

    /// <summary>
    /// Reads the googleID from a PlayerManager on the same GameObject and sends it as a query
    /// parameter; errors log the message and the response code.
    /// </summary>
    IEnumerator GetStartBuilding()
    {
        var url = urlString + "timer/tech?googleID=" + GetComponent<PlayerManager>().currentPlayerStats.googleID;      
        UnityWebRequest www = UnityWebRequest.Get(url);

        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
            Debug.Log(www.responseCode);
        }
        else
        {
            playerTechnologies.timeStartBuilding = DateTime.ParseExact(www.downloadHandler.text, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            // Only a start time from the server lets the countdown resume.
            StartCoroutine(GetTime());
        }
    }

    /// <summary>
    /// Fetches the server's current time with the legacy WWW class. The build flag is checked after
    /// the reply, so a building that ended meanwhile does not set canBuild again.
    /// </summary>
    IEnumerator GetTime()
    {
        WWW www = new WWW(urlString + "time");

        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            currentTimer = DateTime.ParseExact(www.text, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            if (playerTechnologies.inBuilding)
            {
                startBuildingEvent.Raise();
                canBuild = true;
            }
        }
        else
        {
            Debug.Log(www.error);
        }
    }
}
