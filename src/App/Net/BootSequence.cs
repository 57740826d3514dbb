/*
 * Runs boot steps one after another: each factory builds its step with a callback, the step is
 * started, and when it reports success the next factory is used; after the last one, OnFinished
 * fires.
 */
using System;
using System.Collections.Generic;

namespace App.Net {
    public class BootSequence {
        public delegate BootStep StepFactory(Action<StepResult> listener);

        private readonly List<StepFactory> stepFactories;
        private IEnumerator<StepFactory> currentStepFactory;
        private BootStep currentStep;

        public event Action OnFinished;

        public BootSequence(List<StepFactory> stepFactories) {
            this.stepFactories = stepFactories;
        }

        public void Boot() {
            currentStepFactory = stepFactories.GetEnumerator();
            NextStep();
        }

        private void NextStep() {
            if (currentStepFactory.MoveNext()) {
                // The callback passed to each factory is what advances the sequence, so a step
                // that never reports success leaves the sequence waiting.
                currentStep = currentStepFactory.Current(delegate(StepResult result) {
                    Listen(result);
                });
                currentStep.Start();
            } else {
                if (OnFinished != null)
                    OnFinished();
            }
        }

        private void Listen(StepResult result) {
            currentStep = null;
            NextStep();
        }

    }
}
