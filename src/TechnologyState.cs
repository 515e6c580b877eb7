/// <summary>
/// Progress of one technology; ordered, a new technology starts NotLearned.
/// </summary>
public enum TechnologyState
{
    NotLearned = 0,
    Studied = 1,
    InBuilding = 2,
    Built = 3
}
