/*
 * Sends a quest id and a task index as skip_quest_task.
 */
namespace App.Net.Api {
    public class SkipQuestTaskRequest : ActionRequest {
        public string QuestId;
        public int TaskIndex;

        public SkipQuestTaskRequest() : base("skip_quest_task") {
        }
    }
}
