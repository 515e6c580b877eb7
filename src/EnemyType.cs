/// <summary>
/// Enemy kinds. The names are localisation, sprite and killer keys; kill quests store the number.
/// </summary>
public enum EnemyType
{
    Crab = 0,
    Boar = 1,
    Savage = 2,
    SavageArcher = 3,
    SavageShaman = 4
}
