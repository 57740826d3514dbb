/*
 * Tutorial condition that holds once the UI manager's tutorial reports the part with the given id
 * as finished.
 */
namespace App.Tut
{
    public class TutorialPartFinishedCondition : Condition
    {
        private string tutPartId;

        public TutorialPartFinishedCondition(string id)
        {
            tutPartId = id;
        }

        public override bool IsFulfilled()
        {
            return Root.Instance.UiManager.Tutorial.IsTutorialPartFinished(tutPartId);
        }
    }
}
