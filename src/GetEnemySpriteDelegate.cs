using UnityEngine;

/// <summary>
/// Looks up the icon of an enemy kind by its name.
/// </summary>
public delegate Sprite GetEnemySpriteDelegate(string enemyName);
