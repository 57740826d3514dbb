/*
 * Inbox message describing a PvP battle the player took part in: opponent, arena, trophy change,
 * duration, time and whether the player attacked.
 */
using System;

namespace App.Usr.Data.Inbox
{
  public class AttackedMessage : BaseInboxMessage
  {
    public string Arena;
    public int TrophiesUpdate;
    public UserInfo Enemy;
    public int DurationSec;
    public DateTime TimeOfBattle;
    public bool Attacker;
    public long PvpMissionId;

    public bool GotRekt
    {
      // True only when the player defended and gained no trophies; a change of exactly 0 also
      // counts.
      get { return TrophiesUpdate <= 0 && !Attacker; }
    }

    public override void Accept(IInboxMessageVisitor visitor)
    {
      visitor.Visit(this);
    }
  }
}
