/*
 * Visitor over the inbox message kinds, with one Visit overload per message class; C# overload
 * resolution picks the overload from the argument's static type, so each new message class needs
 * its own overload here.
 */
namespace App.Usr.Data.Inbox
{
	public interface IInboxMessageVisitor
	{
		void Visit (LocalizedMessage message);
		void Visit (DefaultTextMessage message);
		void Visit (AttackedMessage message);
		void Visit (EventMessage message);
		void Visit (ShopOfferMessage message);
		void Visit (TrophyExchangeMessage message);
		void Visit (InviteRewardMessage message);
	}
}
