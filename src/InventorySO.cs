/*
 * Asset that shares one Inventory reference between the objects referencing it.
 */
using UnityEngine;

[CreateAssetMenu]
public class InventorySO : ScriptableObject
{
    public Inventory inventory;
}
