/*
 * Keeps a list of key and JSON pairs, one per restorable object, and converts the whole list to
 * and from a single JSON string. Restorable objects read and write their own entry by key.
 * GetAllData and UpdateData move all entries at once, and IsBuildDone reads one entry's built flag
 * without loading the object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class RestorableObjectData
{
    public string objectKey;
    public string objectData;

    public RestorableObjectData(string objectKey, string objectData)
    {
        this.objectKey = objectKey;
        this.objectData = objectData;
    }
}
[Serializable]
public class AllRestObjectsData
{
    public List<RestorableObjectData> allData;
}

[Serializable]
[CreateAssetMenu]
public class RestorableObjects : ScriptableObject
{
    public string googleID;
    public List<RestorableObjectData> restorableObjects;

    public string GetObjectData(string objKey)
    {
        // An unknown key is added with empty data, so a later update finds it; with duplicate keys
        // the first match is used.
        if (restorableObjects.Any(obj => obj.objectKey == objKey))
        {
            return restorableObjects.FirstOrDefault(obj => obj.objectKey == objKey).objectData;
        }
        restorableObjects.Add(new RestorableObjectData(objKey, string.Empty));
        return string.Empty;
    }


    public void UpdateObjectData(string key, string data)
    {
        Debug.Log("UpdateObejct Data" + key + data);
        if (restorableObjects.Any(obj => obj.objectKey == key))
        {
            RestorableObjectData existObject = restorableObjects.FirstOrDefault(obj => obj.objectKey == key);
            existObject.objectData = data;
        }
        else
        {
            restorableObjects.Add(new RestorableObjectData(key, data));
        }
    }

    public string GetAllData()
    {
        return JsonUtility.ToJson(new AllRestObjectsData { allData = restorableObjects });
    }

    /// <summary>
    /// Replaces the whole list with the parsed one, so entries missing from the new data are
    /// dropped.
    /// </summary>
    public void UpdateData(string data)
    {
        AllRestObjectsData all = JsonUtility.FromJson<AllRestObjectsData>(data);
        restorableObjects = all.allData;
    }

    /// <summary>
    /// Returns false for an empty list, an unknown key or data that parses to null; otherwise
    /// returns the saved built flag.
    /// </summary>
    public bool IsBuildDone(string buildingName)
    {
        if(restorableObjects == null || restorableObjects.Count == 0) {
            return false;
        }

        RestorableObjectData item = restorableObjects.FirstOrDefault(obj => obj.objectKey == buildingName);
        if (item != null)
        {
            RestorableSlotsData data = JsonUtility.FromJson<RestorableSlotsData>(item.objectData);
            if (data != null)
            {
                return data.isBuilded;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }
}
