using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Upload form of the cloud storage: the owner and the waiting items.
/// </summary>
[Serializable]
public class CloudItemsData
{
    public string googleID;
    public List<CloudItem> cloudItems = new List<CloudItem>();
}
