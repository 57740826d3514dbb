/// <summary>
/// Records how a notification was opened, either a plain open or an action taken, together with its
/// action id.
/// </summary>
public class OSNotificationAction
{
	public string actionID;

	public OSNotificationAction.ActionType type;

	public enum ActionType
	{
		Opened,
		ActionTaken
	}
}
