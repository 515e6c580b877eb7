/// <summary>
/// Which toast the notification system shows; Deffoult is the plain text message.
/// </summary>
public enum NotificationType
{
    Deffoult,
    Collecting,
    NoInstrument,
    NoSpaceInInventory,
    NewLevel,
    LowLevelParameter,
    DamageFromParameter,
    WeaponBroke,
    ArmorBroke,
    AmmoIsOver,
    NoAmmo,
    CollectTechCoin,
    TechCoinNotCollected,
    CompleteQuest
}
