/// <summary>
/// Only the type of an unused parameter of InventoryController.LoadInventory.
/// </summary>
public enum InventorySlotsType
{
}
