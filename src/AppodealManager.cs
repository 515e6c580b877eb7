/*
 * Grants in-game rewards for watched video ads. Each public Video method records the requested
 * reward in appodealType, then asks the ad library to show a video. When the library reports the
 * video finished, onNonSkippableVideoFinished applies the matching reward to the player components
 * and clears the request. OnEnable looks those components up once and registers this object for
 * the video callbacks, so the object must be enabled before any reward can be paid.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

public class AppodealManager : MonoBehaviour, INonSkippableVideoAdListener {
    /// <summary>
    /// Holds the pending reward. It is set just before a video is shown and reset to None after
    /// paying, so a finished callback with no new request pays nothing.
    /// </summary>
    private AppodealType appodealType;

    private PlayerTechnologies playerTechnologies;
    private CraftQueueController craftQueueController;
    private TravelController travelController;
    private PlayerManager playerManager;
    public AllRewardsDisplayer rewardsDisplayer;
    private GameManager gameManager;
    private const string appKey = "YOUR_APPODEAL_APP_KEY";

    private string playerTag = "Player";
    public int buildTimeDecrement = 60;
    public int craftTimeDecrement = 60;
    public int travelTimeDecrement = 60;
    public int addCoin = 1;
    public int addEnergyPoint = 25;
    private string gameManagerTag = "GameManager";

    // Use this for initialization
    void OnEnable () {
        Appodeal.setNonSkippableVideoCallbacks(this);

        // Objects tagged Player and GameManager must exist when this is enabled. Otherwise the
        // lookup returns null and the GetComponent calls that follow throw.
        GameObject player = GameObject.FindGameObjectWithTag(playerTag);
        playerTechnologies = player.GetComponent<PlayerTechnologies>();
        craftQueueController = player.GetComponent<CraftQueueController>();
        travelController = player.GetComponent<TravelController>();
        playerManager = player.GetComponent<PlayerManager>();
        gameManager = GameObject.FindGameObjectWithTag(gameManagerTag).GetComponent<GameManager>();
    }

    public void TravelVideo()
    {
        // The reward type must be stored before show is called, because the finished callback
        // reads it to decide what to grant.
        appodealType = AppodealType.Travel;
        Appodeal.show(128);
    }

    public void EnergyVideo()
    {
        appodealType = AppodealType.EnergyPoint;
        Appodeal.show(128);
    }

    public void BuildingVideo()
    {
        appodealType = AppodealType.Building;
        Appodeal.show(128);
    }

    public void CraftVideo()
    {
        appodealType = AppodealType.Craft;
        Appodeal.show(128);
    }

    public void LootBoxVideo()
    {
        appodealType = AppodealType.LootBox;
        Appodeal.show(128);
    }

    public void CoinVideo()
    {
        appodealType = AppodealType.GoldCoin;
        Appodeal.show(128);
    }

    public void DieVideo()
    {
        appodealType = AppodealType.PlayerDie;
        Appodeal.show(128);
    }


    public void onNonSkippableVideoLoaded()
    {

    }

    public void onNonSkippableVideoFailedToLoad()
    {

    }

    public void onNonSkippableVideoShown()
    {

    }

    /// <summary>
    /// Rewards only on a finished video; closing early pays nothing.
    /// </summary>
    public void onNonSkippableVideoFinished()
    {
        switch (appodealType)
        {
            case AppodealType.None:
                break;
            case AppodealType.Travel:
                travelController.ChangeStartTravel(travelTimeDecrement);
                break;
            case AppodealType.Building:
                playerTechnologies.ChangeBuilTime(buildTimeDecrement);
                break;
            case AppodealType.Craft:
                // An itemID of -1 marks an empty queue slot, as set by ItemInCraft.ClearItem. Only
                // the first slot is shortened, and the result is clamped at zero: 45 left with a
                // decrement of 60 gives 0.
                if (craftQueueController.craftQueue[0].itemID != -1)
                    craftQueueController.craftQueue[0].timeToCraft = Mathf.Max(0, craftQueueController.craftQueue[0].timeToCraft - craftTimeDecrement);
                break;
            case AppodealType.LootBox:
                rewardsDisplayer.AfterAdWached();
                break;
            case AppodealType.GoldCoin:
                playerManager.ChangeGoldCoin(addCoin);
                break;
            case AppodealType.EnergyPoint:
                playerManager.ChangePlayerPower(-1 * addEnergyPoint);
                break;
            case AppodealType.PlayerDie:
                gameManager.PlayerRebornInSameLoacation();
                break;
            default:
                break;
        }

        appodealType = AppodealType.None;
    }

    public void onNonSkippableVideoClosed(bool finished)
    {

    }

    public void onNonSkippableVideoLoaded(bool isPrecache)
    {

    }
}
