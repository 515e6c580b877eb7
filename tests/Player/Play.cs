using System;
using System.Collections.Generic;
using System.Linq;
using Example;
using Tests.Boot;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;

namespace Tests.Player
{
    /// <summary>Steps the player and combat tests share: a known account spawned in a scene, the UI's widgets by name, pointer events.</summary>
    public static class Play
    {
        /// <summary>A known account booted into the home scene, then (if given) moved to another scene as the game does.</summary>
        public static Game Spawn(GameFixture f, string scene = null)
        {
            f.SeedPlayer();
            Game game = f.Start();
            f.RunUntilSpawned();
            if (scene != null)
            {
                game.gameManager.LoadingScene(scene);
                f.RunUntil(() => game.currentScene == scene && game.spawned, "the spawn in " + scene);
            }
            return game;
        }

        /// <summary>A widget of the spawned interface (inactive ones too).</summary>
        public static GameObject Ui(Game game, string name)
            => game.ui.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;

        /// <summary>A pointer event sent to an object's handlers, as the EventSystem does.</summary>
        public static void Pointer<T>(GameObject target, ExecuteEvents.EventFunction<T> handler, float x = 0, float y = 0) where T : IEventSystemHandler
            => ExecuteEvents.Execute(target, new PointerEventData(EventSystem.current) { position = new Vector2(x, y) }, handler);

        /// <summary>A probe listener on the event (made as a scene would hold it); the function counts its raises.</summary>
        public static Func<int> Counter(GameEvent gameEvent)
        {
            int count = 0;
            EngineHost.Build(() =>
            {
                GameEventListener listener = new GameObject("Probe", typeof(GameEventListener)).GetComponent<GameEventListener>();
                listener.Event = gameEvent;
                listener.Response.AddListener(() => count++);
            });
            return () => count;
        }

        /// <summary>Test setup: a server timer of the device started the given seconds ago (the POST the game makes, with `seconds`).</summary>
        public static void PostTimer(GameFixture f, string path, int secondsAgo)
        {
            using var http = new System.Net.Http.HttpClient();
            var form = new System.Net.Http.FormUrlEncodedContent(new[] { KeyValuePair.Create("googleID", f.deviceId), KeyValuePair.Create("seconds", secondsAgo.ToString()) });
            http.PostAsync(f.server.Url + path, form).GetAwaiter().GetResult().EnsureSuccessStatusCode();
        }

        /// <summary>Test setup: the player stands somewhere else.</summary>
        public static void Warp(PlayerManager player, Vector3 position) => player.GetComponent<NavMeshAgent>().Warp(position);
    }
}
