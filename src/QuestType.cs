/// <summary>
/// What a quest counts; carried by every quest event.
/// </summary>
public enum QuestType
{
    Collect,
    Kill,
    Craft,
    Learn,
    Build,
    Restore,
    Speak,
    OpenCrate
}
