/*
 * Empty asset type; it carries no data and no behaviour.
 */
using UnityEngine;

[CreateAssetMenu]

public class DisplayerbleObjectSO : ScriptableObject
{
    
}
