/*
 * Tests the InventorySlot rules for moving items between slots. Different items are swapped. The
 * same item is stacked up to MaxInStack, with any overflow left in the source slot. A source that
 * is already a full stack is swapped instead of topped up. A slot that is locked, or whose type
 * rejects the item, is left as it was. Each test builds its own slots with the Slot helper. The
 * static item infos are only read, so their stack limits hold in every test.
 */
using Xunit;

public class InventorySlotTests
{
    /// <summary>
    /// Default slot type ORs Resource and Weapon, so one slot can take both wood and the axe.
    /// </summary>
    private static InventorySlot Slot(BaseItemInfo item, int count, InventorySlotType type = InventorySlotType.Resource | InventorySlotType.Weapon, bool available = true)
    {
        // A null item forces the count to 0, so empty slots always report zero whatever count is
        // passed.
        return new InventorySlot { ItemInfo = item, CurrentCount = item == null ? 0 : count, SlotType = type, available = available };
    }

    /// <summary>
    /// The 10-item stack limit for wood and stone drives the overflow numbers in the tests below.
    /// </summary>
    private static readonly ResourceItemInfo wood = new ResourceItemInfo { Id = 1, Name = "Wood", MaxInStack = 10, InventorySlotType = InventorySlotType.Resource };
    private static readonly ResourceItemInfo stone = new ResourceItemInfo { Id = 2, Name = "Stone", MaxInStack = 10, InventorySlotType = InventorySlotType.Resource };
    /// <summary>
    /// MaxInStack 1 makes any axe slot a full stack at count 1.
    /// </summary>
    private static readonly WeaponItemInfo axe = new WeaponItemInfo { Id = 10, Name = "Stone_Axe", MaxInStack = 1, InventorySlotType = InventorySlotType.Weapon, maxDurability = 100 };

    [Fact]
    public void MergeOfDifferentItemsSwapsCountDurabilityAndItem()
    {
        var a = Slot(wood, 4);
        var b = Slot(axe, 1);
        // Durability is set only on b, so reading 55 on a proves durability moves with the swapped
        // item.
        b.currentDurability = 55;

        InventorySlot.MergeSlots(a, b);

        Assert.Same(axe, a.ItemInfo);
        Assert.Equal(1, a.CurrentCount);
        Assert.Equal(55, a.currentDurability);
        Assert.Same(wood, b.ItemInfo);
        Assert.Equal(4, b.CurrentCount);
    }

    [Fact]
    public void MergeOfTheSameItemStacksIntoTheTargetWithOverflowLeftBehind()
    {
        // 3 + 4 = 7 fits under the limit of 10, so the source is emptied.
        var from = Slot(wood, 3);
        var to = Slot(wood, 4);
        InventorySlot.MergeSlots(from, to);
        Assert.Equal(7, to.CurrentCount);
        Assert.True(from.IsEmpty);

        // 6 + 7 = 13 exceeds 10: the target is capped at 10 and the remaining 3 stay in the
        // source.
        var from2 = Slot(wood, 6);
        var to2 = Slot(wood, 7);
        InventorySlot.MergeSlots(from2, to2);
        Assert.Equal(10, to2.CurrentCount);
        Assert.Equal(3, from2.CurrentCount);
    }

    [Fact]
    public void AFullStackIsSwappedNotToppedUp()
    {
        // The source already holds MaxInStack, so the expected result is a swap (2 and 10 trade
        // places), not a partial transfer.
        var from = Slot(wood, 10);
        var to = Slot(wood, 2);

        InventorySlot.MergeSlots(from, to);

        Assert.Equal(2, from.CurrentCount);
        Assert.Equal(10, to.CurrentCount);
    }

    [Fact]
    public void SlotsThatAreLockedOrRejectTheItemTypeAreNotChanged()
    {
        // Without the lock, these two different items would swap as in the first test.
        var locked = Slot(wood, 3, available: false);
        var open = Slot(stone, 2);
        InventorySlot.MergeSlots(locked, open);
        Assert.Same(wood, locked.ItemInfo);
        Assert.Same(stone, open.ItemInfo);

        // This empty slot accepts only weapons: the axe is valid for it and wood is not, so the
        // merge must leave it empty.
        var weaponSlot = Slot(null, 0, InventorySlotType.Weapon);
        var resource = Slot(wood, 3);
        Assert.False(InventorySlot.IsSlotsValid(resource, weaponSlot));
        Assert.True(InventorySlot.IsSlotsValid(Slot(axe, 1), weaponSlot));
        InventorySlot.MergeSlots(resource, weaponSlot);
        Assert.True(weaponSlot.IsEmpty);
    }

    [Fact]
    public void AddToStackReturnsTheOverflow()
    {
        var slot = Slot(wood, 8);
        int count = 5;
        // 8 + 5 = 13: the slot caps at 10 and the 3 that did not fit are written back through the
        // ref argument.
        slot.AddToStack(ref count);
        Assert.Equal(10, slot.CurrentCount);
        Assert.Equal(3, count);
        Assert.True(slot.IsFullStack);
    }
}
