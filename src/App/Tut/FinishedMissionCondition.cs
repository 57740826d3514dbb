/*
 * Tutorial condition that holds once the user reports the mission with the stored id as finished,
 * queried anew on each call.
 */
using App.Usr;
using App.Usr.Data;

namespace App.Tut
{
    public class FinishedMissionCondition : Condition
    {
        IUser user;
        string missionId;

        public FinishedMissionCondition(IUser user, string missionId)
        {
            this.missionId = missionId;
            this.user = user;
        }

        public override bool IsFulfilled()
        {
            return user.IsMissionFinished(missionId);
        }
    }
}
