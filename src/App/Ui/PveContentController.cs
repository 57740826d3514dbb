/*
 * Controls the PvE middle panel. Load subscribes to the user's quest progress event, gives the UI
 * context to the quest feed and map notification controllers, and initializes them. Each progress
 * update refreshes the quest feed, and OnDestroy unsubscribes unless the app is quitting.
 */
using Lib.Ui;
using App.Net;
using UnityEngine;

namespace App.Ui
{
    public class PveContentController : MainFrameMiddleController
    {
        [SerializeField]
        private QuestFeedController questFeedCntr;

        [SerializeField]
        private QuestWindowController questWindowCntr;

        [SerializeField]
        private MapNotifController notifiactionCntr;

        public PveContentView PveView { get; private set; }

        protected override void Awake()
        {
            PveView = View as PveContentView;
        }

        public override void Load()
        {
            Root.Instance.Session.User.Events.OnQuestProgressUpdated += OnQuestProgressUpdated;

            questFeedCntr.InjectUiContext(Context);
            questFeedCntr.UpdateQuests();

            notifiactionCntr.InjectUiContext(Context);
            notifiactionCntr.Init();
        }

        /// <summary>
        /// Does nothing here, because quest feed updates come from the progress event.
        /// </summary>
        public override void Refresh()
        {
        }

        void OnQuestProgressUpdated()
        {
            questFeedCntr.UpdateQuests();
        }

        void OnDestroy()
        {
            if(!Root.IsQuitting)
            {
                Root.Instance.Session.User.Events.OnQuestProgressUpdated -= OnQuestProgressUpdated;
            }
        }
    }
}
