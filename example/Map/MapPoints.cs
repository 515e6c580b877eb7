using UnityEngine;

namespace Example
{
    /// <summary>
    /// The trigger points of the game scenes (analysis/boot.md J16, J21): every island has a map point at its harbour
    /// (by its MapPoint, where the player lands from the map); home's island point leads inland to the jungle, where it
    /// comes out at the jungle's MapPoint, and the jungle's harbour point leads back to home's IslandPoint.
    /// </summary>
    public partial class Scenes
    {
        partial void AddMapContent(LevelScene level)
        {
            if (!assets.scenesManager.gameScenes.Contains(level.name)) return;
            Trigger<ToMapPoint>(level.mapPoint, -5);
            if (level.name == Home) Trigger<ToIslandPoint>(level.islandPoint, 5).sceneToLoading = Jungle;
            if (level.name == Jungle) Trigger<ToHarborPoint>(level.mapPoint, 5).sceneToLoading = Home;
        }

        /// <summary>A trigger collider with its point script, a few metres along x from a spawn point.</summary>
        private static T Trigger<T>(GameObject near, float dx) where T : Component
        {
            Vector3 p = near.transform.position;
            GameObject go = Make.At(new GameObject(typeof(T).Name, typeof(BoxCollider), typeof(T)), p.x + dx, p.y, p.z);
            go.GetComponent<BoxCollider>().isTrigger = true;
            return go.GetComponent<T>();
        }
    }
}
