/*
 * An asset through which other objects reach the live PlayerChest, which fills in the reference in
 * Awake.
 */
using UnityEngine;

[CreateAssetMenu]
public class PlayerChestSO : ScriptableObject
{
    public PlayerChest playerChest;
}
