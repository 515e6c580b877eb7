/*
 * Exercises the inventory screen through InventoryDriver, which starts the game with the given
 * items and exposes item views, equipment slots, HUD parts, stats and the player model. Each fact
 * drags between views and slots or clicks buttons, then checks the stats, model child objects, HUD
 * icons and counts that change. Slot aliases InventorySlotType for picking equipment slots. One
 * fact drives real combat in the jungle to wear items out. The save-and-load fact calls Restart to
 * check items and durability after a restart.
 */
using System.Linq;
using Tests.Boot;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Tests.Player.Play;
using static Tests.InventoryArea.InventoryDriver;
using Slot = InventorySlotType;

namespace Tests.InventoryArea
{
    /// <summary>Jobs 13-16 (issue 6) from their start in the example's wiring, then the rules by part.</summary>
    public class InventoryTests
    {
        [Fact]
        public void Job13_TheScreenShowsTheItemsADragEquipsAndThePreviewTurns()
        {
            using var d = new InventoryDriver(items: new[] { ("Stone_Axe", 1), ("Wood", 4) });
            d.OpenInventory();
            // Each view shows a sprite named after its item and the stack count as text.
            Assert.Equal(("Wood", "4"), (d.View("Wood").mainImage.sprite.name, d.View("Wood").countText.text));

            Drag(d.View("Stone_Axe"), d.Equip(Slot.Weapon));
            // The axe adds 3 attack to the base 7.
            Assert.Equal(7 + 3, d.stats.playerCurrentAttackPower);
            Assert.True(d.model.Find("Stone_Axe").gameObject.activeSelf);
            // Once equipped, the slot's placeholder icon is hidden and the axe leaves the bag
            // slots; the HUD weapon slot shows it as well.
            Assert.False(d.Equip(Slot.Weapon).itemIcon.gameObject.activeSelf || d.Slot("Stone_Axe") != null);
            Assert.Equal("Stone_Axe", d.Hud("WeaponSlot/Icon").GetComponent<Image>().sprite.name);

            Transform camera = d.game.player.transform.Find("InUICamera");
            Vector3 before = camera.position - d.game.player.transform.position;
            RotatePlayerInInventory preview = d.ui.equipment.GetComponentInChildren<RotatePlayerInInventory>();
            var e = new PointerEventData(EventSystem.current);
            preview.OnBeginDrag(e);
            // A 360-pixel drag at speed 0.5 turns the preview 180 degrees.
            e.position = new Vector2(360, 0);   // 180 degrees at the speed 0.5
            preview.OnDrag(e);
            // Half a turn around the player mirrors the camera's offset, so its z relative to the
            // player flips sign; the comparison uses 3 decimal places.
            Assert.Equal(-before.z, (camera.position - d.game.player.transform.position).z, 3);
        }

        [Fact]
        public void Job14_AClickSelectsAPressDescribesAndDeleteDeletesAfterConfirming()
        {
            using var d = new InventoryDriver(items: new[] { ("Stone", 3) });
            d.OpenInventory();
            BaseInventoryItemView stone = d.View("Stone");
            Button delete = d.ui.inventory.Find("DeleteButton").GetComponent<Button>();
            // Delete stays disabled until a view is selected.
            Assert.False(delete.interactable);
            Click(stone);
            Assert.True(stone.HightlightImage.gameObject.activeSelf && delete.interactable);

            // Holding the press shows the description panel with the item's name and text, and
            // releasing it hides the panel.
            Press(stone, true);
            ShowDescriptionOfItem description = d.ui.backDeffInterface.Find("Description").GetComponent<ShowDescriptionOfItem>();
            Assert.Equal(("Stone", "A hard grey stone."), (description.nameText.text, description.descriptionText.text));
            Press(stone, false);
            Assert.False(description.gameObject.activeSelf);

            Click(delete);
            PopUpController popUp = d.ui.GetComponent<PopUpController>();
            // Delete only opens a confirmation pop-up; the stones are kept until the pop-up is
            // confirmed.
            Assert.True(popUp.popUp.gameObject.activeSelf && d.Count("Stone") == 3);
            Click(popUp.confirmButton);
            Assert.Equal(0, d.Count("Stone"));
            // After deleting, the view's image is hidden and delete is disabled again because
            // nothing is selected.
            Assert.False(stone.mainImage.gameObject.activeSelf || delete.interactable);
        }

        [Fact]
        public void Job15_TheHudFoodSlotFeedsWatersHealsAndUsesOneItem()
        {
            using var d = new InventoryDriver(items: new[] { ("Coconut", 1), ("Cooked_Fish", 2) });
            PlayerStatsSO so = d.game.assets.playerStatsSO;
            // Satiety, thirst, power and health are all set to 50, so each meal shows up as a
            // difference from 50.
            so.ChangeSatiety(50);
            so.ChangeThirst(50);
            so.ChangePower(50);
            so.TakeDamage(50, "test", true);
            PlayerStats s = d.stats;
            // Eating means equipping the food in the food slot, closing the inventory and pressing
            // the HUD food slot, which uses one item.
            void Eat(string food)
            {
                d.OpenInventory();
                Drag(d.View(food), d.Equip(Slot.Food));
                Click(d.ui.closeButton);
                Click(d.Hud("FoodSlot"));
            }
            Eat("Coconut");   // satiety 10, thirst 20
            Assert.Equal((60, 70, 50, 50), (s.playerCurrentSatiety, s.playerCurrentThirst, s.playerCurrentHP, s.playerCurrentPower));
            // The only coconut is used up, so the food slot is empty and the HUD shows its default
            // image.
            Assert.True(d.Equip(Slot.Food).itemSlot.IsEmpty && d.Hud("FoodSlot/Default").gameObject.activeSelf);
            Eat("Cooked_Fish");   // satiety 30, health 10, power 5
            // The fish adds to the totals after the coconut: satiety 60 becomes 90, health 50
            // becomes 60, power 50 becomes 55, and thirst stays 70.
            Assert.Equal((90, 70, 60, 55), (s.playerCurrentSatiety, s.playerCurrentThirst, s.playerCurrentHP, s.playerCurrentPower));
            // Two fish minus the one eaten leaves a count of 1 on the HUD.
            Assert.Equal("1", d.Hud("FoodSlot/Count").GetComponent<Text>().text);
        }

        [Fact]
        public void Job16_HitsWearTheWeaponAndTheArmourAndBothBreakAtZeroWithANotice()
        {
            using var f = new GameFixture();
            Spawn(f, Example.Scenes.Jungle);
            // With create: false the driver uses the fixture already spawned in the jungle instead
            // of building its own game.
            var d = new InventoryDriver(f, create: false);
            d.Grant("Stone_Axe", 1);
            d.Grant("Straw_Hat", 1);
            d.OpenInventory();
            Drag(d.View("Stone_Axe"), d.Equip(Slot.Weapon));
            Drag(d.View("Straw_Hat"), d.Equip(Slot.Head));
            Click(d.ui.closeButton);
            InventorySlot axe = d.Equip(Slot.Weapon).itemSlot, hat = d.Equip(Slot.Head).itemSlot;
            // A durability of 2 means two hits break each item, so the fact never waits long.
            axe.currentDurability = hat.currentDurability = 2;   // both worn almost out
            Transform model = d.model;

            Warp(d.game.player, d.game.scenes.combat.crabA.transform.position + new Vector3(0, 0, -3));
            // A pointer-down on the attack button with no pointer-up keeps the player attacking
            // the crab 3 units ahead.
            Pointer(Ui(d.game, "AttackButton"), ExecuteEvents.pointerDownHandler);
            f.RunUntil(() => axe.currentDurability == 1, "the first hit");
            // A fresh axe has durability 100 (see the save fact), so 1 left fills 1/100 = 0.01 of
            // the HUD bar.
            Assert.Equal(0.01f, d.Hud("WeaponSlot/Durability").GetComponent<Image>().fillAmount, 4);
            f.RunUntil(() => axe.IsEmpty, "the axe breaking");
            Assert.Contains(d.notices, n => n == (NotificationType.WeaponBroke, "Stone_Axe", 0));
            // The broken axe's 3 attack is removed, leaving the base 7, and the model and HUD go
            // back to empty hands.
            Assert.Equal(7, d.stats.playerCurrentAttackPower);
            Assert.True(!model.Find("Stone_Axe").gameObject.activeSelf && d.Hud("WeaponSlot/Default").gameObject.activeSelf);

            f.RunUntil(() => hat.IsEmpty, "the hat breaking under the crabs' hits");
            Assert.Contains(d.notices, n => n.type == NotificationType.ArmorBroke && n.text == "Straw_Hat");
            Assert.Equal(0, d.stats.playerCurrentArmor);
            // The broken hat is removed from the model and the hair under it is shown again.
            Assert.True(model.Find("Hair").gameObject.activeSelf && !model.Find("Straw_Hat").gameObject.activeSelf);
        }

        // ---- drag and drop ----

        [Fact]
        public void DragAndDrop_MovesSwapsAndStacksOntoTheTargetAlsoFromABox()
        {
            using var d = new InventoryDriver(items: new[] { ("Wood", 4), ("Stone", 3) });
            d.StandBeside(d.game.scenes.gathering.lootBox);
            d.Collect();
            var box = d.ui.box.GetComponent<ChestDisplayer>().itemsView;
            var inv = d.Views;

            // A box stack dropped on an empty inventory slot moves there whole; dropping the same
            // item onto another stack merges them: 5 wood plus 4 gives 9.
            Drag(box[0], inv[5]);
            Assert.Equal(("Wood", 5, true), (inv[5].itemSlot.ItemName, inv[5].itemSlot.CurrentCount, box[0].itemSlot.IsEmpty));
            Drag(inv[5], inv[0]);
            Assert.Equal((9, true), (inv[0].itemSlot.CurrentCount, inv[5].itemSlot.IsEmpty));
            Drag(box[1], inv[1]);
            Assert.Equal(("Stone", 7, true), (inv[1].itemSlot.ItemName, inv[1].itemSlot.CurrentCount, box[1].itemSlot.IsEmpty));
            // Dropping a different item onto a stack swaps the two slots instead of merging.
            Drag(inv[1], inv[0]);
            Assert.Equal(("Stone", "7", "Wood"), (inv[0].itemSlot.ItemName, inv[0].countText.text, inv[1].itemSlot.ItemName));
        }

        [Fact]
        public void DragAndDrop_EquipmentPutsStatsAndModelsOnAndTakesThemOff()
        {
            using var d = new InventoryDriver();
            PlayerStats s = d.stats;
            // Armour starts at 2 so taking the hat off must return to 2, not to zero.
            s.playerArmor = s.playerCurrentArmor = 2;   // a player with base armour
            d.Grant("Straw_Hat", 1);
            d.Grant("Bow", 1);
            d.OpenInventory();
            Transform model = d.model;

            Drag(d.View("Straw_Hat"), d.Equip(Slot.Head));
            // The hat adds 1 armour and hides the hair on the model; dragging it back to the bag
            // undoes both.
            Assert.Equal((3, true, false), (s.playerCurrentArmor, model.Find("Straw_Hat").gameObject.activeSelf, model.Find("Hair").gameObject.activeSelf));
            Drag(d.Equip(Slot.Head), d.Views[9]);
            Assert.Equal((2, false, true), (s.playerCurrentArmor, model.Find("Straw_Hat").gameObject.activeSelf, model.Find("Hair").gameObject.activeSelf));

            Drag(d.View("Bow"), d.Equip(Slot.Weapon));
            // The bow adds 5 attack to the base 7, sets attack distance 8 and switches to the bow
            // animation; unequipping restores the base values and the hand animation.
            Assert.Equal((12, 8f, AttackAnimation.Bow), (s.playerCurrentAttackPower, s.playerCurrentAttackDistance, d.game.assets.playerStatsSO.attackAnimation));
            Drag(d.Equip(Slot.Weapon), d.Views[8]);
            Assert.Equal((7, s.playerAttackDistance, AttackAnimation.Hand), (s.playerCurrentAttackPower, s.playerCurrentAttackDistance, d.game.assets.playerStatsSO.attackAnimation));
            Assert.False(model.Find("Bow").gameObject.activeSelf);
        }

        [Fact]
        public void DragAndDrop_ABiggerBagOpensSlotsAndASmallerOneWaitsUntilTheSlotsItClosesAreEmpty()
        {
            using var d = new InventoryDriver(items: new[] { ("Small_Bag", 1), ("Big_Bag", 1), ("Wood", 2) });
            d.OpenInventory();
            var inv = d.Views;
            EquipmnetItemView bag = d.Equip(Slot.Bag);
            // Open counts the slots marked available, which the bag in use decides.
            int Open() => d.inventory.inventorySlots.Count(s => s.available);

            Drag(d.View("Small_Bag"), bag);
            // With the small bag, 15 slots are open and the last one, index 14, is drawn white.
            Assert.Equal((15, Color.white), (Open(), inv[14].GetComponent<Image>().color));
            Drag(d.View("Big_Bag"), bag);
            Assert.Equal(25, Open());
            Drag(d.View("Wood"), inv[20]);
            // Wood sits in slot 20, which the small bag would close, so the swap is refused and
            // the big bag stays.
            Drag(d.View("Small_Bag"), bag);
            Assert.Equal("Big_Bag", bag.itemSlot.ItemName);
            Drag(inv[20], inv[5]);
            Drag(d.View("Small_Bag"), bag);
            // Once slot 20 is empty the small bag fits, 15 slots stay open and slot 20 takes the
            // inactive colour.
            Assert.Equal(("Small_Bag", 15, InventoryDisplayer.InactiveColor), (bag.itemSlot.ItemName, Open(), inv[20].GetComponent<Image>().color));
        }

        // ---- delete ----

        [Fact]
        public void Delete_AnEquippedItemTakesItsStatsAndModelOff()
        {
            using var d = new InventoryDriver(items: new[] { ("Leather_Boots", 1) });
            d.OpenInventory();
            Drag(d.View("Leather_Boots"), d.Equip(Slot.Boots));
            PlayerStats s = d.stats;
            // The boots add 1 armour and raise movement speed from 1 to 1.1.
            Assert.Equal((1, 1.1f), (s.playerCurrentArmor, s.playerCurrentMovementSpeed));

            Click(d.Equip(Slot.Boots));
            Click(d.ui.inventory.Find("DeleteButton"));
            Click(d.ui.GetComponent<PopUpController>().confirmButton);
            // Deleting from the equipment slot removes the boots' armour and speed and shows the
            // slot's placeholder again.
            Assert.Equal((0, 1f, true), (s.playerCurrentArmor, s.playerCurrentMovementSpeed, d.Equip(Slot.Boots).itemIcon.gameObject.activeSelf));
            Assert.False(d.model.Find("Leather_Boots").gameObject.activeSelf);
        }

        // ---- save and load ----

        [Fact]
        public void SaveAndLoad_KeepItemsCountsAndDurabilityOfTheInventoryAndTheEquipment()
        {
            using var d = new InventoryDriver(items: new[] { ("Stone_Axe", 1), ("Leather_Shirt", 1), ("Wood", 13) });
            d.OpenInventory();
            Drag(d.View("Leather_Shirt"), d.Equip(Slot.Chest));
            // Two calls to OnTakeDamage wear the equipped shirt; the axe in the bag is not worn.
            d.inventory.OnTakeDamage();   // two enemy hits
            d.inventory.OnTakeDamage();

            d.Restart();
            Assert.Equal((13, 100f), (d.Count("Wood"), d.Slot("Stone_Axe").currentDurability));
            InventorySlot shirt = d.inventory.EquipmentSlots.First(s => s.SlotType == Slot.Chest);
            // After the restart the shirt keeps its worn durability of 78 and gives 3 armour, the
            // axe keeps its full 100, and the wood count is still 13.
            Assert.Equal(("Leather_Shirt", 78f, 3), (shirt.ItemName, shirt.currentDurability, d.stats.playerCurrentArmor));
            Assert.True(d.model.Find("Leather_Shirt").gameObject.activeSelf);
        }
    }
}
