using UnityEngine;

/// <summary>
/// Shared Vector3 asset.
/// </summary>
[CreateAssetMenu]
public class Vector3SO : ScriptableObject
{
    public Vector3 value;
}
