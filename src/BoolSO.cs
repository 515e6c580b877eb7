/*
 * Asset holding one shared boolean that scene objects can read or set.
 */
using UnityEngine;

[CreateAssetMenu]

public class BoolSO : ScriptableObject
{
    public bool value;
    public void SetValue(bool v)
    {
        value = v;
    }
}
