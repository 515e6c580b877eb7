using UnityEngine;

/// <summary>
/// Spawns count copies of the prefab at this object's position once, at start.
/// </summary>
public class BotSpawner : MonoBehaviour
{
    public GameObject PrefabGameObject;
    public int count;
    // Start is called before the first frame update
    void Start()
    {
        // Nothing is spawned without a prefab; a count of zero or less spawns nothing.
        if (PrefabGameObject == null)
            return;
        for(int i = 0; i < count; i++)
            Instantiate(PrefabGameObject, transform.position, Quaternion.identity, transform);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
