/// <summary>
/// Player attack phase; Deffault when not attacking.
/// </summary>
public enum PlayerStateEnum
{
    Deffault = 0,
    Attack
}
