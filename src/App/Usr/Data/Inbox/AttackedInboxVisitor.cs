/*
 * Collects the id of every attacked message it visits and records whether any of them was a lost
 * defense, as reported by AttackedMessage.GotRekt.
 */
using System.Collections.Generic;
using App.Usr.Data.Inbox;

namespace App.Usr.Data.Inbox
{
  public class AttackedInboxVisitor : BaseInboxMessageVisitor
  {
    public AttackedInboxVisitor()
    {
      MessageIds = new List<int>();
    }
    
    public List<int> MessageIds { get; set;  }
    public bool GotRekt { get; set; }

    public override void Visit(AttackedMessage message)
    {
      // OR keeps the flag set once any visited message has set it.
      GotRekt |= message.GotRekt;
      MessageIds.Add(message.Id);
    }
  }
}
