/*
 * Asset that gives other objects a reference to one RestorableObject.
 */
using UnityEngine;

[CreateAssetMenu]

public class RestorableObjectSO : ScriptableObject
{
    public RestorableObject restorableObject;
}
