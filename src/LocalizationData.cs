using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One downloaded language table: {"items":[{"key":"...","name":"...","description":"..."}]}.
/// </summary>
[Serializable]
public class LocalizationData
{
    public List<LocalizationItem> items = new List<LocalizationItem>();
}
