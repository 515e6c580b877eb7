/*
 * Shared asset through which displays reach the craft queue controller, which assigns itself here
 * in Awake.
 */
using UnityEngine;

[CreateAssetMenu]
public class CraftQueueControllerSO : ScriptableObject
{
    public CraftQueueController queueController;

}
