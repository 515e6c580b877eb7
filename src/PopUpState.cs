/// <summary>
/// What the confirm button of the pop-up does.
/// </summary>
public enum PopUpState
{
    NoSpace,
    EnergyGet,
    TechCoinGet,
    SpendBuildingConfirm,
    SpendCraftConfirm,
    DeleteConfirm
}
