/*
 * A boot step that builds the profile and the user updater, queues a request for experiment flags
 * that stores them on Root, then queues user_info and reports success when that reply arrives.
 */
using System;
using App.Usr;

namespace App.Net {
    public class UserProfileDownloader : BootStep {
        private readonly IUserProfileFactory profileFactory;

        public UserProfileDownloader(Session session, IUserProfileFactory profileFactory, Action<StepResult> listener):base(session, listener, null) {
            this.profileFactory = profileFactory;
        }

		public override void Start() {
            Session.UserProfile = profileFactory.Create();
			Session.UserUpdater = new UserUpdater (Session);		

		    Session.Queue.AcceptRequest<Api.GetExperimentsResponse>(new Api.GetExperimentsRequest
		    {
                Experiments = Experimentation.Experiments
            }, response => Root.Instance.Experimentation.Data = response.experiments, true);

			// Completion depends on the user_info reply alone; the reply body is not read here.
			Session.Queue.AcceptRequest<Api.EmptyResponse> (new Api.UserInfoRequest(), OnResponse, false);
		}

        public void OnResponse(Api.EmptyResponse response) {
            Finished(new StepResult(true, "Ok", 0));
        }

    }
}
