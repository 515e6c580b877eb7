/*
 * Trigger that, when the Player-tagged object enters, clears the map flag and asks the game
 * manager to load the configured scene.
 */
using UnityEngine;

public class ToHarborPoint : MonoBehaviour
{
    private GameManager gameManager;
    public string sceneToLoading;
    private string playerTag = "Player";
    private string gameManagerTag = "GameManager";
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == playerTag)
        {
            gameManager = GameObject.FindGameObjectWithTag(gameManagerTag).GetComponent<GameManager>();
            gameManager.scenesManager.fromMap = false;
            gameManager.LoadingScene(sceneToLoading);
        }
    }
}
