/*
 * Event data derived from EventArgs that carries one public, mutable integer count.
 */
using System;
using UnityEngine;

public class ChestCountEventArgs : EventArgs
{
    public int count;

    public ChestCountEventArgs(int count)
    {
        this.count = count;
    }
}
