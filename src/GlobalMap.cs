/*
 * Drives the world map screen. It marks the current and target islands, lets the player start a
 * raft or paid fast trip, shows travel progress and offers to pay to finish the trip faster.
 * Initialize rebuilds the state from playerStatsSO whenever the map is enabled or the timer panel
 * closes. When travelling, it shows the path named "from _-_ target" and creates a moving icon.
 * SetTimerText then positions that icon from travelController.percentWalking. The bottom button
 * works in two modes: green returns to the current location and yellow buys a speed-up.
 * isYellowButton records which mode is active.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GlobalMap : MonoBehaviour
{
    GameManager gameManager;
    public LocalizationDictionary localizationDictionary;
    public PlayerStatsSO playerStatsSO;
    public RightTime rightTime;

    string gameManagerTag = "GameManager";

    string speedUp = "_map_speed_up";
    string backDesc = "_map_back_to_location";
    string targetText = "_map_select_location";

    public string fromLevel;
    public Vector2 fromCoordinat;
    public string targetLevel;
    public Vector2 targetCoordinat;
    public Text timerText;
    public Text timerGoldText;
    public int timeToTravel;
    private float timeTravel;
    public int costFastRun;
    int costConcreteMomentRun;
    public Transform bottomButton;
    public Sprite yellowSprite;
    public Color yellowColor;
    public Sprite greenSprite;
    public Color greenColor;
    bool isYellowButton;
    public Transform iconBottomButton;
    public Text travelCost;
    public Text descriptionBottomButton;

    public Transform locationPanel;
    
    public Transform locationSpeedButton;
    public Text costTextInButton;
    public Transform locationSlowButton;
    public List<Text> locationName;
    public Text location_description;
    public Image locationImage;
    public Image locationBackground;

    public Transform timerTravelPanel;
    public Text timerTravelText;

    public int dangerLevel;
    public List<Transform> dangerLevelLine;
    public Sprite spriteDanger;
    public Sprite spriteNormal;

    public Transform pathContainer;
    public GameObject mapIconPrefab;

    bool showPath;
    BezierCurves bezierCurvesPath;
    GameObject mapCurrentIcon;
    bool inGold;

    float currentTimer;
    /// <summary>
    /// Period in seconds between icon moves while on a paid trip.
    /// </summary>
    const float timer = 1f;

    void OnEnable() {
        currentTimer = timer;
        gameManager = GameObject.FindGameObjectWithTag(gameManagerTag).GetComponent<GameManager>();
        
        Initialize();
    }
    void FixedUpdate() {
        // The countdown runs only during paid travel and stops at zero. SetTimerText moves the
        // icon once it reaches zero and then restarts it, so on fast trips the icon jumps about
        // once a second.
        if (inGold) {
            currentTimer -= Time.fixedDeltaTime;
        }
        if (currentTimer < 0f) {
            currentTimer = 0f;
        }
    }
    public void Initialize() {
        bottomButton.gameObject.SetActive(true);
        fromLevel = playerStatsSO.PrevIsland();
        targetLevel = playerStatsSO.TargetIsland();
        IslandManager[] islandIcons = gameObject.GetComponentsInChildren<IslandManager>();
        foreach (IslandManager island in islandIcons) {
            // The departure island is highlighted only while not travelling. The target is
            // highlighted only when it differs from the departure, and every other island is
            // hidden.
            if (island.name == fromLevel && !gameManager.playerStatsSO.InTravel()) {
                fromCoordinat = island.coordinateIsland;
                island.ShowAsCurrent();
            } else if (island.name == targetLevel && island.name != fromLevel) {
                island.ShowAsTarget();
            } else {
                island.HideIcon();
            }
        }
        if (gameManager.playerStatsSO.InTravel()) {
            // During a paid trip the speed-up button is hidden, because the trip is already fast.
            // During a raft trip the button offers the speed-up.
            if (inGold) {
                bottomButton.gameObject.SetActive(false);
            }
            else {
                SetYellowButton();
            }
            
            showPath = true;
            timerTravelPanel.gameObject.SetActive(true);
            foreach (Text location in locationName) {
                location.text = localizationDictionary.GetLocalizedValueName(gameManager.playerStatsSO.playerManager.currentPlayerStats.toIsland, "not localized");
            }
            foreach (Transform path in pathContainer) {
                if (path.gameObject.name == fromLevel + " _-_ " + targetLevel) {
                    path.gameObject.SetActive(true);
                    bezierCurvesPath = path.gameObject.GetComponent<BezierCurves>();

                    // The icon is created once per trip, at the first point of the curve, with its
                    // own canvas sorting on layer 3 so it draws above the path. Later calls to
                    // Initialize reuse it.
                    if (mapCurrentIcon == null) {
                        mapCurrentIcon = Instantiate(mapIconPrefab, bezierCurvesPath.bezierPath[0], Quaternion.identity, path);
                        Canvas canvasComponent = mapCurrentIcon.GetComponent<Canvas>();
                        canvasComponent.overrideSorting = true;
                        canvasComponent.sortingLayerID = 3;
                    }
                }
            }
        } else {
            SetGreenButton();
            showPath = false;
            bezierCurvesPath = null;
            timerTravelPanel.gameObject.SetActive(false);
            foreach (Text location in locationName) {
                location.text = localizationDictionary.GetLocalizedValueName(targetText, "not localized");
            }
            foreach (Transform path in pathContainer) {
                path.gameObject.SetActive(false);
            }
            // Destroying the icon and setting it to null when not travelling lets the next trip
            // create a fresh icon.
            Destroy(mapCurrentIcon);
            mapCurrentIcon = null;
        }
    }
    public void SetTimerText() {
        timerTravelText.text = rightTime.ToReadableString(playerStatsSO.travelController.timeToArrive);
        // The speed-up price is a tenth of the remaining time, truncated, with a minimum of 1. For
        // example, 95 remaining gives 9, and 7 remaining gives 0, which is raised to 1.
        costConcreteMomentRun = (int)playerStatsSO.travelController.timeToArrive / 10;

        if (costConcreteMomentRun < 1) {
            costConcreteMomentRun = 1;
        }
        
        travelCost.text = costConcreteMomentRun.ToString();
        if (showPath && bezierCurvesPath != null) {
            if (inGold && currentTimer == 0f) {
                // percentWalking is used directly as an index into bezierPath. The icon sits 5
                // units above that curve point.
                mapCurrentIcon.transform.position = new Vector3(bezierCurvesPath.bezierPath[playerStatsSO.travelController.percentWalking].x, bezierCurvesPath.bezierPath[playerStatsSO.travelController.percentWalking].y + 5f, bezierCurvesPath.bezierPath[playerStatsSO.travelController.percentWalking].z);
                currentTimer = timer;
            } else if(!inGold) {
                mapCurrentIcon.transform.position = new Vector3(bezierCurvesPath.bezierPath[playerStatsSO.travelController.percentWalking].x, bezierCurvesPath.bezierPath[playerStatsSO.travelController.percentWalking].y + 5f, bezierCurvesPath.bezierPath[playerStatsSO.travelController.percentWalking].z);
            }
            mapCurrentIcon.gameObject.GetComponentInChildren<Text>().text = rightTime.ToReadableString(playerStatsSO.travelController.timeToArrive);
        }
        
    }
    public void ShowTimerPanel() {
        timerTravelPanel.gameObject.SetActive(true);
    }
    public void HideTimerPanel() {
        timerTravelPanel.gameObject.SetActive(false);
        Initialize();
    }
    public void GoToCurrentLocation() {
        if (isYellowButton) {
            GoToNewSceneByGoldInConcreteMomemt();
        } else {
            gameManager.scenesManager.fromMap = true;
            // fromMap tells the scenes manager that the load comes from the map before the
            // departure island is loaded.
            gameManager.LoadingScene(fromLevel);
        }
    }
    public void GoToNewSceneByRaft() {
        // A raft trip takes the full distance-based time and costs nothing.
        timeTravel = timeToTravel;
        playerStatsSO.SetTargetIsland(targetLevel);
        playerStatsSO.StartTravel(timeTravel);
        locationPanel.gameObject.SetActive(false);
        inGold = false;
    }
    public void GoToNewSceneByGold() {
        if (playerStatsSO.playerManager.currentPlayerStats.playerCurrentPower >= costFastRun) {
            bottomButton.gameObject.SetActive(false);
            // Integer division makes a paid trip take a thirtieth of the raft time, truncated. For
            // example, 250 becomes 8.
            timeTravel = timeToTravel/30;
            playerStatsSO.SetTargetIsland(targetLevel);
            playerStatsSO.ChangePower(costFastRun);
            
            playerStatsSO.StartTravel(timeTravel);
            locationPanel.gameObject.SetActive(false);
            inGold = true;
        } else {
            // When power is too low, the panel closes, the map is rebuilt and the parent
            // PopUpController's energy popup opens instead.
            locationPanel.gameObject.SetActive(false);
            Initialize();
            transform.GetComponentInParent<PopUpController>().AddEnergy();
        }
    }
    public void GoToNewSceneByGoldInConcreteMomemt() {
        if (playerStatsSO.playerManager.currentPlayerStats.playerCurrentPower >= costConcreteMomentRun) {
            inGold = true;
            bottomButton.gameObject.SetActive(false);
            // The remaining time is replaced by a thirtieth of itself. For example, with 300
            // remaining, timeWalking drops by 300 and gains 10. When power is too low, nothing
            // happens.
            playerStatsSO.playerManager.currentPlayerStats.timeWalking = playerStatsSO.playerManager.currentPlayerStats.timeWalking - playerStatsSO.travelController.timeToArrive + (playerStatsSO.travelController.timeToArrive / 30f);
            playerStatsSO.ChangePower(costConcreteMomentRun);
            locationPanel.gameObject.SetActive(false);
        }
    }

    public void ShowTravelPanel(Sprite icon, Sprite background) {
        
        foreach (Transform path in pathContainer) {
            if (path.gameObject.name == fromLevel + " _-_ " + targetLevel) {
                path.gameObject.SetActive(true);
            }
        }
        if (icon != null) {
            locationImage.sprite = icon;
        }
        if (background != null) {
            locationBackground.sprite = background;
        }
        // Travel time is the truncated distance between map coordinates, and the fast-trip price
        // is a tenth of it. For example, a distance of 123.7 gives 123 travel time, a price of 12
        // and a fast time of 4.
        timeToTravel = (int) Vector2.Distance(fromCoordinat, targetCoordinat);
        costFastRun = timeToTravel / 10;

        locationPanel.gameObject.SetActive(true);

        // Choosing the island the player is already on offers only the green return button.
        if (targetLevel == fromLevel) {
            SetGreenButton();
        } else {
            SetYellowButton();
            timerText.text = rightTime.ToReadableString(timeToTravel);
            timerGoldText.text = rightTime.ToReadableString(timeToTravel / 30);
        }

        foreach (Text location in locationName) {
            location.text = localizationDictionary.GetLocalizedValueName(targetLevel, "not localized");
        }
        location_description.text = localizationDictionary.GetLocalizedValueDescription(targetLevel, "not localized");
        // The first dangerLevel indicator lines get the danger sprite and the rest the normal one.
        // A dangerLevel above the list count marks every line.
        for (int k = 0; k < dangerLevelLine.Count; k++) {
            if (k < dangerLevel) {
                dangerLevelLine[k].GetComponent<Image>().sprite = spriteDanger;
            } else {
                dangerLevelLine[k].GetComponent<Image>().sprite = spriteNormal;
            }
        }
    }

    /// <summary>
    /// The green mode hides the price and both travel choices in the location panel.
    /// </summary>
    private void SetGreenButton() {
        isYellowButton = false;
        bottomButton.gameObject.GetComponent<Image>().sprite = greenSprite;
        iconBottomButton.gameObject.SetActive(false);
        travelCost.gameObject.SetActive(false);
        descriptionBottomButton.color = greenColor;
        descriptionBottomButton.text = localizationDictionary.GetLocalizedValueName(backDesc, "not localized");
        locationSpeedButton.gameObject.SetActive(false);
        locationSlowButton.gameObject.SetActive(false);
    }
    /// <summary>
    /// The yellow mode shows costFastRun. While travelling, SetTimerText overwrites travelCost with
    /// the moment-based price.
    /// </summary>
    private void SetYellowButton() {
        isYellowButton = true;
        bottomButton.gameObject.GetComponent<Image>().sprite = yellowSprite;
        iconBottomButton.gameObject.SetActive(true);
        travelCost.gameObject.SetActive(true);
        descriptionBottomButton.color = yellowColor;
        descriptionBottomButton.text = localizationDictionary.GetLocalizedValueName(speedUp, "not localized");
        travelCost.text = costFastRun.ToString();
        costTextInButton.text = costFastRun.ToString();
        locationSpeedButton.gameObject.SetActive(true);
        locationSlowButton.gameObject.SetActive(true);
    }
}
