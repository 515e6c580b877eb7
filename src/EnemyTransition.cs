/*
 * Links a decision to the state chosen when it returns true or false.
 */
using System;
using UnityEngine;

[Serializable]
public class EnemyTransition
{
    public EnemyDecision decision;
    public EnemyState trueState;
    public EnemyState falseState;

}
