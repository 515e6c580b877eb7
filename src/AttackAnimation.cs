/// <summary>
/// Attack animation set of the weapon in hand; saved in item data as a number.
/// </summary>
public enum AttackAnimation
{
    Hand = 0,
    Bow = 1,
    Pistolet = 2,
    Rifle = 3,
    Spear = 4,
    Sword = 5,
    SpearAndShield = 6,
    SwordAndShield = 7
}
