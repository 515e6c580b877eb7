/*
 * On Awake, rebuilds wayPointList from this object's active direct children in hierarchy order,
 * discarding any entries set in the inspector.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyManager : MonoBehaviour {

    public List<Transform> wayPointList = new List<Transform>();
    private void Awake()
    {
        wayPointList.Clear();
        foreach (Transform child in transform)
        {
            if (child.gameObject.activeInHierarchy)
            {
                wayPointList.Add(child);
            }
        }
    }
}
