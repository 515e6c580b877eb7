using UnityEngine;

/// <summary>
/// One toast on screen, kept in order so the oldest is removed first.
/// </summary>
public class NotMessage
{
    public Transform transform;

    public NotMessage(Transform t)
    {
        transform = t;
    }
}
