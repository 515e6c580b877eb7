using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    /// <summary>
    /// The joined program: the assets, the prefabs, every scene registered and the boot scene built
    /// with GameManager's webTest pointing at the server. It resets nothing (call EngineHost.Reset
    /// first); frames are run by the caller (GameManager.Start runs on the first one).
    /// </summary>
    public class Game
    {
        public readonly Assets assets;
        public readonly Prefabs prefabs;
        public readonly Scenes scenes;
        public readonly GameManager gameManager;

        public static Game Build(string serverUrl) => new Game(serverUrl);

        private Game(string serverUrl)
        {
            assets = new Assets();
            prefabs = new Prefabs(assets);
            scenes = new Scenes(assets, prefabs);
            scenes.Register();
            gameManager = scenes.CreateBoot(serverUrl).gameManager;
        }

        public BootScene boot => scenes.boot;

        /// <summary>The scene GameManager is in (ScenesManager.currentScene).</summary>
        public string currentScene => assets.scenesManager.currentScene;

        /// <summary>The spawned player, or null.</summary>
        public PlayerManager player => assets.playerStatsSO.playerManager != null ? assets.playerStatsSO.playerManager : null;

        /// <summary>The spawned user interface, or null.</summary>
        public InterfaceController ui => assets.ICSO.interfaceController != null ? assets.ICSO.interfaceController : null;

        public bool IsLoaded(string scene) => currentScene == scene && SceneManager.GetSceneByName(scene).isLoaded;

        /// <summary>A player spawned in the current scene with the HUD (or the map) shown.</summary>
        public bool spawned => player != null && ui != null && player.gameObject.scene.name == currentScene
            && (ui.mainGameInterface.gameObject.activeSelf || ui.globalMapInterface.gameObject.activeSelf);

        /// <summary>The game waits for the player: the intro, a spawned player, or an error screen.</summary>
        public bool rested => IsLoaded(Scenes.Promo) || spawned || boot.oldVersionPanel.activeSelf || IsLoaded(Scenes.NetworkError);
    }
}
