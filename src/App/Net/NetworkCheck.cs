/*
 * A boot step that pings PingAddress in a coroutine started on the root object, reporting success
 * when the ping answers and calling the failure action when it does not.
 */
using System;
using UnityEngine;

namespace App.Net {
    public class NetworkCheck : BootStep {
        /// <summary>
        /// The address the check pings; a start or a test may point it elsewhere.
        /// </summary>
        public static string PingAddress = "2001:4860:4860::8888";

        private Root root;
        private NetworkUtils netCheck;

        public NetworkCheck(Session session, Action<StepResult> listener, Root root, Action onFailed = null)
            : base(session, listener, onFailed) {
            this.root = root;
            netCheck = new NetworkUtils();
        }

        public override void Start() {
            // The result arrives asynchronously, so Start returns before the step has finished.
            root.StartCoroutine(netCheck.CheckConnectionByPing(
                delegate(bool res, float time) {
                    if (res) {
                        Finished(new StepResult(true, "Connected", 0));
                    } else {
                        fail();
                    }
                },
                PingAddress
                ));
        }

    }
}
