/*
 * Inbox message carrying a trophy count; Accept calls the visitor's overload for this type.
 */
namespace App.Usr.Data.Inbox
{
    public class TrophyExchangeMessage : BaseInboxMessage
    {
        public int Trophies;

        public override void Accept(IInboxMessageVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
