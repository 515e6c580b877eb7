/// <summary>
/// Branches of the technology tree; every branch needs at least one technology in the content.
/// </summary>
public enum TechnologyType
{
    Home = 0
}
