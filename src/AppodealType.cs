/// <summary>
/// Which reward a finished video pays; None when no video was asked for.
/// </summary>
public enum AppodealType
{
    None = 0,
    Travel,
    EnergyPoint,
    Building,
    Craft,
    LootBox,
    GoldCoin,
    PlayerDie
}
