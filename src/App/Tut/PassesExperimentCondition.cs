/*
 * Tutorial condition that holds when the root experimentation service reports the named experiment
 * as passed, asked anew on each check.
 */
using App.Usr;

namespace App.Tut
{
    public class PassesExperimentCondition : Condition
    {
        private readonly string experiment;

        public PassesExperimentCondition(string experiment)
        {
            this.experiment = experiment;
        }

        public override bool IsFulfilled()
        {
            return Root.instance.Experimentation.Passes(experiment);
        }
    }
}
