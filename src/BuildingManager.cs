using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Puts the buildings of built technologies into the home scene, on the player. It runs once after
/// the saved technologies are loaded and again whenever a build ends; a building already standing
/// is not made twice.
/// </summary>
public class BuildingManager : MonoBehaviour
{
    public ScenesManager scenesManager;
    public List<BuildingPlace> buildings = new List<BuildingPlace>();

    private PlayerTechnologies playerTechnologies;
    private Dictionary<int, GameObject> spawned = new Dictionary<int, GameObject>();

    private void Awake()
    {
        playerTechnologies = GetComponent<PlayerTechnologies>();
    }

    /// <summary>
    /// Waits one frame, because PlayerTechnologies loads the saved list in its own Start.
    /// </summary>
    private void Start()
    {
        StartCoroutine(SpawnAfterLoad());
    }

    private IEnumerator SpawnAfterLoad()
    {
        yield return null;
        SpawnBuildings();
    }

    public void SpawnBuildings()
    {
        if (SceneManager.GetActiveScene().name != scenesManager.homeScene)
            return;

        foreach (BuildingPlace place in buildings)
        {
            if (!playerTechnologies.DoYouHaveThisBuilding(place.technologyId))
                continue;

            GameObject building;
            if (spawned.TryGetValue(place.technologyId, out building) && building != null)
                continue;

            spawned[place.technologyId] = Instantiate(place.prefab, place.position, Quaternion.Euler(place.rotation));
        }
    }
}
