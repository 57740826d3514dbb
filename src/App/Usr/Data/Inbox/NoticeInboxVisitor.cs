/*
 * Decides whether the inbox has something new to show. Show becomes true once any localized
 * message, plain-text message or defending attacked message has an id above the last known id.
 * Other message types leave Show unchanged.
 */
using App.Usr.Data.Inbox;

namespace App.Usr.Data.Inbox
{
  public class NoticeInboxVisitor : BaseInboxMessageVisitor
  {
    private readonly int lastKnownId;
    
    public NoticeInboxVisitor(int lastKnownId)
    {
      this.lastKnownId = lastKnownId;
    }
    
    public bool Show { get; private set; }

    public override void Visit(LocalizedMessage message)
    {
      Show |= message.Id > lastKnownId;
    }

    public override void Visit(DefaultTextMessage message)
    {
      Show |= message.Id > lastKnownId;
    }

    public override void Visit(AttackedMessage message)
    {
      // Battles the player started do not raise the notice.
      Show |= message.Id > lastKnownId && !message.Attacker;
    }
  }
}
