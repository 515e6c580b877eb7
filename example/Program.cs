using System;
using System.IO;
using System.Linq;
using Example;
using GameServer;
using UnityEngine;

// The start: the server stand-in in-process, the boot scene, frames until the game rests.
//   dotnet run --project example                  boot; a new device rests at the intro (promo)
//   dotnet run --project example -- --create Ann  also press the intro's and the character creation's buttons
//   dotnet run --project example -- --reset       forget this device's account first
// The device's PlayerPrefs and the server's players are kept in <temp>/game-example, so a second
// run boots the created account into the home scene.
string data = Path.Combine(Path.GetTempPath(), "game-example");
if (args.Contains("--reset") && Directory.Exists(data)) Directory.Delete(data, true);
Directory.CreateDirectory(data);
EngineHost.DataPath = data;
EngineHost.DeviceId = "example-device";
EngineHost.EchoLog = true;

using var server = new Server(storeFile: Path.Combine(data, "server-players.json"));
server.Start();
Console.WriteLine("Server stand-in at " + server.Url);
EngineHost.Reset();
Game game = Game.Build(server.Url);

string scene = "";
bool Rested()
{
    if (game.currentScene != scene) Console.WriteLine("-- scene " + (scene = game.currentScene));
    return game.rested;
}

bool rested = EngineHost.RunUntil(Rested, 4000);
int create = Array.IndexOf(args, "--create");
if (rested && create >= 0 && game.IsLoaded(Scenes.Promo))
{
    game.scenes.promo.continueButton.onClick.Invoke();
    EngineHost.RunUntil(() => game.IsLoaded(Scenes.CharacterCreation), 400);
    CreationScene c = game.scenes.creation;
    c.womanButton.onClick.Invoke();
    c.sailorButton.onClick.Invoke();
    c.nameInput.text = create + 1 < args.Length ? args[create + 1] : "Ann";
    c.confirmButton.onClick.Invoke();
    rested = EngineHost.RunUntil(() => Rested() && game.spawned, 4000);
}

string state = !rested ? "did not rest"
    : game.spawned ? "player " + game.player.currentPlayerStats.playerName + " spawned, HUD shown"
    : game.IsLoaded(Scenes.Promo) ? "intro for a new account (run with --create NAME to make one)"
    : game.boot.oldVersionPanel.activeSelf ? "old version" : "network error";
Console.WriteLine($"-- content: {game.assets.itemsStorage.Items.Count} items, {game.assets.recipesStorage.Recipes.Count} recipes, "
    + $"{game.assets.technologiesTree.technologies.Count} technologies, {game.assets.plotStorage.quests.Count} plot quests");
Console.WriteLine($"== {state}; scene {game.currentScene}, device {game.gameManager.currentID}, frame {EngineHost.FrameCount}, {EngineHost.Time:0.0} s");
server.Stop();
return rested ? 0 : 1;
