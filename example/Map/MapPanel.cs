using System.Collections.Generic;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The global map panel of the user interface (analysis/boot.md 6b, globalMapInterface; J16-J20): GlobalMap with
    /// its islands (IslandManager, named as the scenes), the paths between them ("&lt;from&gt; _-_ &lt;to&gt;", BezierCurves
    /// through their child control points), the island info panel, the bottom button, the travel timer panel and the
    /// travel events' listeners (boot.md J-12).
    /// </summary>
    public partial class Prefabs
    {
        /// <summary>The islands of the map: scene name, map coordinate (distance = seconds by raft), danger, items found there.</summary>
        private static readonly (string scene, Vector2 at, int danger, string[] items)[] Islands =
        {
            (Scenes.Home, new Vector2(0, 0), 0, new[] { "Wood", "Stone" }),
            (Scenes.Jungle, new Vector2(180, 0), 1, new[] { "Fiber", "Leather" }),
            (Scenes.Volcano, new Vector2(0, 300), 3, new[] { "Iron" }),
        };

        partial void AddMapPanels(InterfaceController ui)
        {
            Assets a = assets;
            GameObject root = ui.gameObject;
            GameObject panel = ui.globalMapInterface.gameObject;
            GlobalMap map = panel.AddComponent<GlobalMap>();
            map.localizationDictionary = a.localizationDictionary;
            map.playerStatsSO = a.playerStatsSO;
            map.rightTime = panel.AddComponent<RightTime>();
            map.yellowSprite = EngineHost.CreateSprite("map_button_yellow");
            map.yellowColor = Color.yellow;
            map.greenSprite = EngineHost.CreateSprite("map_button_green");
            map.greenColor = Color.green;
            map.spriteDanger = EngineHost.CreateSprite("map_danger");
            map.spriteNormal = EngineHost.CreateSprite("map_danger_none");

            // The marker of a trip: a canvas with the time left.
            GameObject mapIcon = EngineHost.CreatePrefab("MapIcon", typeof(RectTransform), typeof(Canvas));
            Make.Text(mapIcon, "TimeLeft");
            map.mapIconPrefab = mapIcon;

            map.locationName.Add(Make.Text(panel, "Header"));

            // The bottom button: speed-up while travelling, else back to the island.
            Button bottom = Make.Button(panel, "BottomButton", map.GoToCurrentLocation);
            map.bottomButton = bottom.transform;
            map.iconBottomButton = Make.Image(bottom.gameObject, "EnergyIcon").transform;
            map.travelCost = Make.Text(bottom.gameObject, "Cost");
            map.descriptionBottomButton = Make.Text(bottom.gameObject, "Description");

            // The island info panel.
            GameObject info = Make.Hidden(panel, "LocationPanel", typeof(RectTransform));
            map.locationPanel = info.transform;
            map.locationName.Add(Make.Text(info, "Name"));
            map.location_description = Make.Text(info, "Description");
            map.locationImage = Make.Image(info, "Icon");
            map.locationBackground = Make.Image(info, "Background");
            for (int i = 0; i < 3; i++) map.dangerLevelLine.Add(Make.Image(info, "Danger" + i, map.spriteNormal).transform);
            var itemSlots = new List<Transform>();
            for (int i = 0; i < 3; i++) itemSlots.Add(Make.Image(info, "NewItem" + i).transform);
            Button raft = Make.Button(info, "RaftButton", map.GoToNewSceneByRaft);
            map.locationSlowButton = raft.transform;
            map.timerText = Make.Text(raft.gameObject, "Time");
            Button fast = Make.Button(info, "EnergyButton", map.GoToNewSceneByGold);
            map.locationSpeedButton = fast.transform;
            map.timerGoldText = Make.Text(fast.gameObject, "Time");
            map.costTextInButton = Make.Text(fast.gameObject, "Cost");
            Button close = Make.Button(info, "CloseButton");
            UnityEventTools.AddBoolPersistentListener(close.onClick, info.SetActive, false);

            // The travel timer with the ad that shortens it.
            GameObject timer = Make.Hidden(panel, "TimerTravelPanel", typeof(RectTransform));
            map.timerTravelPanel = timer.transform;
            map.timerTravelText = Make.Text(timer, "Time");
            Make.Button(timer, "AdButton", root.GetComponent<AppodealManager>().TravelVideo);

            Sprite target = EngineHost.CreateSprite("map_marker_target"), current = EngineHost.CreateSprite("map_marker_current");
            GameObject islands = Make.Child(panel, "Islands", typeof(RectTransform));
            GameObject paths = Make.Child(panel, "Paths", typeof(RectTransform));
            map.pathContainer = paths.transform;
            foreach (var island in Islands)
            {
                GameObject go = Make.At(Make.Child(islands, island.scene, typeof(Image), typeof(IslandManager), typeof(Button)), island.at.x, island.at.y, 0);
                IslandManager manager = go.GetComponent<IslandManager>();
                manager.levelDanger = island.danger;
                manager.coordinateIsland = island.at;
                manager.travelPanel = info.transform;
                manager.currentIslandMarker = Make.Hidden(go, "Marker", typeof(Image)).transform;
                manager.targetIslandSprite = target;
                manager.currentslandSprite = current;
                manager.currentIcon = EngineHost.CreateSprite("map_icon_" + island.scene);
                manager.currentBackground = EngineHost.CreateSprite("map_background_" + island.scene);
                foreach (string item in island.items) manager.newItemSprites.Add(a.atlases.GetSpriteByName(item));
                manager.newItemsContainers.AddRange(itemSlots);
                go.GetComponent<Button>().onClick.AddListener(manager.OnSelect);
                close.onClick.AddListener(manager.OnCloseInfoPanel);
                foreach (var to in Islands)
                    if (to.scene != island.scene) Path(paths, island.at, to.at, island.scene + " _-_ " + to.scene);
            }

            // Always-active listeners on the root (boot.md J-12): a trip's start shows it, its timer ticks, its end.
            Make.Listener(root, a.startTravelingEvent, map.Initialize, map.ShowTimerPanel);
            Make.Listener(root, a.travelingTimerEvent, map.SetTimerText);
            Make.Listener(root, a.endTravelingEvent, map.HideTimerPanel);
        }

        /// <summary>A hidden path object whose children are the curve's control points: the two islands and a bend between.</summary>
        private static void Path(GameObject container, Vector2 from, Vector2 to, string name)
        {
            GameObject path = Make.Hidden(container, name, typeof(RectTransform), typeof(BezierCurves));
            Vector2 middle = (from + to) / 2 + new Vector2(to.y - from.y, from.x - to.x) * 0.2f;
            Make.At(Make.Child(path, "Start"), from.x, from.y, 0);
            Make.At(Make.Child(path, "Bend"), middle.x, middle.y, 0);
            Make.At(Make.Child(path, "End"), to.x, to.y, 0);
        }
    }
}
