using UnityEngine;

/// <summary>
/// Shared reference to a scene Transform, assigned at runtime by whoever owns it.
/// </summary>
[CreateAssetMenu]
public class TransformSO : ScriptableObject
{
    public Transform transform;
}
