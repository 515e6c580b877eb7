/*
 * Asset-based event that calls OnEventRaised on each registered listener when raised. Registering
 * the same listener twice adds it once, and unregistering an unknown listener does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]

public class GameEvent : ScriptableObject
{
    private readonly List<GameEventListener> eventListeners = new List<GameEventListener>();

    public void Raise()
    {
        // Iterates backwards so a listener that unregisters itself during its callback does not
        // cause the next listener to be skipped.
        for (int i = eventListeners.Count - 1; i >= 0; i--)
        {
            eventListeners[i].OnEventRaised();
        }
    }

    public void RegisterListener(GameEventListener listener)
    {
        if (!eventListeners.Contains(listener))
        {
            eventListeners.Add(listener);
        }
    }

    public void UnregisterListener(GameEventListener listener)
    {
        if (eventListeners.Contains(listener))
        {
            eventListeners.Remove(listener);
        }
    }

}
