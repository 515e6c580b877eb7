/*
 * A ScriptableObject event channel: listeners register themselves, and each Raise overload
 * forwards its payload to every registered listener.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class NotificationEvent : ScriptableObject
{
    /// <summary>
    /// Registration checks Contains first, so a listener is never stored twice and receives each
    /// raise only once.
    /// </summary>
    private readonly List<NotificationEventListener> eventListeners = new List<NotificationEventListener>();
    public void Raise(int count, string message, NotificationType notificationType = NotificationType.Deffoult)
    {
        // The list is walked from the end, so a listener that unregisters during its callback does
        // not cause the remaining listeners to be skipped.
        for (int i = eventListeners.Count - 1; i >= 0; i--)
            eventListeners[i].OnEventRaised(count, message, notificationType);
    }

    public void Raise(string message, NotificationType notificationType = NotificationType.Deffoult)
    {
        for (int i = eventListeners.Count - 1; i >= 0; i--)
            eventListeners[i].OnEventRaised(message, notificationType);
    }

    public void Raise(NotificationType notificationType = NotificationType.Deffoult )
    {
        // Sends an empty message. The string-only overloads do not pass a count, so the listener
        // leaves the previous count in place.
        for (int i = eventListeners.Count - 1; i >= 0; i--)
            eventListeners[i].OnEventRaised(string.Empty, notificationType);
    }

    public void RegisterListener(NotificationEventListener listener)
    {
        if (!eventListeners.Contains(listener))
            eventListeners.Add(listener);
    }

    public void UnregisterListener(NotificationEventListener listener)
    {
        if (eventListeners.Contains(listener))
            eventListeners.Remove(listener);
    }
}
