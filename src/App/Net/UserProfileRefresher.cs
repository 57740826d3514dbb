/*
 * Queues the experiment flags request, storing the result on Root, followed by a refresh request
 * whose reply ends the step with success.
 */
using System;
using App.Usr;

namespace App.Net
{
    /// <summary>
    /// Download the user's data from the server.
    /// </summary>
    public class UserProfileRefresher : BootStep
    {
        public UserProfileRefresher(Session session, Action<StepResult> listener) : base(session, listener, null)
        {
        }

        public override void Start()
        {
            Session.Queue.AcceptRequest<Api.GetExperimentsResponse>(new Api.GetExperimentsRequest
		    {
                Experiments = Experimentation.Experiments
            }, response => Root.Instance.Experimentation.Data = response.experiments, true);

            // Unlike UserProfileDownloader, this step keeps the existing UserProfile and
            // UserUpdater and creates neither.
            Session.Queue.AcceptRequest<Api.EmptyResponse>(new Api.RefreshRequest(), OnResponse, false);
        }

        public void OnResponse(Api.EmptyResponse response)
        {
            Finished(new StepResult(true, "Ok", 0));
        }

    }
}
