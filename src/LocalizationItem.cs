using System;
using UnityEngine;

/// <summary>
/// One localized entry: the text shown as a name and the longer description.
/// </summary>
[Serializable]
public class LocalizationItem
{
    public string key;
    public string name;
    public string description;
}
