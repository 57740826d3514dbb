/*
 * Common base of inbox messages: id, type, creation time, actions taken and an optional reward,
 * plus Accept for visitor dispatch.
 */
using System;
using App.Db;

namespace App.Usr.Data.Inbox
{
  public abstract class BaseInboxMessage
  {
    public int Id { get; set; }
    public InboxMessageTypes MessageType { get; set; }
    public DateTime Created { get; set; }
    public int ActionsTaken { get; set; }
    /// <summary>
    /// Null when the payload carried no reward.
    /// </summary>
    public Reward Reward;
    public abstract void Accept(IInboxMessageVisitor visitor);
  }
}
