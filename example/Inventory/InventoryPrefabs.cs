/*
 * Extends the Prefabs partial class with two hooks: one adds resource detection, a hidden preview
 * camera and the collect clip's events to the player, the other fills the inventory-related panels
 * of an InterfaceController. In the panel hook a single SelectedItemController and a single
 * ShowDescriptionOfItem panel are made first and then handed to the inventory, equipment, box,
 * chest and restoration displayers, so they all share one selection and one description. The
 * inventory displayer is built before the box and chest displayers that keep a reference to it.
 * The equipment views are filled before the HUD quick-slots index into their list. Every slot grid
 * comes from InventoryGrid, which calls InventoryItemView once per slot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEditor.Events;

namespace Example
{
    /// <summary>
    /// The inventory area's prefab parts (analysis/inventory.md section 6): on the player the resource
    /// detector, the preview camera and the collect clip; in the user interface the inventory,
    /// equipment, box, chest and restoration panels, the selection with its delete button, the
    /// description panel and the HUD's collect button, weapon and food slots.
    /// </summary>
    public partial class Prefabs
    {
        /// <summary>
        /// Slot count of the loot box panel's grid; Scenes.GatherDrop gives every visible drop
        /// container this same count, which keeps the two in step.
        /// </summary>
        public const int InventoryBoxSlots = 6;
        /// <summary>The equipment views in the order of Inventory's equipment slots (ascending InventorySlotType).</summary>
        public static readonly string[] EquipmentViewOrder = { "Weapon", "Food", "Head", "Chest", "Pants", "Boots", "Bag" };

        /// <summary>
        /// Reads the shared assets and the PlayerManager's two models, so both must already be set
        /// on the player.
        /// </summary>
        partial void AddInventoryParts(GameObject player)
        {
            Assets a = assets;
            ResourceDetector detector = player.AddComponent<ResourceDetector>();
            detector.playerStatsSO = a.playerStatsSO;
            // Only the "Resource" layer is scanned; the scene builder puts gatherable children and
            // the loot box on that layer.
            detector.mask = LayerMask.GetMask("Resource");
            detector.requestFrequency = 0.25f;
            // The highlight prefab field is set by reflection because it is not public; Make.Set
            // throws ArgumentException if ResourceDetector has no field by that name.
            Make.Set(detector, "highlightCanvasPrefab", EngineHost.CreatePrefab("ResourceHighlight", typeof(RectTransform), typeof(Canvas)));

            // The preview camera the equipment screen switches on and turns around the player.
            Make.At(Make.Hidden(player, "InUICamera", typeof(Camera)), 0, 1.2f, 2.5f);

            // The collect clip (trigger "collect"): the hit in its middle, its end frees the player for the next swing.
            PlayerManager pm = player.GetComponent<PlayerManager>();
            // Both models get the component and the clip, so the collect events fire whichever
            // model is animating.
            foreach (GameObject model in new[] { pm.manModel, pm.womanModel })
            {
                model.AddComponent<PlayerCollectEvents>();
                model.GetComponent<Animator>().AddState("Collect", "collect", 0.6f, false).AddEvent(0.3f, "CollectHit").AddEvent(0.6f, "EndCollect");
            }
            // The same collectButtonPressed asset that the HUD collect button sets to true, which
            // links the button to the player's state controller.
            player.GetComponent<PlayerStateController>().collectButtonPressed = a.collectButtonPressed;
        }

        /// <summary>
        /// Needs the InterfaceController's panels and its PopUpController to exist; the order of
        /// the steps below follows what each displayer refers to.
        /// </summary>
        partial void AddInventoryPanels(InterfaceController ui)
        {
            Assets a = assets;
            // The description panel sits on backDeffInterface rather than on one panel, so the
            // inventory selection and the restoration displayer can both use it.
            GameObject back = ui.backDeffInterface.gameObject;

            // Starts inactive, like an unticked object in a prefab.
            GameObject descriptionPanel = Make.Hidden(back, "Description", typeof(RectTransform), typeof(Image), typeof(ShowDescriptionOfItem));
            ShowDescriptionOfItem description = descriptionPanel.GetComponent<ShowDescriptionOfItem>();
            description.itemsStorage = a.itemsStorage;
            description.technologiesTree = a.technologiesTree;
            description.localizationDictionary = a.localizationDictionary;
            description.nameText = Make.Text(descriptionPanel, "Name");
            description.descriptionText = Make.Text(descriptionPanel, "Text");
            description.statsText = Make.Text(descriptionPanel, "Stats");

            // Inventory: the selection and its delete button, 10 pockets and 15 backpack slots.
            GameObject inventoryPanel = ui.inventory.gameObject;
            // The one selection shared by every displayer below.
            SelectedItemController selected = inventoryPanel.AddComponent<SelectedItemController>();
            selected.inventorySO = a.inventorySO;
            selected.description = description;
            // The pop-up controller gets the selection so that DeleteItem, called by the delete
            // button, acts on the selected item.
            PopUpController popUp = ui.GetComponent<PopUpController>();
            popUp.selectedItemController = selected;
            selected.deleteButton = Make.Button(inventoryPanel, "DeleteButton", popUp.DeleteItem);
            InventoryDisplayer inventory = inventoryPanel.AddComponent<InventoryDisplayer>();
            inventory.selected = selected;
            inventory.inventorySO = a.inventorySO;
            // The pocket grid takes its size from Inventory.defaultInventorySize, so its view
            // count matches the inventory's default size.
            inventory.pocketsParent = InventoryGrid<BaseInventoryItemView>(inventoryPanel, "Pockets", Inventory.defaultInventorySize).transform;
            inventory.backpackParent = InventoryGrid<BaseInventoryItemView>(inventoryPanel, "Backpack", 15).transform;
            // When the sizeChanged event is raised the inventory redraws through DisplayInventory.
            Make.Listener(inventoryPanel, a.sizeChanged, inventory.DisplayInventory);

            // Equipment: a view per equipment slot and the preview area that turns the camera.
            GameObject equipmentPanel = ui.equipment.gameObject;
            // The chained assignment also stores the equipment displayer on the inventory
            // displayer.
            EquipmentDisplayer equipment = inventory.equipmentDisplayer = equipmentPanel.AddComponent<EquipmentDisplayer>();
            equipment.inventorySO = a.inventorySO;
            equipment.Selector = selected;
            equipment.cameraTransform = a.cameraTransform;
            equipment.itemsView = new List<EquipmnetItemView>();
            // Views are appended in EquipmentViewOrder, so itemsView[0] is the Weapon view and
            // itemsView[1] the Food view, the indexes the HUD quick-slots use; each placeholder
            // sprite is named from the slot, for example "slot_Head".
            foreach (string slot in EquipmentViewOrder)
            {
                EquipmnetItemView view = InventoryItemView<EquipmnetItemView>(equipmentPanel, slot);
                view.itemIcon = Make.Image(view.gameObject, "Placeholder", EngineHost.CreateSprite("slot_" + slot));
                equipment.itemsView.Add(view);
            }
            RotatePlayerInInventory rotate = Make.Child<RotatePlayerInInventory>(equipmentPanel, "Preview");
            rotate.cameraTransform = a.cameraTransform;
            rotate.speed = 0.5f;

            // A loot box's panel.
            GameObject boxPanel = ui.box.gameObject;
            // The box displayer keeps the inventory displayer so that it can redraw the inventory,
            // and it reads its contents from the displayableBox asset.
            ChestDisplayer box = boxPanel.AddComponent<ChestDisplayer>();
            box.inventorySO = a.inventorySO;
            box.inventoryDisplayer = inventory;
            box.Selector = selected;
            box.box = a.displayableBox;
            box.gridTransform = InventoryGrid<BaseInventoryItemView>(boxPanel, "Grid", InventoryBoxSlots).transform;
            box.TakeAllButton = Make.Button(boxPanel, "TakeAllButton", box.OnTakeAllButtonClick);
            // Both calls run on a click, the interface's CloseButton first and then the box's own
            // OnCloseButton, in the order they were added.
            box.CloseButton = Make.Button(boxPanel, "CloseButton", ui.CloseButton, box.OnCloseButton);

            // The home chest's panel: a page of 25 slots and a tab per page.
            GameObject chestPanel = ui.playerChestTransform.gameObject;
            PlayerChestDisplayer chest = chestPanel.AddComponent<PlayerChestDisplayer>();
            chest.playerChest = a.playerChestSO;
            chest.Selector = selected;
            chest.inventorySO = a.inventorySO;
            chest.inventoryDisplayer = inventory;
            // One page shows 25 views, and the tabs below select which page is shown.
            chest.Grid = InventoryGrid<BaseInventoryItemView>(chestPanel, "Grid", 25).transform;
            chest.TakeAllButton = Make.Button(chestPanel, "TakeAllButton", chest.OnTakeAllButtonClick);
            GameObject tabs = Make.Child(chestPanel, "Pages", typeof(RectTransform), typeof(SelectedButtonController));
            chest.buttonController = tabs.GetComponent<SelectedButtonController>();
            chest.buttonController.defaultColor = Color.white;
            chest.buttonController.selectedColor = Color.yellow;
            // Seven tabs; the loop index is zero-based while the names are one-based, so "Page3"
            // calls DisplayList(2).
            for (int i = 0; i < 7; i++)
            {
                Button b = Make.Button(tabs, "Page" + (i + 1));
                SelectedButton s = b.gameObject.AddComponent<SelectedButton>();
                s.highlight = Make.Hidden(b.gameObject, "Highlight", typeof(Image));
                s.icon = Make.Image(b.gameObject, "Icon");
                b.onClick.AddListener(s.OnClick);
                // A persistent listener stores the page index with the button, as a call set in
                // the Inspector would.
                UnityEventTools.AddIntPersistentListener(b.onClick, chest.DisplayList, i);
            }

            // A ruin's panel: 6 top and 10 bottom required items, and the build button.
            GameObject restorePanel = ui.restorableObject.gameObject;
            RestorableObjectDisplayer restore = restorePanel.AddComponent<RestorableObjectDisplayer>();
            restore.selected = selected;
            restore.atlases = a.atlases;
            restore.localization = a.localizationDictionary;
            restore.restorableObjectSO = a.RestObjSO;
            restore.descriptionDisplayer = description;
            restore.MainImage = Make.Image(restorePanel, "Picture");
            restore.objectNameText = Make.Text(restorePanel, "Name");
            // Restoration grids use RestoreSlotItemView, so InventoryItemView gives them a
            // MaxCount text and no drag, click or press handling.
            restore.TopGrid = InventoryGrid<RestoreSlotItemView>(restorePanel, "Top", 6).transform;
            restore.BottomGrid = InventoryGrid<RestoreSlotItemView>(restorePanel, "Bottom", 10).transform;
            restore.BuildButton = Make.Button(restorePanel, "BuildButton", restore.OnBuildButtonClick);
            // The label's text is a fixed string with no LocalizedUIText.
            Make.Text(restore.BuildButton.gameObject, "Label", "Build");

            // HUD: the inventory button, the collect button and the weapon and food quick-slots.
            GameObject hud = ui.mainGameInterface.gameObject;
            Make.Button(hud, "InventoryButton", ui.ShowInventory);
            Button collect = Make.Button(hud, "CollectButton");
            // Stored as a persistent call with the argument true, so a click sets the shared
            // collectButtonPressed value.
            UnityEventTools.AddBoolPersistentListener(collect.onClick, a.collectButtonPressed.SetValue, true);
            CollectButtonController collectButton = collect.gameObject.AddComponent<CollectButtonController>();
            collectButton.inventorySO = a.inventorySO;
            collectButton.icon = Make.Image(collect.gameObject, "Icon");
            // Hidden returns the GameObject, so the Image is fetched from it.
            collectButton.activeImage = Make.Hidden(collect.gameObject, "Active", typeof(Image)).GetComponent<Image>();
            collectButton.handSprite = EngineHost.CreateSprite("collect_hand");
            collectButton.axeSprite = EngineHost.CreateSprite("collect_axe");
            collectButton.hoeSprite = EngineHost.CreateSprite("collect_hoe");
            collectButton.pickaxeSprite = EngineHost.CreateSprite("collect_pickaxe");
            // The weapon slot's return value is not needed, since only the food slot gets an extra
            // button.
            InventoryQuickSlot(hud, "WeaponSlot", InventorySlotType.Weapon, equipment.itemsView[0]);
            DisplayWeapon food = InventoryQuickSlot(hud, "FoodSlot", InventorySlotType.Food, equipment.itemsView[1]);
            // Only the food slot is clickable, and a click calls UseHeal.
            food.gameObject.AddComponent<Button>().onClick.AddListener(food.UseHeal);
        }

        /// <summary>
        /// Builds a HUD slot bound to one equipment view and slot type; its default sprite name
        /// comes from the enum, so InventorySlotType.Food gives "slot_Food", the same name as the
        /// Food placeholder in the equipment panel.
        /// </summary>
        private DisplayWeapon InventoryQuickSlot(GameObject hud, string name, InventorySlotType type, EquipmnetItemView item)
        {
            GameObject go = Make.Child(hud, name, typeof(RectTransform), typeof(Image), typeof(DisplayWeapon));
            DisplayWeapon slot = go.GetComponent<DisplayWeapon>();
            slot.inventorySO = assets.inventorySO;
            slot.Sprites = assets.atlases;
            slot.item = item;
            slot.DisplayType = type;
            slot.mainImage = Make.Image(go, "Icon");
            slot.DefaultIcon = Make.Image(go, "Default", EngineHost.CreateSprite("slot_" + type));
            slot.durability = Make.Image(go, "Durability");
            slot.countText = Make.Text(go, "Count");
            return slot;
        }

        /// <summary>A parent with count item views.</summary>
        private GameObject InventoryGrid<T>(GameObject parent, string name, int count) where T : BaseInventoryItemView
        {
            // The grid has only a RectTransform; its children are named Slot0 up to Slot(count-1),
            // and a count of 0 leaves the parent empty.
            GameObject grid = Make.Child(parent, name, typeof(RectTransform));
            for (int i = 0; i < count; i++) InventoryItemView<T>(grid, "Slot" + i);
            return grid;
        }

        /// <summary>
        /// An item view: its image (dimmed when locked), a drop zone, the icon (which a drag moves),
        /// count, durability bar and highlight; a click selects, a press shows the description.
        /// Restore slots take drops only and show their description themselves.
        /// </summary>
        private T InventoryItemView<T>(GameObject parent, string name) where T : BaseInventoryItemView
        {
            // Every view carries an Image, a DropZone and the view component T, so every slot,
            // restoration slots included, can receive a drop.
            GameObject go = Make.Child(parent, name, typeof(RectTransform), typeof(Image), typeof(DropZone), typeof(T));
            T view = go.GetComponent<T>();
            view.Sprites = assets.atlases;
            view.mainImage = Make.Image(go, "Icon");
            view.countText = Make.Text(go, "Count");
            view.slider = Make.Child(go, "Durability", typeof(RectTransform)).transform;
            // A Filled image can be shown in part, which is how the fill can stand for a fraction
            // of durability.
            Make.Image(view.slider.gameObject, "Fill").type = Image.Type.Filled;
            view.HightlightImage = Make.Hidden(go, "Highlight", typeof(Image)).GetComponent<Image>();
            // The MaxCount text is only for restoration views, which return here before any input
            // handling is added.
            if (view is RestoreSlotItemView restoreView)
            {
                restoreView.MaxCountText = Make.Text(go, "MaxCount");
                return view;
            }
            // The draggable sits on the icon child rather than the slot, so the slot itself stays
            // in place as the drop zone; the back-reference lets the draggable reach its view.
            view.draggableObject = view.mainImage.gameObject.AddComponent<DraggableObject>();
            view.draggableObject.displayer = view;
            go.AddComponent<Button>().onClick.AddListener(view.Click);
            EventTrigger trigger = go.AddComponent<EventTrigger>();
            // Two entries: PointerDown calls LongClick(true) and PointerUp calls LongClick(false),
            // so the view is told both when a press starts and when it ends.
            foreach (bool pressed in new[] { true, false })
            {
                var entry = new EventTrigger.Entry { eventID = pressed ? EventTriggerType.PointerDown : EventTriggerType.PointerUp };
                UnityEventTools.AddBoolPersistentListener(entry.callback, view.LongClick, pressed);
                trigger.triggers.Add(entry);
            }
            return view;
        }

    }
}
