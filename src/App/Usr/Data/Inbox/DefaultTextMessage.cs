/*
 * Plain-text inbox message with an optional button label, link and image, filled from the
 * PlainText payload's text, buttonLabel, url and image fields.
 */
using App.Db;
using App.Usr.Data.Inbox;

namespace App.Usr.Data.Inbox
{
  public class DefaultTextMessage : BaseInboxMessage
  {
    public string Text;
    public string ButtonLabel;
    public string Url;
    public string Image;

    public override void Accept(IInboxMessageVisitor visitor)
    {
      visitor.Visit(this);
    }
  }
}
