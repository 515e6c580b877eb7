/*
 * Event payload carrying the tool type to show and whether the collect button is active.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CollectButtonEventArgs : EventArgs
{
    public InstrumentType instrumentType;
    public bool active;

    public CollectButtonEventArgs(InstrumentType instrumentType, bool active)
    {
        this.instrumentType = instrumentType;
        this.active = active;
    }
}
