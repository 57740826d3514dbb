/*
 * Inbox message holding a text key and its parameters; Params alternates each parameter's name and
 * value, in the order InboxMessageFactory fills them.
 */
using System.Collections.Generic;
using App.Db;
using App.Usr.Data.Inbox;

namespace App.Usr.Data.Inbox
{
  public class LocalizedMessage : BaseInboxMessage
  {
    public string Text;
    public List<string> Params = new List<string>();

    public override void Accept(IInboxMessageVisitor visitor)
    {
      visitor.Visit(this);
    }
  }
}
