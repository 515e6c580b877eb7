/*
 * Pairs a player decision with the states to enter when it yields true or false.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PlayerTransition
{
    public PlayerDecision decision;
    public PlayerState trueState;
    public PlayerState falseState;
}
