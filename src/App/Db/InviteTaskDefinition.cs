/*
 * Plain data record for an invite task: id, description, task type and parameter, and reward
 * fields.
 */
namespace App.Db
{
    public class InviteTaskDefinition
    {
        public string id;
        public string description;
        public string taskType;
        public string taskParam;
        public string RewardChest;
        public string RewardCard;
        public int RewardAmount;
        public int RewardSC;
        public int RewardHC;
    }
}
