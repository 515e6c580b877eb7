/*
 * Marker quest kind for the star slot, kept out of every daily quest roll.
 */
using System;
using UnityEngine;

[Serializable]
public class StarPointsQuest : Quest
{
}
