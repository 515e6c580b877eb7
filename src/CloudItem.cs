using System;
using UnityEngine;

/// <summary>
/// Items granted to the player by name that wait to be put into the inventory.
/// </summary>
[Serializable]
public class CloudItem
{
    public string imageName;
    public int count;

    public CloudItem()
    {

    }

    public CloudItem(string imageName, int count)
    {
        this.imageName = imageName;
        this.count = count;
    }
}
