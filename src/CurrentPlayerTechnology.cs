using System;
using UnityEngine;

/// <summary>
/// The player's progress on one technology; fields, so the saved list keeps the state.
/// </summary>
[Serializable]
public class CurrentPlayerTechnology
{
    public int id;
    public TechnologyState technologyState;

    public CurrentPlayerTechnology(int id)
    {
        this.id = id;
        technologyState = TechnologyState.NotLearned;
    }
}
