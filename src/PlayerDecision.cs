/*
 * Base for pluggable checks that report whether a player condition holds.
 */
using UnityEngine;

public abstract class PlayerDecision : ScriptableObject
{
    public abstract bool Decide(PlayerStateController controller);
}
