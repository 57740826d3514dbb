/*
 * A boot step that builds the game data through the given factory, stores it on the session and
 * reports success; later steps such as UserFinalizer read Session.Data.
 */
using System;
using App.Db;
using App.Usr;

namespace App.Net {
    public class DataUpdater : BootStep {
        private readonly IDataFactory factory;

        public DataUpdater(Session session, IDataFactory factory, Action<StepResult> listener, Action onFailed = null)
            : base(session, listener, onFailed) {
            this.factory = factory;
        }

        public override void Start() {
            Session.Data = factory.Create();
            Finished(new StepResult(true, "Ok", 0));
        }
    }
}
