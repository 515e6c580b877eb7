using System;
using UnityEngine;

/// <summary>
/// Where the building of one technology stands in the home scene.
/// </summary>
[Serializable]
public class BuildingPlace
{
    public int technologyId;
    public GameObject prefab;
    public Vector3 position;
    public Vector3 rotation;
}
