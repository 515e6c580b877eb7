using System.Linq;
using Tests.Boot;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests.InventoryArea
{
    /// <summary>Jobs 13-16 (issue 6) from their start in the example's wiring, then the rules by part.</summary>
    public class InventoryTests
    {
        [Fact]
        public void Job13_TheInventoryScreenShowsTheItemsAndADragEquipsAWeaponWithItsStatsAndModel()
        {
            using var f = new GameFixture();
            var d = new InventoryDriver(f);
            d.Grant("Stone_Axe", 1);
            d.Grant("Wood", 4);
            d.OpenInventory();
            Assert.True(d.ui.inventory.gameObject.activeSelf && d.ui.equipment.gameObject.activeSelf);
            Assert.Equal(("Wood", "4"), (d.View("Wood").mainImage.sprite.name, d.View("Wood").countText.text));
            Assert.Equal(InventoryDisplayer.InactiveColor, d.InventoryViews[10].GetComponent<Image>().color);

            InventoryDriver.Drag(d.View("Stone_Axe"), d.EquipmentView(InventorySlotType.Weapon));
            Assert.Equal(7 + 3, d.game.player.currentPlayerStats.playerCurrentAttackPower);
            Assert.True(d.game.player.manModel.transform.Find("Stone_Axe").gameObject.activeSelf);
            Assert.False(d.EquipmentView(InventorySlotType.Weapon).itemIcon.gameObject.activeSelf);
            Assert.Equal("Stone_Axe", d.ui.mainGameInterface.Find("WeaponSlot/Icon").GetComponent<Image>().sprite.name);
            Assert.Null(d.Slot("Stone_Axe"));

            // a drag across the preview turns the preview camera around the player
            Transform camera = d.game.player.transform.Find("InUICamera");
            Assert.True(camera.gameObject.activeSelf);
            Vector3 before = camera.position;
            RotatePlayerInInventory preview = d.ui.equipment.GetComponentInChildren<RotatePlayerInInventory>();
            var e = new PointerEventData(EventSystem.current) { position = Vector2.zero };
            preview.OnBeginDrag(e);
            e.position = new Vector2(360, 0);   // 180 degrees at the speed 0.5
            preview.OnDrag(e);
            preview.OnEndDrag(e);
            Vector3 player = d.game.player.transform.position;
            Assert.Equal(-(before - player).z, (camera.position - player).z, 3);
        }

        [Fact]
        public void Job14_AClickSelectsAPressDescribesAndTheDeleteButtonDeletesAfterConfirming()
        {
            using var f = new GameFixture();
            var d = new InventoryDriver(f);
            d.Grant("Stone", 3);
            d.OpenInventory();
            BaseInventoryItemView stone = d.View("Stone");
            Button delete = d.ui.inventory.Find("DeleteButton").GetComponent<Button>();
            Assert.False(delete.interactable);

            InventoryDriver.Click(stone.GetComponent<Button>());
            Assert.True(stone.HightlightImage.gameObject.activeSelf && delete.interactable);
            InventoryDriver.Press(stone, true);
            ShowDescriptionOfItem description = d.ui.backDeffInterface.GetComponentInChildren<ShowDescriptionOfItem>(true);
            Assert.True(description.gameObject.activeSelf);
            Assert.Equal(("Stone", "A hard grey stone."), (description.nameText.text, description.descriptionText.text));
            InventoryDriver.Press(stone, false);
            Assert.False(description.gameObject.activeSelf);

            InventoryDriver.Click(delete);
            PopUpController popUp = d.ui.GetComponent<PopUpController>();
            Assert.True(popUp.popUp.gameObject.activeSelf);
            Assert.Equal(3, d.Count("Stone"));
            InventoryDriver.Click(popUp.confirmButton.GetComponent<Button>());
            Assert.Equal(0, d.Count("Stone"));
            Assert.False(stone.mainImage.gameObject.activeSelf || delete.interactable);
        }

        [Fact]
        public void Job15_TheHudFoodSlotFeedsHealsAndUsesOneItem()
        {
            using var f = new GameFixture();
            var d = new InventoryDriver(f);
            d.Grant("Cooked_Fish", 2);
            d.OpenInventory();
            InventoryDriver.Drag(d.View("Cooked_Fish"), d.EquipmentView(InventorySlotType.Food));
            InventoryDriver.Click(d.ui.closeButton.GetComponent<Button>());
            PlayerStatsSO so = d.game.assets.playerStatsSO;
            so.ChangeSatiety(50);
            so.ChangeThirst(50);
            so.ChangePower(50);
            so.TakeDamage(50, "test", true);
            PlayerStats stats = d.game.player.currentPlayerStats;
            var before = (stats.playerCurrentSatiety, stats.playerCurrentThirst, stats.playerCurrentHP, stats.playerCurrentPower);

            Button food = d.ui.mainGameInterface.Find("FoodSlot").GetComponent<Button>();
            InventoryDriver.Click(food);
            Assert.Equal((before.playerCurrentSatiety + 30, before.playerCurrentThirst, before.playerCurrentHP + 10, before.playerCurrentPower + 5),
                (stats.playerCurrentSatiety, stats.playerCurrentThirst, stats.playerCurrentHP, stats.playerCurrentPower));
            Assert.Equal("1", d.ui.mainGameInterface.Find("FoodSlot/Count").GetComponent<Text>().text);
            InventoryDriver.Click(food);
            Assert.True(d.inventory.EquipmentSlots.First(s => s.SlotType == InventorySlotType.Food).IsEmpty);
            Assert.True(d.ui.mainGameInterface.Find("FoodSlot/Default").gameObject.activeSelf);
        }

        [Fact]
        public void Job16_AttackHitsWearTheWeaponEnemyHitsWearTheArmourAndBothBreakAtZeroWithANotice()
        {
            using var f = new GameFixture();
            Tests.Player.Play.Spawn(f, Example.Scenes.Jungle);
            var d = new InventoryDriver(f, create: false);
            d.Grant("Stone_Axe", 1);
            d.Grant("Straw_Hat", 1);
            d.OpenInventory();
            InventoryDriver.Drag(d.View("Stone_Axe"), d.EquipmentView(InventorySlotType.Weapon));
            InventoryDriver.Drag(d.View("Straw_Hat"), d.EquipmentView(InventorySlotType.Head));
            InventoryDriver.Click(d.ui.closeButton.GetComponent<Button>());
            InventorySlot axe = d.EquipmentView(InventorySlotType.Weapon).itemSlot, hat = d.EquipmentView(InventorySlotType.Head).itemSlot;
            axe.currentDurability = 2;   // both worn almost out
            hat.currentDurability = 2;
            Transform model = d.game.player.manModel.transform;

            MobHealth crab = d.game.scenes.combat.crabA;
            Tests.Player.Play.Warp(d.game.player, crab.transform.position + new Vector3(0, 0, -3));
            GameObject attack = Tests.Player.Play.Ui(d.game, "AttackButton");
            Tests.Player.Play.Pointer(attack, ExecuteEvents.pointerDownHandler);
            f.RunUntil(() => axe.currentDurability == 1, "the first hit");
            Assert.Equal(0.01f, d.ui.mainGameInterface.Find("WeaponSlot/Durability").GetComponent<Image>().fillAmount, 4);
            f.RunUntil(() => axe.IsEmpty, "the axe breaking");
            Assert.Contains(d.notices, n => n.type == NotificationType.WeaponBroke && n.text == "Stone_Axe");
            Assert.Equal(7, d.game.player.currentPlayerStats.playerCurrentAttackPower);
            Assert.False(model.Find("Stone_Axe").gameObject.activeSelf);
            Assert.True(d.ui.mainGameInterface.Find("WeaponSlot/Default").gameObject.activeSelf);

            f.RunUntil(() => hat.IsEmpty, "the hat breaking under the crabs' hits");
            Tests.Player.Play.Pointer(attack, ExecuteEvents.pointerUpHandler);
            Assert.Contains(d.notices, n => n.type == NotificationType.ArmorBroke && n.text == "Straw_Hat");
            Assert.Equal(0, d.game.player.currentPlayerStats.playerCurrentArmor);
            Assert.True(model.Find("Hair").gameObject.activeSelf && !model.Find("Straw_Hat").gameObject.activeSelf);
        }

        // ---- drag and drop ----

        [Fact]
        public void DragAndDrop_MovesSwapsAndStacksOntoTheTargetAlsoFromABox()
        {
            using var f = new GameFixture();
            var d = new InventoryDriver(f);
            d.Grant("Wood", 4);
            d.Grant("Stone", 3);
            d.StandBeside(d.game.scenes.gathering.lootBox);
            d.Collect();
            var box = d.ui.box.GetComponent<ChestDisplayer>().itemsView;
            var inv = d.InventoryViews;

            InventoryDriver.Drag(box[0], inv[5]);
            Assert.Equal(("Wood", 5), (inv[5].itemSlot.ItemName, inv[5].itemSlot.CurrentCount));
            Assert.True(box[0].itemSlot.IsEmpty);
            InventoryDriver.Drag(inv[5], inv[0]);
            Assert.Equal(9, inv[0].itemSlot.CurrentCount);
            Assert.True(inv[5].itemSlot.IsEmpty);
            InventoryDriver.Drag(box[1], inv[1]);
            Assert.Equal(("Stone", 7), (inv[1].itemSlot.ItemName, inv[1].itemSlot.CurrentCount));
            Assert.True(box[1].itemSlot.IsEmpty);
            InventoryDriver.Drag(inv[1], inv[0]);
            Assert.Equal(("Stone", "Wood"), (inv[0].itemSlot.ItemName, inv[1].itemSlot.ItemName));
            Assert.Equal("7", inv[0].countText.text);
        }

        [Fact]
        public void DragAndDrop_EquipmentPutsStatsAndModelsOnAndTakesThemOff()
        {
            using var f = new GameFixture();
            var d = new InventoryDriver(f);
            PlayerStats stats = d.game.player.currentPlayerStats;
            stats.playerArmor = stats.playerCurrentArmor = 2;   // a player with base armour
            d.Grant("Straw_Hat", 1);
            d.Grant("Bow", 1);
            d.Grant("Stone_Axe", 1);
            d.OpenInventory();
            Transform model = d.game.player.manModel.transform;

            InventoryDriver.Drag(d.View("Straw_Hat"), d.EquipmentView(InventorySlotType.Head));
            Assert.Equal(3, stats.playerCurrentArmor);
            Assert.True(model.Find("Straw_Hat").gameObject.activeSelf);
            Assert.False(model.Find("Hair").gameObject.activeSelf);
            InventoryDriver.Drag(d.EquipmentView(InventorySlotType.Head), d.InventoryViews[9]);
            Assert.Equal(2, stats.playerCurrentArmor);
            Assert.False(model.Find("Straw_Hat").gameObject.activeSelf);
            Assert.True(model.Find("Hair").gameObject.activeSelf);

            InventoryDriver.Drag(d.View("Bow"), d.EquipmentView(InventorySlotType.Weapon));
            Assert.Equal((12, 8f, AttackAnimation.Bow), (stats.playerCurrentAttackPower, stats.playerCurrentAttackDistance, d.game.assets.playerStatsSO.attackAnimation));
            InventoryDriver.Drag(d.View("Stone_Axe"), d.EquipmentView(InventorySlotType.Weapon));
            Assert.Equal((10, stats.playerAttackDistance), (stats.playerCurrentAttackPower, stats.playerCurrentAttackDistance));
            Assert.False(model.Find("Bow").gameObject.activeSelf);
            Assert.True(model.Find("Stone_Axe").gameObject.activeSelf);
        }

        [Fact]
        public void DragAndDrop_ABiggerBagOpensSlotsAndASmallerOneIsRefusedWhileTheSlotsItClosesHoldItems()
        {
            using var f = new GameFixture();
            var d = new InventoryDriver(f);
            d.Grant("Small_Bag", 1);
            d.Grant("Big_Bag", 1);
            d.Grant("Wood", 2);
            d.OpenInventory();
            var inv = d.InventoryViews;
            EquipmnetItemView bag = d.EquipmentView(InventorySlotType.Bag);

            InventoryDriver.Drag(d.View("Small_Bag"), bag);
            Assert.Equal(15, d.inventory.inventorySlots.Count(s => s.available));
            Assert.Equal(Color.white, inv[14].GetComponent<Image>().color);
            InventoryDriver.Drag(d.View("Big_Bag"), bag);
            Assert.Equal(25, d.inventory.inventorySlots.Count(s => s.available));
            InventoryDriver.Drag(d.View("Wood"), inv[20]);

            InventoryDriver.Drag(d.View("Small_Bag"), bag);
            Assert.Equal("Big_Bag", bag.itemSlot.ItemName);
            InventoryDriver.Drag(inv[20], inv[5]);
            InventoryDriver.Drag(d.View("Small_Bag"), bag);
            Assert.Equal("Small_Bag", bag.itemSlot.ItemName);
            Assert.Equal(15, d.inventory.inventorySlots.Count(s => s.available));
            Assert.Equal(InventoryDisplayer.InactiveColor, inv[20].GetComponent<Image>().color);
        }

        // ---- delete ----

        [Fact]
        public void Delete_AnEquippedItemTakesItsStatsAndModelOff()
        {
            using var f = new GameFixture();
            var d = new InventoryDriver(f);
            d.Grant("Leather_Boots", 1);
            d.OpenInventory();
            InventoryDriver.Drag(d.View("Leather_Boots"), d.EquipmentView(InventorySlotType.Boots));
            PlayerStats stats = d.game.player.currentPlayerStats;
            Assert.Equal((1, 1.1f), (stats.playerCurrentArmor, stats.playerCurrentMovementSpeed));

            InventoryDriver.Click(d.EquipmentView(InventorySlotType.Boots).GetComponent<Button>());
            InventoryDriver.Click(d.ui.inventory.Find("DeleteButton").GetComponent<Button>());
            InventoryDriver.Click(d.ui.GetComponent<PopUpController>().confirmButton.GetComponent<Button>());
            Assert.True(d.EquipmentView(InventorySlotType.Boots).itemIcon.gameObject.activeSelf);
            Assert.Equal((0, 1f), (stats.playerCurrentArmor, stats.playerCurrentMovementSpeed));
            Assert.False(d.game.player.manModel.transform.Find("Leather_Boots").gameObject.activeSelf);
        }

        // ---- save and load ----

        [Fact]
        public void SaveAndLoad_KeepItemsCountsAndDurabilityOfTheInventoryAndTheEquipment()
        {
            using var f = new GameFixture();
            var d = new InventoryDriver(f);
            d.Grant("Stone_Axe", 1);
            d.Grant("Leather_Shirt", 1);
            d.Grant("Wood", 13);
            d.OpenInventory();
            InventoryDriver.Drag(d.View("Leather_Shirt"), d.EquipmentView(InventorySlotType.Chest));
            d.inventory.OnTakeDamage();
            d.inventory.OnTakeDamage();

            d.Restart();
            Assert.Equal((13, 100f), (d.Count("Wood"), d.Slot("Stone_Axe").currentDurability));
            InventorySlot shirt = d.inventory.EquipmentSlots.First(s => s.SlotType == InventorySlotType.Chest);
            Assert.Equal(("Leather_Shirt", 78f), (shirt.ItemName, shirt.currentDurability));
            Assert.Equal(3, d.game.player.currentPlayerStats.playerCurrentArmor);
            Assert.True(d.game.player.manModel.transform.Find("Leather_Shirt").gameObject.activeSelf);
        }
    }
}
