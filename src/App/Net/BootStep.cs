/*
 * Base class for boot steps: subclasses do their work in Start and end by calling Finished, which
 * passes an OK result to the listener and otherwise calls the failure action without the result.
 */
using System;
using App.Net.Api;
using UnityEngine;

namespace App.Net
{
    public abstract class BootStep
    {

        private readonly Action<StepResult> listener;
        protected Action fail;

        protected BootStep(Session session, Action<StepResult> listener, Action onFailed = null)
        {
            this.listener = listener;
            fail = onFailed;
            this.Session = session;
        }

        protected Session Session { get; private set; }

        public abstract void Start();

        protected void Finished(StepResult result)
        {
            if (result.IsOk) {
                listener(result);
            } else {
                fail();
            }
        }
    }
}
