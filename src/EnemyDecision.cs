/*
 * Base for pluggable checks; Decide tests the controller and returns true or false.
 */
using UnityEngine;

public abstract class EnemyDecision : ScriptableObject
{
    public abstract bool Decide(EnemyStateController controller);
}
