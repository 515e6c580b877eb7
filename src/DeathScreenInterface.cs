/*
 * Buttons on the death screen that hand respawning to the scene's GameManager, which is found by
 * tag in Start. One button respawns at home and the other in the current location.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DeathScreenInterface : MonoBehaviour
{
    GameManager gameManager;
    string gameManagerTag = "GameManager";
    void Start()
    {
        gameManager = GameObject.FindGameObjectWithTag(gameManagerTag).GetComponent<GameManager>();
    }
    public void RebornButton()
    {
        gameManager.PlayerRebornInHomeLocation();
    }

    public void SpawnButton()
    {
        gameManager.PlayerRebornInSameLoacation();
    }
}
