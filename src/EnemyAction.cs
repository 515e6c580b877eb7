/*
 * Base for pluggable enemy behaviours; Act runs one step on the given controller.
 */
using UnityEngine;

public abstract class EnemyAction : ScriptableObject
{
    public abstract void Act(EnemyStateController controller);
}
