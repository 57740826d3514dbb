/*
 * Lists the inbox message kinds as enum values numbered from zero in the order they are declared.
 */
namespace App.Usr.Data.Inbox
{
	public enum InboxMessageTypes
	{
		FriendRequest,
		FriendConfirm,
		LocalizedMessage,
		PlainText,
		Attacked
	}
}
