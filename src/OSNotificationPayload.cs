/*
 * Plain fields for a notification's text, sound, icons, colors, grouping, buttons and extra data,
 * with no logic.
 */
using System.Collections.Generic;

public class OSNotificationPayload
{
	public string notificationID;

	public string sound;

	public string title;

	public string body;

	public string subtitle;

	public string launchURL;

	public Dictionary<string, object> additionalData;

	public Dictionary<string, object> actionButtons;

	public bool contentAvailable;

	public int badge;

	public string smallIcon;

	public string largeIcon;

	public string bigPicture;

	public string smallIconAccentColor;

	public string ledColor;

	/// <summary>
	/// Starts at 1 instead of the int default of 0.
	/// </summary>
	public int lockScreenVisibility = 1;

	public string groupKey;

	public string groupMessage;

	public string fromProjectNumber;
}
