/// <summary>
/// Branches of the technology tree.
/// </summary>
public enum TechnologyType
{
    Home = 0
}
