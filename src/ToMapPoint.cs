/*
 * Trigger that asks the game manager to load the map scene when the Player-tagged object enters
 * it.
 */
using UnityEngine;

public class ToMapPoint : MonoBehaviour
{
    private GameManager gameManager;
    private string playerTag = "Player";
    private string gameManagerTag = "GameManager";
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == playerTag)
        {
            gameManager = GameObject.FindGameObjectWithTag(gameManagerTag).GetComponent<GameManager>();
            gameManager.LoadingMapScene();
        }
    }
}
