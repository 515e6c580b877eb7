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
    /// A spawned player at home and what the EventSystem and the player's hand do: clicks, presses and
    /// drags on the views, the collect button; the notices the game raises are recorded.
    /// </summary>
    public sealed class InventoryDriver
    {
        public readonly GameFixture f;
        public Game game => f.game;
        public global::Inventory inventory => game.player.playerInventory;
        public InterfaceController ui => game.ui;
        public readonly List<(NotificationType type, string text, int count)> notices = new List<(NotificationType, string, int)>();

        /// <summary>A new account made through the intro and the character creation, or (create false) the game the fixture runs.</summary>
        public InventoryDriver(GameFixture fixture, bool create = true)
        {
            f = fixture;
            if (create) f.CreateAccount("Ann", man: true);
            Listen();
        }

        /// <summary>Restarts the game on this device and waits for the spawn.</summary>
        public void Restart()
        {
            f.SaveByPause();
            f.Start();
            f.RunUntilSpawned();
            Listen();
        }

        private void Listen()
        {
            NotificationEventListener listener = null;
            EngineHost.Build(() =>
            {
                GameObject probe = new GameObject("NoticeProbe", typeof(NotificationSystem), typeof(NotificationEventListener));
                listener = probe.GetComponent<NotificationEventListener>();
                listener.Event = game.assets.notificationEvent;
            });
            NotificationSystem system = listener.GetComponent<NotificationSystem>();
            listener.Response.AddListener(() => notices.Add((system.notificationType, system.text, system.count)));
        }

        public BaseItemInfo Item(string name) => game.assets.itemsStorage.Items.First(i => i.Name == name);

        public void Grant(string name, int count) => game.gameManager.GetComponent<ShoppingManager>().AddReward(name, true, count);

        public InventorySlot Slot(string name) => inventory.inventorySlots.FirstOrDefault(s => s.ItemName == name);

        public int Count(string name) => inventory.inventorySlots.Where(s => s.ItemName == name).Sum(s => s.CurrentCount);

        public static void Click(Button button) => GameFixture.Click(button);

        public void OpenInventory() => Click(Button(ui.mainGameInterface, "InventoryButton"));

        public static Button Button(Transform parent, string name) => parent.Find(name).GetComponent<Button>();

        public List<BaseInventoryItemView> InventoryViews => ui.inventory.GetComponent<InventoryDisplayer>().items;

        public BaseInventoryItemView View(string name) => InventoryViews.First(v => v.itemSlot.ItemName == name);

        public EquipmnetItemView EquipmentView(InventorySlotType type) => ui.equipment.GetComponent<EquipmentDisplayer>().itemsView.First(v => v.itemSlot.SlotType == type);

        /// <summary>A drag of one view's icon onto another view, as the EventSystem sends it.</summary>
        public static void Drag(BaseInventoryItemView from, BaseInventoryItemView to)
        {
            var e = new PointerEventData(EventSystem.current) { pointerDrag = from.draggableObject.gameObject, position = new Vector2(10, 10) };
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

        /// <summary>Puts the player beside a scene object (as walking there would) and lets the detector find it.</summary>
        public void StandBeside(Component target)
        {
            game.player.GetComponent<NavMeshAgent>().Warp(target.transform.position + new Vector3(1, 0, 0));
            EngineHost.RunFrames(10);
        }

        /// <summary>The collect button, then frames until the player is back to walking with the press used up.</summary>
        public void Collect()
        {
            Click(Button(ui.mainGameInterface, "CollectButton"));
            f.RunUntil(() => !game.assets.collectButtonPressed.value, "the end of the collect");
        }
    }
}
