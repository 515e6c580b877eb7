/*
 * Serializable pairing of a RewardContainter reference with a count.
 */
using System;
using UnityEngine;

[Serializable]
public class RewardController
{
    public RewardContainter reward;
    public int count;
}
