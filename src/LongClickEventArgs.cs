/*
 * Payload for press-state events: true when pressed, false on release.
 */
using UnityEngine;

public class LongClickEventArgs : System.EventArgs
{
    public bool pressed;

    public LongClickEventArgs(bool pressed)
    {
        this.pressed = pressed;
    }
}
