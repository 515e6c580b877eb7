/*
 * Drives one spawned player's inventory from test code. The constructor takes or makes a
 * GameFixture, optionally plays account creation, attaches a notice probe and then grants the
 * items. The slot, view and HUD helpers read through the fixture's current Game on every call, so
 * they follow a restart. Input helpers call the UI components' handlers directly with hand-built
 * pointer events, without the EventSystem's raycasts. Restart saves by pausing, boots the game
 * again and listens again, because Start resets the engine world the old probe lived in.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using Tests.Boot;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Tests.InventoryArea
{
    /// <summary>
    /// A spawned player and what the EventSystem and the player do: clicks, presses and drags on the
    /// views, the collect button. The notices the game raises are recorded.
    /// </summary>
    public sealed class InventoryDriver : System.IDisposable
    {
        public readonly GameFixture f;
        /// <summary>
        /// Each entry copies the NotificationSystem's fields at the moment the event fires. The
        /// list is never cleared, so it spans restarts.
        /// </summary>
        public readonly List<(NotificationType type, string text, int count)> notices = new List<(NotificationType, string, int)>();
        public Game game => f.game;
        public global::Inventory inventory => game.player.playerInventory;
        public InterfaceController ui => game.ui;
        public PlayerStats stats => game.player.currentPlayerStats;
        public Transform model => game.player.manModel.transform;

        /// <summary>A new account (the intro and the character creation) given the items, or (create false) the game the fixture runs.</summary>
        public InventoryDriver(GameFixture fixture = null, bool create = true, params (string item, int count)[] items)
        {
            f = fixture ?? new GameFixture();
            // Items are granted after Listen so that their notices are recorded too.
            if (create) f.CreateAccount("Ann", man: true);
            Listen();
            foreach (var (item, count) in items) Grant(item, count);
        }

        /// <summary>
        /// Stops the fixture's server even when the fixture was passed in by the caller.
        /// </summary>
        public void Dispose() => f.Dispose();

        public void Restart()
        {
            f.SaveByPause();
            f.Start();
            f.RunUntilSpawned();
            Listen();
        }

        private void Listen()
        {
            NotificationEventListener probe = null;
            EngineHost.Build(() =>
            {
                probe = new GameObject("NoticeProbe", typeof(NotificationSystem), typeof(NotificationEventListener)).GetComponent<NotificationEventListener>();
                probe.Event = game.assets.notificationEvent;
            });
            NotificationSystem s = probe.GetComponent<NotificationSystem>();
            // The listener and the NotificationSystem share one object, so the fields read here
            // belong to the notice being raised.
            probe.Response.AddListener(() => notices.Add((s.notificationType, s.text, s.count)));
        }

        /// <summary>
        /// Goes through the game's own reward path rather than editing slots directly.
        /// </summary>
        public void Grant(string name, int count) => game.gameManager.GetComponent<ShoppingManager>().AddReward(name, true, count);
        public InventorySlot Slot(string name) => inventory.inventorySlots.FirstOrDefault(s => s.ItemName == name);
        /// <summary>
        /// Sums across slots because one item can fill several; gives 0 when the item is absent,
        /// while Slot gives null.
        /// </summary>
        public int Count(string name) => inventory.inventorySlots.Where(s => s.ItemName == name).Sum(s => s.CurrentCount);
        public Transform Hud(string path) => ui.mainGameInterface.Find(path);
        public List<BaseInventoryItemView> Views => ui.inventory.GetComponent<InventoryDisplayer>().items;
        public BaseInventoryItemView View(string item) => Views.First(v => v.itemSlot.ItemName == item);
        /// <summary>
        /// Throws if no equipment view has that slot type.
        /// </summary>
        public EquipmnetItemView Equip(InventorySlotType type) => ui.equipment.GetComponent<EquipmentDisplayer>().itemsView.First(v => v.itemSlot.SlotType == type);
        public static void Click(Component button) => GameFixture.Click(button.GetComponent<Button>());
        public void OpenInventory() => Click(Hud("InventoryButton"));

        /// <summary>A drag of one view's icon onto another view.</summary>
        public static void Drag(BaseInventoryItemView from, BaseInventoryItemView to)
        {
            // pointerDrag is set so that handlers reading it see the dragged icon. The calls
            // follow the EventSystem's order: begin, drag, enter the target, end.
            var e = new PointerEventData(EventSystem.current) { pointerDrag = from.draggableObject.gameObject };
            from.draggableObject.OnBeginDrag(e);
            from.draggableObject.OnDrag(e);
            to.GetComponent<DropZone>().OnPointerEnter(e);
            from.draggableObject.OnEndDrag(e);
        }

        public static void Press(BaseInventoryItemView view, bool down)
        {
            var e = new PointerEventData(EventSystem.current);
            if (down) view.GetComponent<EventTrigger>().OnPointerDown(e);
            else view.GetComponent<EventTrigger>().OnPointerUp(e);
        }

        /// <summary>The player stands beside a scene object; the detector finds it.</summary>
        public void StandBeside(Component target)
        {
            // Warp moves the agent with no path; the offset of one unit on x puts the player
            // beside the target, not inside it, and the ten frames give the detector time to find
            // it.
            game.player.GetComponent<NavMeshAgent>().Warp(target.transform.position + Vector3.right);
            EngineHost.RunFrames(10);
        }

        /// <summary>The collect button, then frames until the press is used up.</summary>
        public void Collect()
        {
            Click(Hud("CollectButton"));
            // Throws with the log's tail if the press is still set after 3000 frames.
            f.RunUntil(() => !game.assets.collectButtonPressed.value, "the end of the collect");
        }
    }
}
