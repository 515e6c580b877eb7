/*
 * Asset holding one shared integer value, creatable from the asset menu.
 */
using UnityEngine;

[CreateAssetMenu]
public class IntegerSO : ScriptableObject
{
    public int value;
}
