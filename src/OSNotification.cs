/// <summary>
/// Data holder for one received notification: its display mode, focus and shown flags, Android id
/// and payload.
/// </summary>
public class OSNotification
{
	public bool isAppInFocus;

	public bool shown;

	public bool silentNotification;

	public int androidNotificationId;

	public OSNotification.DisplayType displayType;

	public OSNotificationPayload payload;

	public enum DisplayType
	{
		Notification,
		InAppAlert,
		None
	}
}
