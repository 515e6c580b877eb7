/// <summary>
/// The class chosen at character creation; saved as a number.
/// </summary>
public enum PlayerClass
{
    Pirate = 0,
    Inventor = 1,
    Sailor = 2
}
