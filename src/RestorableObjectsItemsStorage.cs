/*
 * Asset listing the required items for each restorable object, matched to an object by name
 * against its SaveKey.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class RestorableObjectItems{
    public string name;
    public List<RestorableItem> TopRestorableList = new List<RestorableItem>();
    public List<RestorableItem> BottomRestorableList = new List<RestorableItem>();
}

[Serializable]
[CreateAssetMenu]
public class RestorableObjectsItemsStorage : ScriptableObject
{
    public List<RestorableObjectItems> restObjects;

}
