/*
 * Runs a timed trip between islands and a periodic power adjustment, both measured against server
 * clock times rather than device time. GetStartTravelingTime, StartTraveling and
 * ChangeStartTraveling get the trip's start time, then GetTime gets the server's current time.
 * Only after that does canTravel let Update advance currentTimer by frame time and derive the
 * remaining seconds and percent until EndTraveling. Separately, GetPowerPoint reads the last-save
 * time and NowTime reads server time. AddPowerPoint then changes power in proportion to the
 * elapsed time and posts a new last-save time. All server times are parsed with the format
 * yyyy-MM-dd HH:mm:ss.
 */
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;
using UnityEngine.Networking;



public class TravelController : MonoBehaviour
{
    public PlayerStatsSO playerStatsSO;

    private GameManager gameManager;

    [Tooltip("Event for traveling timer")]
    public GameEvent travelingTimerEvent;
    [Tooltip("Event for start building")]
    public GameEvent startTravelingEvent;
    [Tooltip("Event for end building")]
    public GameEvent endTravelingEvent;
    /// <summary>
    /// Starts from the server's current time and is advanced locally by frame time during a trip.
    /// </summary>
    private DateTime currentTimer;

    public float timeToArrive;
    public int percentWalking;

    public bool inTraveling;
    /// <summary>
    /// Set only by GetTime, once both server times are known during a trip; it gates the countdown
    /// in Update.
    /// </summary>
    private bool canTravel;
    private DateTime timeStartTraveling;

    /// <summary>
    /// Seconds since the last power refresh; it is reset when it reaches addPowerTimer.
    /// </summary>
    private float powerTimer;
    /// <summary>
    /// Non-null while a last-save post is in flight, which keeps posts from overlapping; the
    /// coroutine clears it when it finishes.
    /// </summary>
    private Coroutine lastSaveTimeCoroutine;
    DateTime lastSave;
    DateTime nowTime;

    string gameManagerTag = "GameManager";
    string urlString = GameManager.webAddress;

    /// <summary>
    /// These defaults are replaced in OnEnable by values from PlayerStats.playerBase.
    /// </summary>
    private float addPowerTimer = 60;
    private int addPower = 5;
    private void OnEnable()
    {
        // Needs a GameObject tagged GameManager; FindGameObjectWithTag returns null if there is
        // none.
        gameManager = GameObject.FindGameObjectWithTag(gameManagerTag).GetComponent<GameManager>();
        playerStatsSO.travelController = this;
        StartCoroutine(GetStartTravelingTime());
        StartCoroutine(GetPowerPoint());
        addPowerTimer = PlayerStats.playerBase.addPowerTimer;
        addPower = PlayerStats.playerBase.addPower;
    }

    void Start()
    {
        // Restores the travelling flag from saved stats; the countdown still waits for canTravel.
        inTraveling = playerStatsSO.playerManager.currentPlayerStats.inWalking;
    }

    void Update()
    {
        if (inTraveling)
        {

            if (canTravel)
            {
                currentTimer = currentTimer.AddSeconds(Time.deltaTime);

                // Example: timeWalking 300, start 12:00:00, currentTimer 12:03:20 gives 200 s
                // elapsed, so timeToArrive is 100 and percentWalking is (int)66.67 = 66. Math.Abs
                // counts a negative difference as positive elapsed time.
                timeToArrive = Mathf.Round(playerStatsSO.playerManager.currentPlayerStats.timeWalking - (float)Math.Abs(currentTimer.Subtract(timeStartTraveling).TotalSeconds));
                percentWalking = (int)((float)Math.Abs(currentTimer.Subtract(timeStartTraveling).TotalSeconds) / playerStatsSO.playerManager.currentPlayerStats.timeWalking * 100f);
                if (timeToArrive <= 0)
                {
                    timeToArrive = 0;
                    EndTraveling();
                }

                // Raised on every counting frame, including the frame on which the trip ends.
                travelingTimerEvent.Raise();
            }
        }

        powerTimer += Time.deltaTime;
        // Every addPowerTimer seconds the power adjustment is fetched again from the server.
        if (powerTimer >= addPowerTimer)
        {
            powerTimer = 0;
            StartCoroutine(GetPowerPoint());
        }

    }

    private void OnApplicationQuit()
    {
        // The guard keeps a quit from starting a second post while one is in flight.
        if (lastSaveTimeCoroutine == null)
        {
            lastSaveTimeCoroutine = StartCoroutine(LastSaveTimeCoroutine());
        }
    }

    private void OnApplicationPause(bool pause)
    {
        if (lastSaveTimeCoroutine == null)
        {
            lastSaveTimeCoroutine = StartCoroutine(LastSaveTimeCoroutine());
        }

        // On resume during a trip the start and server times are fetched again, because local
        // frame time stopped while paused.
        if (!pause)
            if (playerStatsSO.playerManager.currentPlayerStats.inWalking)
            {
                StartCoroutine(GetStartTravelingTime());
            }
    }

    IEnumerator GetPowerPoint()
    {
        // If the request fails, lastSave is unchanged and no power change follows.
        string url = urlString + "timer/last-save" + "?googleID=" + GetComponent<PlayerManager>().currentPlayerStats.googleID;
        UnityWebRequest www = UnityWebRequest.Get(url);
        yield return www.SendWebRequest();
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
            Debug.Log(www.responseCode);
        }
        else
        {
            lastSave = DateTime.ParseExact(www.downloadHandler.text, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

            StartCoroutine(NowTime());
        }
    }

    private void AddPowerPoint()
    {

        // Example: addPower 5, addPowerTimer 60 and 180 s elapsed give 5 * 3 = 15, so ChangePower
        // receives -15; 90 s gives 7.5, which the int cast truncates to -7.
        float timeDiff = Mathf.Round((float)Math.Abs(nowTime.Subtract(lastSave).TotalSeconds));

        playerStatsSO.ChangePower((int)(-1*(addPower * (timeDiff / addPowerTimer))));

        // A new last-save time is posted after applying, so the next difference is measured from
        // now.
        if (lastSaveTimeCoroutine == null)
        {
            lastSaveTimeCoroutine = StartCoroutine(LastSaveTimeCoroutine());
        }
    }

    IEnumerator LastSaveTimeCoroutine()
    {
        string url = urlString + "timer/last-save";
        WWWForm form = new WWWForm();
        form.AddField("googleID", playerStatsSO.playerManager.currentPlayerStats.googleID);

        UnityWebRequest www = UnityWebRequest.Post(url, form);
        yield return www.SendWebRequest();
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
        }

        // Cleared whether or not the post succeeded, so later calls can post again.
        lastSaveTimeCoroutine = null;
    }

    IEnumerator NowTime()
    {
        string url = urlString + "time";
        WWW www = new WWW(url);
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            nowTime = DateTime.ParseExact(www.text, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            // Power is applied only after both lastSave and nowTime are known.
            AddPowerPoint();
        }
        else
        {
            Debug.Log(www.error);
        }

    }

    public void StartTravel(float timeTravel)
    {
        // Duration and flags are set at once, but counting waits for the server start time and
        // current time.
        inTraveling = true;
        playerStatsSO.playerManager.currentPlayerStats.timeWalking = timeTravel;
        playerStatsSO.playerManager.currentPlayerStats.inWalking = true;
        StartCoroutine(StartTraveling());
    }

    public void ChangeStartTravel(int _seconds)
    {
        // Only a trip in progress can be shifted; the server returns the adjusted start time.
        if (inTraveling)
        {
            StartCoroutine(ChangeStartTraveling(_seconds));
        }
    }

    /// <summary>
    /// Stops the countdown, marks the scene manager as coming from the map, records the target
    /// island as the previous one, and raises the end event.
    /// </summary>
    void EndTraveling()
    {
        canTravel = false;
        inTraveling = false;
        gameManager.scenesManager.fromMap = true;
        playerStatsSO.playerManager.currentPlayerStats.inWalking = false;
        playerStatsSO.SetPrevIsland(playerStatsSO.TargetIsland());
        endTravelingEvent.Raise();
    }

    IEnumerator StartTraveling()
    {
        // The POST records the trip start on the server, and the response body is that start time.
        string url = urlString + "timer/walking";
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
            timeStartTraveling = DateTime.ParseExact(www.downloadHandler.text, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            StartCoroutine(GetTime());
        }
    }

    IEnumerator ChangeStartTraveling(int _seconds)
    {
        string url = urlString + "timer/walking";

        WWWForm form = new WWWForm();

        form.AddField("googleID", playerStatsSO.playerManager.currentPlayerStats.googleID);
        // The seconds are sent with the player ID so the server can move the stored start time.
        form.AddField("seconds", _seconds);


        UnityWebRequest www = UnityWebRequest.Post(url, form);
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
        }
        else
        {
            timeStartTraveling = DateTime.ParseExact(www.downloadHandler.text, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);


            StartCoroutine(GetTime());
        }
    }

    IEnumerator GetStartTravelingTime()
    {
        // The GET reads the stored start time for this player, used on enable and after resuming.
        string url = urlString + "timer/walking" + "?googleID=" + GetComponent<PlayerManager>().currentPlayerStats.googleID;

        UnityWebRequest unityWebRequest = UnityWebRequest.Get(url);
        yield return unityWebRequest.SendWebRequest();

        if (unityWebRequest.isNetworkError || unityWebRequest.isHttpError)
        {
            Debug.Log(unityWebRequest.error);
            Debug.Log(unityWebRequest.responseCode);
        }
        else
        {
            timeStartTraveling = DateTime.ParseExact(unityWebRequest.downloadHandler.text, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            // Only a start time from the server lets the trip timer resume.
            StartCoroutine(GetTime());
        }
    }

    IEnumerator GetTime()
    {
        string url = urlString + "time";
        WWW www = new WWW(url);
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            currentTimer = DateTime.ParseExact(www.text, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

            // startTravelingEvent is raised each time this completes during a trip, including
            // refetches after a resume.
            if (inTraveling)
            {
                startTravelingEvent.Raise();
                canTravel = true;
            }
        }
        else
        {
            Debug.Log(www.error);
        }
    }

}
