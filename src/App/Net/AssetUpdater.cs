/*
 * A boot step that does no work and reports success at once, so the boot sequence moves straight
 * on.
 */
using System;
using App.Db;
using Newtonsoft.Json;

namespace App.Net {
    public class AssetUpdater : BootStep {
        public AssetUpdater(Session session, Action<StepResult> listener, Action onFailed) : base(session, listener, onFailed) {
        }

        public override void Start() {
            Finished(new StepResult(true, "Ok", 0));
        }
    }
}
