/*
 * Response type carrying a Db.Reward for deleting inbox messages.
 */
namespace App.Net.Api
{
    public class DeleteInboxMessagesResponse : ActionResponse
    {
        public Db.Reward Reward;
    }
}
