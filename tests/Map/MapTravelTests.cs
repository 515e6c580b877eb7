/*
 * Drives whole games through the engine host to check travel on the global map: walking into a
 * scene trigger, picking an island, going by raft or by energy, then the trip's timer, the energy
 * speed-up, the ad and a restart mid-trip, all read back from the map's UI and the player's stats.
 * xUnit makes a new instance for each test and disposes it afterwards, so every fact gets its own
 * fixture, server and game. The helpers chain: StartAtHome seeds and spawns a known player, Enter
 * fires a trigger and waits for the next scene, Travel presses an island and a travel button until
 * a trip runs, and RunUntilArrived waits for the walk flag to clear.
 */
using System;
using Example;
using Tests.Boot;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Map
{
    /// <summary>Jobs 29 and 30 (analysis/boot.md J16-J21) from their start: the triggers, the map's buttons, the ad.</summary>
    public class MapTravelTests : IDisposable
    {
        readonly GameFixture fx = new GameFixture();

        public void Dispose() => fx.Dispose();

        /// <summary>
        /// Looked up anew on each read rather than cached, so after a scene load or a restart it
        /// follows whatever player fx.game holds at that moment.
        /// </summary>
        TravelController travel => fx.game.player.GetComponent<TravelController>();
        /// <summary>
        /// Paths are relative to the global map's interface, for example "Islands/" + island +
        /// "/Marker" or "LocationPanel/RaftButton".
        /// </summary>
        Transform mapPart(string path) => fx.game.ui.globalMapInterface.Find(path);
        Button button(string path) => mapPart(path).GetComponent<Button>();

        /// <summary>A known player spawned at home.</summary>
        void StartAtHome()
        {
            fx.SeedPlayer();
            fx.Start();
            fx.RunUntilSpawned();
        }

        /// <summary>The player walks into a trigger of the current scene; the game saves and loads the next scene.</summary>
        void Enter<T>(string scene) where T : Component
        {
            // Expects the current scene to hold one active T with a Collider on the same object;
            // that object is the trigger the player walks into.
            Collider trigger = UnityEngine.Object.FindObjectOfType<T>().GetComponent<Collider>();
            // The enter message is sent directly with the player's collider, so no walking or
            // physics step is needed to reach the trigger.
            EngineHost.SendTriggerEnter(trigger, fx.game.player.GetComponent<Collider>());
            // Both conditions are needed: the scene can be loaded before the player has been
            // placed in it.
            fx.RunUntil(() => fx.game.IsLoaded(scene) && fx.game.spawned, "spawned in " + scene);
            // Two more frames so the new scene's components have run before the caller inspects
            // the UI or positions.
            EngineHost.RunFrames(2);
        }

        /// <summary>Picks an island on the open map and presses raft or energy.</summary>
        void Travel(string island, string by)
        {
            // Pressing the island fills the location panel; the second press on raft or energy
            // starts the trip.
            Click(button("Islands/" + island));
            Click(button("LocationPanel/" + by));
            // The wait needs the timer panel shown and a positive time left, so a panel shown
            // before the trip's time is set does not end it early.
            fx.RunUntil(() => mapPart("TimerTravelPanel").gameObject.activeSelf && travel.timeToArrive > 0, "a trip under way");
        }

        /// <summary>
        /// The third argument raises RunUntil's limit above the one Enter and Travel use, since a
        /// raft trip takes about 180 seconds of game time.
        /// </summary>
        void RunUntilArrived() => fx.RunUntil(() => !fx.game.player.currentPlayerStats.inWalking, "arrival", 6000);

        static void Click(Button b) => GameFixture.Click(b);

        [Fact]
        public void MapRaftTripFromMapPointToLanding()
        {
            StartAtHome();
            Enter<ToMapPoint>(Scenes.GlobalMap);
            // On opening the map only the island the player came from is marked: home yes, jungle
            // no.
            Assert.True(mapPart("Islands/" + Scenes.Home + "/Marker").gameObject.activeSelf);
            Assert.False(mapPart("Islands/" + Scenes.Jungle + "/Marker").gameObject.activeSelf);

            Click(button("Islands/" + Scenes.Jungle));
            Assert.Equal("Jungle island", mapPart("LocationPanel/Name").GetComponent<Text>().text);
            // The raft's 03:00 is the same trip measured below as 175-185 seconds from the press.
            Assert.Equal("03:00", mapPart("LocationPanel/RaftButton/Time").GetComponent<Text>().text);
            Assert.Equal("18", mapPart("LocationPanel/EnergyButton/Cost").GetComponent<Text>().text);

            // Engine time at the press, to measure the whole trip once the player has arrived.
            float started = EngineHost.Time;
            Click(button("LocationPanel/RaftButton"));
            fx.RunUntil(() => mapPart("TimerTravelPanel").gameObject.activeSelf && travel.timeToArrive > 0, "a trip under way");
            // The path object is named after both islands joined by " _-_ ", home first.
            Transform path = mapPart("Paths/" + Scenes.Home + " _-_ " + Scenes.Jungle);
            Assert.True(path.gameObject.activeSelf);
            EngineHost.RunSeconds(90);
            // After 90 of about 180 seconds, about 90 are left; the 85-95 range allows for frame
            // steps and the wait before.
            Assert.InRange(travel.timeToArrive, 85, 95);
            // The timer text on the path's canvas equals the timer panel's text.
            Assert.Equal(mapPart("TimerTravelPanel/Time").GetComponent<Text>().text, path.GetComponentInChildren<Canvas>().GetComponentInChildren<Text>().text);

            RunUntilArrived();
            Assert.InRange(EngineHost.Time - started, 175, 185);
            // fromIsland names the destination as soon as the trip ends, before any landing.
            Assert.Equal(Scenes.Jungle, fx.game.player.currentPlayerStats.fromIsland);
            Assert.False(mapPart("TimerTravelPanel").gameObject.activeSelf);
            // After arrival BottomButton lands on the island; during a trip the same button is the
            // energy speed-up used in the next test.
            Click(button("BottomButton"));
            Camera camera = Camera.main;
            fx.RunUntil(() => fx.game.ui == null, "the map's interface gone");   // out of map mode while loading
            // While loading, the camera draws only the UI layer: the mask is the single bit of the
            // "UI" layer.
            Assert.Equal(1 << LayerMask.NameToLayer("UI"), camera.cullingMask);
            fx.RunUntil(() => fx.game.IsLoaded(Scenes.Jungle) && fx.game.spawned, "landed in the jungle");
            // Landing from the map places the player on the jungle level's map point.
            Assert.Equal(fx.game.scenes.level.mapPoint.transform.position, fx.game.player.transform.position);
        }

        [Fact]
        public void MapEnergyTripAndEnergySpeedUp()
        {
            StartAtHome();
            Enter<ToMapPoint>(Scenes.GlobalMap);
            Travel(Scenes.Volcano, "EnergyButton");
            // Energy travel to the volcano takes 30 power, from the seeded 100 down to 70, and
            // lasts about 9-10 seconds.
            Assert.Equal(70, fx.game.player.currentPlayerStats.playerCurrentPower);
            Assert.InRange(travel.timeToArrive, 9, 10);
            RunUntilArrived();
            Assert.Equal(Scenes.Volcano, fx.game.player.currentPlayerStats.fromIsland);

            Travel(Scenes.Home, "RaftButton");
            EngineHost.RunSeconds(10);
            // The speed-up's price is read from the button and parsed; after 10 seconds of the
            // raft trip it is 28 or 29.
            int cost = int.Parse(mapPart("BottomButton/Cost").GetComponent<Text>().text);
            Assert.InRange(cost, 28, 29);
            Click(button("BottomButton"));
            EngineHost.RunFrames(2);
            // The price is taken from power: with 28, 70 - 28 = 42 left.
            Assert.Equal(70 - cost, fx.game.player.currentPlayerStats.playerCurrentPower);
            // After the speed-up the raft trip has about 9-10 seconds left, like the energy trip,
            // and the button hides.
            Assert.InRange(travel.timeToArrive, 9, 10);
            Assert.False(mapPart("BottomButton").gameObject.activeSelf);
            float before = EngineHost.Time;
            RunUntilArrived();
            // Measured from just after the speed-up, the arrival takes 9-11 seconds.
            Assert.InRange(EngineHost.Time - before, 9, 11);
            Assert.Equal(Scenes.Home, fx.game.player.currentPlayerStats.fromIsland);
        }

        [Fact]
        public void MapAdShortensTheTripByAMinute()
        {
            StartAtHome();
            Enter<ToMapPoint>(Scenes.GlobalMap);
            Travel(Scenes.Jungle, "RaftButton");
            // Ten seconds pass on the server's clock too: the ad's new start is compared with the server's time.
            EngineHost.RunSeconds(10);
            // The fixture's server clock does not follow engine time, so it is moved by hand to
            // match the ten seconds run.
            fx.server.ClockOffset = TimeSpan.FromSeconds(10);
            float before = travel.timeToArrive;
            Click(button("TimerTravelPanel/AdButton"));
            // Waiting for more than 30 seconds off ends on the ad's result, not on the trip's own
            // ticking of a few frames.
            fx.RunUntil(() => travel.timeToArrive < before - 30, "the trip shortened");
            EngineHost.RunFrames(5);
            // Five more frames pass after the shortening, so the drop from before is 60 seconds
            // within 59-61.
            Assert.InRange(travel.timeToArrive, before - 61, before - 59);
        }

        [Fact]
        public void MapTripResumesOnTheMapAfterARestart()
        {
            StartAtHome();
            Enter<ToMapPoint>(Scenes.GlobalMap);
            Travel(Scenes.Jungle, "RaftButton");
            fx.SaveByPause();
            // Saved mid-trip, then the server's clock moves 60 seconds ahead, as if the game
            // stayed closed for a minute.
            fx.server.ClockOffset = TimeSpan.FromSeconds(60);

            fx.Start();
            fx.RunUntil(() => fx.game.spawned && travel.timeToArrive > 0, "a trip resumed");
            Assert.Equal(Scenes.GlobalMap, fx.game.currentScene);
            // A 180-second trip less the 60 server seconds away and the few seconds already run
            // leaves 115-121.
            Assert.InRange(travel.timeToArrive, 115, 121);
            Assert.True(mapPart("TimerTravelPanel").gameObject.activeSelf);
            Assert.True(mapPart("Islands/" + Scenes.Jungle + "/Marker").gameObject.activeSelf);
            Assert.NotNull(mapPart("Paths/" + Scenes.Home + " _-_ " + Scenes.Jungle).GetComponentInChildren<Canvas>());

            // Resumed with no network: the time requests fail without an error and the trip goes on.
            fx.server.Stop();
            // With the server stopped, this save and the next seconds of the trip make their
            // requests fail.
            fx.SaveByPause();
            float left = travel.timeToArrive;
            EngineHost.RunSeconds(2);
            // No log line beginning with Error: means the failed requests were not reported as
            // errors.
            Assert.DoesNotContain(EngineHost.Log, l => l.StartsWith("Error:"));
            Assert.True(travel.timeToArrive < left);
            // Restarted on the same port so the fixture's Url still reaches it for the arrival's
            // requests.
            fx.server.Start(new Uri(fx.server.Url).Port);
            RunUntilArrived();
            Assert.Equal(Scenes.Jungle, fx.game.player.currentPlayerStats.fromIsland);
        }

        [Fact]
        public void MapIslandPointAndHarbourPointMoveToTheirSpawnPoints()
        {
            StartAtHome();
            Enter<ToIslandPoint>(Scenes.Jungle);
            // The island point leads from home to the jungle and places the player on that level's
            // map point.
            Assert.Equal(fx.game.scenes.level.mapPoint.transform.position, fx.game.player.transform.position);

            Enter<ToHarborPoint>(Scenes.Home);
            Assert.Equal(fx.game.scenes.level.islandPoint.transform.position, fx.game.player.transform.position);
            // The saved player on the server records the jungle as fromIsland, matched as raw JSON
            // text.
            Assert.Contains("\"fromIsland\":\"" + Scenes.Jungle + "\"", fx.server.Get("player", fx.deviceId));
        }
    }
}
