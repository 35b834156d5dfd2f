/// <summary>
/// Records opening the app from a notification, storing the notification id under Id.
/// </summary>
public class NotificationOpenedEvent : BaseAnalyticsEvent
{
	public NotificationOpenedEvent (string notificationId)
	{
		AddParam ("Id", notificationId);
	}

	public override string Category { get { return "NotificationOpened"; } }
}
