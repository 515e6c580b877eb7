/*
 * Asset holding one shared float value, creatable from the asset menu.
 */
using UnityEngine;

[CreateAssetMenu]
public class FloatSO : ScriptableObject
{
    public float value;
}
