/*
 * Holds inbox messages sorted by id and passes a visitor over them newest first. The constructor
 * does not create Messages, so it must be assigned before Accept.
 */
using System.Collections.Generic;
using System.Linq;
using App.Usr.Data.Inbox;

namespace App.Usr.Data
{
  public class UserInbox
  {
    public UserInbox()
    {
    }

    public int LastId { get; set; }
    
    public SortedList<int, BaseInboxMessage> Messages { get; set; }
    
    public void Accept(IInboxMessageVisitor visitor)
    {
      // Iterates over a copied list, so a visitor that changes Messages does not break the loop.
      foreach (var message in Messages.Values.Reverse().ToList())
      {
        message.Accept(visitor);
      }
    }
  }
}
