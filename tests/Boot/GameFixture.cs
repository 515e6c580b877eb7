using System;
using System.IO;
using System.Linq;
using Example;
using GameServer;
using UnityEngine;
using UnityEngine.UI;

namespace Tests.Boot
{
    /// <summary>
    /// One device against its own server stand-in: Start boots the example's world as the app starts
    /// (a fresh engine world, this device's PlayerPrefs kept), the Run* helpers run frames until a state
    /// is reached and throw with the log's tail when it is not. Dispose stops the server.
    /// </summary>
    public sealed class GameFixture : IDisposable
    {
        public readonly Server server = new Server();
        public readonly string deviceId = "device-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        public readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        public Game game;

        public GameFixture()
        {
            server.Start();
        }

        /// <summary>Starts (or restarts) the game on this device; GameManager.Start runs on the first frame.</summary>
        public Game Start()
        {
            EngineHost.DataPath = dataPath;
            EngineHost.DeviceId = deviceId;
            EngineHost.Version = "1.0";
            EngineHost.EchoLog = false;
            EngineHost.Reset();
            return game = Game.Build(server.Url);
        }

        public void RunUntil(Func<bool> condition, string what, int maxFrames = 3000)
        {
            if (!EngineHost.RunUntil(condition, maxFrames))
                throw new Exception(what + " not reached by frame " + EngineHost.FrameCount + ". Log:\n" + string.Join("\n", EngineHost.Log.TakeLast(40)));
        }

        public void RunUntilScene(string scene) => RunUntil(() => game.IsLoaded(scene), "scene " + scene);

        public void RunUntilSpawned() => RunUntil(() => game.spawned, "a spawned player");

        /// <summary>Starts the game and makes a new account as a player does: the intro's continue, then the character creation's buttons.</summary>
        public void CreateAccount(string name = "Ann", bool man = false)
        {
            Start();
            RunUntilScene(Scenes.Promo);
            Click(game.scenes.promo.continueButton);
            RunUntilScene(Scenes.CharacterCreation);
            CreationScene c = game.scenes.creation;
            Click(man ? c.manButton : c.womanButton);
            Click(c.sailorButton);
            c.nameInput.text = name;
            Click(c.confirmButton);
            RunUntilSpawned();
        }

        /// <summary>A known account on the server (as a POST of player would store it), without playing the creation.</summary>
        public void SeedPlayer(string name = "Bob", bool travelling = false)
        {
            server.Put("player", deviceId, "{\"googleID\":\"" + deviceId + "\",\"playerCurrentHP\":100,\"playerCurrentPower\":100,"
                + "\"playerCurrentSatiety\":100,\"playerCurrentThirst\":100,\"playerCurrentLevel\":1,\"playerCurrentExperience\":0,"
                + "\"playerGender\":true,\"playerName\":\"" + name + "\",\"goldCoin\":77,\"techCoin\":5,\"isDie\":false,"
                + "\"isSpawnInLocation\":false,\"fromIsland\":\"L01_Home\",\"toIsland\":\"\",\"inWalking\":" + (travelling ? "true" : "false")
                + ",\"timeWalking\":600.0,\"playerClass\":0}");
        }

        /// <summary>The app goes to the background (OnApplicationPause(true)); the uploads finish one frame later.</summary>
        public void SaveByPause()
        {
            EngineHost.Pause(true);
            EngineHost.RunFrames(5);
            EngineHost.Pause(false);
        }

        public static void Click(Button button) => button.OnPointerClick(null);

        public void Dispose()
        {
            server.Stop();
            try { Directory.Delete(dataPath, true); } catch (IOException) { }
        }
    }
}
