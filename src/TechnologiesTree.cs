/*
 * ScriptableObject holding the technology list, with an indexer that returns null outside the
 * list, plus JSON load and save through a TechData wrapper. Save writes to PlayerPrefs under
 * allTechKey, while Load parses whatever JSON string it is given.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Technogies/Create TecnologiesTree", fileName = "TechnologiesTree")]
public class TechnologiesTree : ScriptableObject
{
    public ItemsStorage storage;
    public string allTechKey = "all_tech_json";

    public List<Technology> technologies = new List<Technology>();

    /// <summary>
    /// Index is the position in the list, not the technology id.
    /// </summary>
    public Technology this[int index]
    {
        get
        {
            if (index>=0 && index<technologies.Count)
            {
                return technologies[index];
            }
            return null;
        }
    }


    public void Load(string jsonData)
    {
        technologies = JsonUtility.FromJson<TechData>(jsonData).technologies;
    }
    public void Save()
    {
        TechData saveData = new TechData();
        saveData.technologies = new List<Technology>();
        foreach (var technology in technologies)
        {
            saveData.technologies.Add(technology);
        }

        PlayerPrefs.SetString(allTechKey, JsonUtility.ToJson(saveData));
    }

}

/// <summary>
/// Serializable so JsonUtility can write it inside TechData; technologyType groups entries into the
/// branches the technology screen shows.
/// </summary>
[System.Serializable]
public class Technology
{
    public string name;
    public int id;
    public int level;
    public int playerLevel;
    public int coinCost;
    public float timeToBuild;
    public bool isBuilding;
    public TechnologyType technologyType;
    public List<int> oppenedItems = new List<int>();
}
