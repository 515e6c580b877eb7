/*
 * Asset that hands one DropContainer reference to whoever holds the asset.
 */
using UnityEngine;

[CreateAssetMenu]

public class BoxSO : ScriptableObject
{
    public DropContainer dropContainer;
}
