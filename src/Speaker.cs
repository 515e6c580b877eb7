/// <summary>
/// Who says a dialog phrase; saved as a number.
/// </summary>
public enum Speaker
{
    Player = 0,
    Parrot = 1,
    Journal = 2,
    Jack = 3
}
