/*
 * Drag event payload: isBegin is true when a drag starts and false when it ends.
 */
using UnityEngine;

public class DragEventArgs : System.EventArgs
{
    public bool isBegin;

    public DragEventArgs(bool begin)
    {
        isBegin = begin;
    }
}
