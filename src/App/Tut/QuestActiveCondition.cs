/*
 * Tutorial condition that holds when the user has quest progress with the given id and the
 * utilities do not report that quest as completed.
 */
using App.Usr;
using App.Usr.Data;

namespace App.Tut
{
    public class QuestActiveCondition : Condition
    {
        IUser user;
        string questId;

        public QuestActiveCondition(IUser user, string questId)
        {
            this.questId = questId;
            this.user = user;
        }
        public override bool IsFulfilled()
        {

            // An entry in the progress list alone is not enough; completed quests are excluded.
            if (user.QuestProgress.Progress.Find(x => x.Id.Equals(questId)) != null && !user.Data.Utils.IsQuestCompleted(user, questId))
            {
                return true;
            }

            return false;
        }
    }
}
