using UnityEngine;

/// <summary>
/// A pluggable per-tick player behaviour stored as an asset and shared, so state belongs on the
/// controller.
/// </summary>
public abstract class PlayerAction : ScriptableObject
{
    public abstract void Act(PlayerStateController controller);
}
