/*
 * A boot step that creates an empty UserProfile carrying the session's user id and reports
 * success, marked Skipped, without contacting a server.
 */
using System;
using App.Usr;
using App.Usr.Data;

namespace App.Net {
    public class Authentication : BootStep {

        public Authentication(Session session, Action<StepResult> listener, Action onFailed = null) : base(session, listener, onFailed) {
        }

        public override void Start() {
            Session.UserProfile = new UserProfile();
            Session.UserProfile.Id = Session.UserId;
            Finished(new StepResult(true, "Skipped", 0));
        }
    }
}
