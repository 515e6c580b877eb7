using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// JSON wrapper of the technology list, since JsonUtility cannot read or write a bare list.
/// </summary>
[Serializable]
public class TechData
{
    public List<Technology> technologies = new List<Technology>();
}
