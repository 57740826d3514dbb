/*
 * Fills a quest info panel from QuestParams and wires its buttons. Each task row is paired by
 * index with a task and its progress entry, and rows past the task count are hidden. A row's skip
 * button checks the hard-currency price locally, sends SkipQuestTask and then refreshes only that
 * row from the user's stored quest progress.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lib.Ui;
using Lib.Ui.Comp;

namespace App.Ui
{
    /// <summary>
    /// Info panel of a quest from the quest feed: name, description and one row per task, each with
    /// its progress and a skip button.
    /// </summary>
    public class QuestWindowController : Controller
    {
        public class QuestParams
        {
            public Db.QuestDefinition Quest;
            public List<int> Progress;
            public Vector3 FeedPos;
            public int Index;
        }

        [SerializeField] private Text lblName;
        [SerializeField] private Text lblDescription;
        [SerializeField] private CButton btnClose;
        [SerializeField] private List<QuestTaskController> taskRows;

        public override void Init(object param)
        {
            // param must be a QuestParams; anything else throws here.
            var p = (QuestParams)param;
            UiContext context = Root.Instance.UiManager.Context;

            gameObject.SetActive(true);
            // Only the feed entry's height is used, so the panel lines up with the quest in the
            // feed without moving sideways.
            transform.position = new Vector3(transform.position.x, p.FeedPos.y, transform.position.z);
            lblName.text = context.TextManager.GetText(p.Quest.QuestNameID);
            lblDescription.text = context.TextManager.GetText(p.Quest.QuestDescID);

            // Clearing first keeps repeated Init calls from stacking close handlers.
            btnClose.onClick.RemoveAllListeners();
            btnClose.onClick.AddListener(() => gameObject.SetActive(false));

            // A quest without a task list counts as zero tasks, so every row is hidden.
            int count = p.Quest.Tasks != null ? p.Quest.Tasks.Count : 0;
            for (int i = 0; i < taskRows.Count; i++)
            {
                if (i >= count)
                {
                    taskRows[i].gameObject.SetActive(false);
                    continue;
                }
                // Copied on each iteration, because the lambdas below would otherwise all see the
                // loop's final i.
                var index = i;
                var task = p.Quest.Tasks[i];
                var row = taskRows[i];
                row.InjectUiContext(context);
                // Progress must have an entry for every task index that gets a row.
                row.Init(task, p.Progress[i],
                    () =>
                    {
                        var cost = new Db.Cost { Hard = task.SkipPrice };
                        if (!context.User.CanPay(cost))
                        {
                            UiMessageBox.OpenNotEnoughResources(cost);
                            return;
                        }
                        // On reply the row is refreshed from the user's quest progress at the same
                        // task index, not from p.Progress.
                        context.User.Actions.SkipQuestTask(p.Quest.Id, index, r => row.UpdateQuestData(task, context.User.GetQuestProgress(p.Quest.Id).TaskProgress[index]));
                    },
                    () => gameObject.SetActive(false));
            }
        }
    }
}
