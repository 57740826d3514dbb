/*
 * Visitor with an empty overload for each message type, so subclasses override only the types they
 * react to and the rest are ignored. Each message's Accept calls visitor.Visit(this), which picks
 * the overload matching the message's class.
 */
namespace App.Usr.Data.Inbox
{
  public class BaseInboxMessageVisitor : IInboxMessageVisitor
  {
    public virtual void Visit(LocalizedMessage message)
    {
    }
    public virtual void Visit(DefaultTextMessage message)
    {
    }
    public virtual void Visit(AttackedMessage message)
    {
    }
    public virtual void Visit(EventMessage message)
    {
    }
    public virtual void Visit(ShopOfferMessage message)
    {
    }
    public virtual void Visit(TrophyExchangeMessage message)
    {
    }
    public virtual void Visit(InviteRewardMessage message)
    {
    }
  }
}
