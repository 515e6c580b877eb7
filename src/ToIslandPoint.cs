/*
 * Trigger that, when the Player-tagged object enters, sets the map flag and asks the game manager
 * to load the configured scene.
 */
using UnityEngine;

public class ToIslandPoint : MonoBehaviour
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
            gameManager.scenesManager.fromMap = true;
            gameManager.LoadingScene(sceneToLoading);
        }
    }
    /// <summary>
    /// Performs the same load without a trigger, and can be called directly.
    /// </summary>
    public void Test()
    {
            gameManager = GameObject.FindGameObjectWithTag(gameManagerTag).GetComponent<GameManager>();
            gameManager.scenesManager.fromMap = true;
            gameManager.LoadingScene(sceneToLoading);
    }
}
