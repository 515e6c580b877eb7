/*
 * Drives a character-creation screen that parks the scene camera and eases it toward the selected
 * preview pose, while both preview models wear one outfit set. Gender, class and name choices go
 * into a single PlayerStats. Confirm saves that record, passes it to the GameManager, and returns
 * the camera to its stored pose and follow script. OnEnable must run before the setters, because
 * it caches the camera, the clothing arrays and the GameManager.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;

public class DemoPlayerManager : MonoBehaviour
{
    public Transform manClothes;
    public Transform womanClothes;
    public Transform interfaceTransform;
    private Transform sceneCamera;
    public Transform cameraPositionMain;
    public Transform cameraPositionWoman;
    public Transform cameraPositionMan;

    public List<Transform> manPirate;
    public List<Transform> manInventor;
    public List<Transform> manSailor;

    public List<Transform> womanPirate;
    public List<Transform> womanInventor;
    public List<Transform> womanSailor;


    public RestorableObjects restorableObjects;

    private Transform[] allManClothes;
    private Transform[] allWomanClothes;
    private PlayerClass playerClass;
    private Transform target;
    private GameManager gameManager;

    [Tooltip("Event for show MainUI")]
    public UnityEvent showUIScreen;
    [Tooltip("Event for show LoadingScreen")]
    public UnityEvent showLoadingScreen;

    /// <summary>
    /// Every choice made on this screen writes into this one object.
    /// </summary>
    private PlayerStats newPlayerStats = new PlayerStats();

    /// <summary>
    /// Confirm sets this to stop Update from moving the camera, and nothing here clears it.
    /// </summary>
    private bool select;
    /// <summary>
    /// Velocity state for SmoothDamp, carried from one frame to the next.
    /// </summary>
    Vector3 velocity = Vector3.zero;
    public float smoothTime = 0.3f;
    string cameraTag = "MainCamera";
    Vector3 cameraPosition;
    Quaternion cameraRotation;

    public void OnEnable()
    {
        showUIScreen.Invoke();
        // Confirm puts the camera back to this saved pose.
        sceneCamera = GameObject.FindGameObjectWithTag(cameraTag).transform;
        cameraPosition = sceneCamera.position;
        cameraRotation = sceneCamera.rotation;
        // Turned off so that only Update moves the camera while a character is being chosen.
        sceneCamera.gameObject.GetComponent<CameraFollower>().enabled = false;
        sceneCamera.position = cameraPositionMain.position;
        sceneCamera.rotation = cameraPositionMain.rotation;
        // Includes inactive children and the root itself, so UnClothing can hide every piece.
        allManClothes = manClothes.GetComponentsInChildren<Transform>(true);
        allWomanClothes = womanClothes.GetComponentsInChildren<Transform>(true);
        // Pirate is the default, so a player who never picks a class still has a class and an
        // outfit.
        SetPirate();
        target = cameraPositionMain;
        gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
        newPlayerStats.googleID = gameManager.currentID;
        // Clears the saved PlotController string and the restorable-object list before a new
        // character is created.
        PlayerPrefs.SetString("PlotController", string.Empty);
        restorableObjects.restorableObjects = new List<RestorableObjectData>();

    }
    private void Update()
    {
        if (select == false)
        {
            sceneCamera.position = Vector3.SmoothDamp(sceneCamera.position, target.position, ref velocity, smoothTime);
            // With deltaTime as t, each frame closes that share of the remaining rotation, about
            // 1/60 at 60 fps, so the turn eases in rather than ending at a fixed time.
            sceneCamera.rotation = Quaternion.Lerp(sceneCamera.rotation, target.rotation, 1 * Time.deltaTime);
        }

    }
    public void Confirm(Text name)
    {
        showLoadingScreen.Invoke();
        // Stops Update so the pose restored below is not pulled back toward target.
        select = true;
        SetPlayerName(name.text);
        new SaveLoadPlayer().SavePlayer(newPlayerStats);
        gameManager.CreateNewPlayer(newPlayerStats);
        sceneCamera.position = cameraPosition;
        sceneCamera.rotation = cameraRotation;
       sceneCamera.gameObject.GetComponent<CameraFollower>().enabled = true;

    }

    public void SetPlayerName(string name)
    {
        newPlayerStats.playerName = name;
    }

    public void SetPlayerGender(bool gender)
    {
        newPlayerStats.playerGender = gender;
        // true selects the man camera pose, and false the woman one.
        if (gender)
        {
            target = cameraPositionMan;
        }
        else
        {
            target = cameraPositionWoman;
        }
    }

    public void ToMain()
    {
        target = cameraPositionMain;
    }

    public void SetPirate()
    {
        UnClothing();
        playerClass = PlayerClass.Pirate;
        newPlayerStats.playerClass = playerClass;
        // Both models get the class outfit, so either gender previews it.
        foreach (Transform t in manPirate)
        {
            t.gameObject.SetActive(true);
        }
        foreach (Transform t in womanPirate)
        {
            t.gameObject.SetActive(true);
        }
    }

    public void SetInventor()
    {
        UnClothing();
        playerClass = PlayerClass.Inventor;
        newPlayerStats.playerClass = playerClass;
        foreach (Transform t in manInventor)
        {
            t.gameObject.SetActive(true);
        }
        foreach (Transform t in womanInventor)
        {
            t.gameObject.SetActive(true);
        }
    }

    public void SetSailor()
    {
        UnClothing();
        playerClass = PlayerClass.Sailor;
        newPlayerStats.playerClass = playerClass;
        foreach (Transform t in manSailor)
        {
            t.gameObject.SetActive(true);
        }
        foreach (Transform t in womanSailor)
        {
            t.gameObject.SetActive(true);
        }
    }

    private void UnClothing()
    {
        foreach (Transform t in allManClothes)
        {
            t.gameObject.SetActive(false);
        }
        // The loop also turned off the root, since the array includes it; turning the root back on
        // lets the chosen pieces show.
        manClothes.gameObject.SetActive(true);

        foreach (Transform t in allWomanClothes)
        {
            t.gameObject.SetActive(false);
        }
        womanClothes.gameObject.SetActive(true);
    }
}
