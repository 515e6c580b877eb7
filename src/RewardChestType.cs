/// <summary>
/// Rarity of a reward crate; saved as a number.
/// </summary>
public enum RewardChestType
{
    CommonBox = 0,
    RareBox = 1,
    EpicBox = 2,
    LegendaryBox = 3
}
