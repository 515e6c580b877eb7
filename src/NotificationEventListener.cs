/*
 * Connects a NotificationEvent asset to the NotificationSystem on the same GameObject. It is
 * registered with the event only while enabled. When the event is raised, it copies the count,
 * message and type into NotificationSystem fields and then invokes Response, whose handlers read
 * those fields.
 */
using UnityEngine;
using UnityEngine.Events;

public class NotificationEventListener : MonoBehaviour
{
	[Tooltip("Event to register with.")]
	public NotificationEvent Event;

	[Tooltip("Response to invoke when Event is raised.")]
	public UnityEvent Response;

    private NotificationSystem notificationSystem;

    public void Awake()
    {
        notificationSystem = GetComponent<NotificationSystem>();
    }

    /// <summary>
    /// Registering in OnEnable and unregistering in OnDisable means a disabled object receives no
    /// raises.
    /// </summary>
    private void OnEnable()
	{
		Event.RegisterListener(this);
	}
	
	private void OnDisable()
	{
		Event.UnregisterListener(this);
	}

	/// <summary>
	/// Count is not set here, so NotificationSystem keeps the count from the last counted raise.
	/// </summary>
	public void OnEventRaised(string message, NotificationType notificationType)
	{

        notificationSystem.text = message;
        notificationSystem.notificationType = notificationType;
        // Invoked after the fields are assigned, so Response handlers see the new values.
        Response.Invoke();


    }

    public void OnEventRaised(int count, string message, NotificationType notificationType)
    {
        notificationSystem.count = count;
        notificationSystem.text = message;
        notificationSystem.notificationType = notificationType;
        Response.Invoke();
    }

}
