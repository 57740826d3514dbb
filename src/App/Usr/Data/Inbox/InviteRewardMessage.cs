/*
 * Inbox message data for invite rewards: whether it is for the inviter, claimed and current reward
 * ids, the invitee, a login-step flag and its reward. Accept calls the visitor's overload.
 */
using System.Collections.Generic;
using App.Db;

namespace App.Usr.Data.Inbox
{
    public class InviteRewardMessage : BaseInboxMessage
    {
        public bool IsInviterMessage;
        public List<string> ClaimedRewardIds;
        public string CurrectRewardId;

        public UserInfo Invitee;
        public string InviteeFbName;

        public bool FacebookLoginStep;

        public Reward RewardForLogin;

        public override void Accept(IInboxMessageVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
