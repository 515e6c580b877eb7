/*
 * Serializable entry pairing an item ID and item count with a rarity value.
 */
using UnityEngine;

[System.Serializable]
public class Reward
{
    public float rarity;
    public int itemID;
    public int count;

}
