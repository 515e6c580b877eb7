/// <summary>
/// Enemy attack phase written by the animation state behaviours; Deffault when none runs.
/// </summary>
public enum StateEnum
{
    Deffault = 0,
    CloseAttack,
    DistanceAttack,
    HillAbillity
}
