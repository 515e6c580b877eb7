/*
 * Event payload carrying an index and an on/off flag for a described component.
 */
using UnityEngine;

public class ComponentDescriptionEventArgs : System.EventArgs
{
    public int index;
    public bool active;

    public ComponentDescriptionEventArgs(int index, bool active)
    {
        this.index = index;
        this.active = active;
    }
}
