/*
 * A boot step that does nothing and at once reports success marked Skipped, letting the sequence
 * continue.
 */
using System;
using App.Db;
using Newtonsoft.Json.Linq;

namespace App.Net {
    public class TextUpdater : BootStep {
        public TextUpdater(Session session, Action<StepResult> listener, Action onFailed = null)
            : base(session, listener, onFailed) {
        }

        public override void Start() {
            Finished(new StepResult(true, "Skipped", 0));
        }
    }
}
