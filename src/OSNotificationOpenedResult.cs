/// <summary>
/// Pairs an opened notification with the action that opened it.
/// </summary>
public class OSNotificationOpenedResult
{
	public OSNotificationAction action;

	public OSNotification notification;
}
