using UnityEngine;

namespace Example
{
    /// <summary>
    /// The buildings of built technologies (craft.md T7, J13): BuildingManager on the player, with a building
    /// prefab and its place in the home scene for each technology of the content.
    /// </summary>
    public partial class Prefabs
    {
        public static readonly (int technology, string name, Vector3 at)[] Buildings =
        {
            (101, "Workbench", new Vector3(6, 0, -2)),
            (102, "Campfire", new Vector3(6, 0, 2)),
            (103, "Loom", new Vector3(-6, 0, -2)),
            (104, "Forge", new Vector3(-6, 0, 2)),
        };

        partial void AddCraftParts(GameObject player)
        {
            BuildingManager manager = player.AddComponent<BuildingManager>();
            manager.scenesManager = assets.scenesManager;
            foreach (var b in Buildings)
                manager.buildings.Add(new BuildingPlace
                {
                    technologyId = b.technology,
                    prefab = EngineHost.CreatePrefab(b.name, typeof(BoxCollider)),
                    position = b.at,
                    rotation = new Vector3(0, 90, 0)
                });
        }
    }
}
