/*
 * A boot step that creates the session's user, then reconciles the downloaded profile with the
 * game data before reporting success.
 */
using System;
using System.Collections.Generic;
using App.Db;
using App.Usr;

namespace App.Net {
    public class UserFinalizer : BootStep {
        private readonly UserFactory userFactory;

        public UserFinalizer(Session session, UserFactory userFactory, Action<StepResult> listener, Action onFailed = null) : base(session, listener, onFailed) {
            this.userFactory = userFactory;
        }

        public override void Start() {
            Session.User = userFactory.Create();
            // Session.UserProfile and Session.Data must already be set by earlier steps, because
            // the reconciliation reads both.
            UpdateUserFromWorld();

            Finished(new StepResult(true, "Ok", 0));
            return;
        }

        private void UpdateUserFromWorld() {
            // Each owned card is linked to its definition in the game data; quest progress and
            // items whose ids no longer exist in the data are dropped.
            foreach (KeyValuePair<string, App.Usr.Data.CardInfo> cardInfo in Session.UserProfile.Cards.OwnedCards) {
                cardInfo.Value.SetUnitDefinition(Session.Data);
            }
            Session.UserProfile.QuestProgress.Progress.RemoveAll(progressData => !Session.Data.Quests.ContainsKey(progressData.Id));
            // Keys are collected first and removed afterwards, because removing from a dictionary
            // while enumerating it would throw.
            List<string> keyToRemove = new List<string>();
            foreach (KeyValuePair<string, int> keypair in Session.UserProfile.Items) {
                if (!Session.Data.Items.ContainsKey(keypair.Key))
                    keyToRemove.Add(keypair.Key);
            }
            keyToRemove.ForEach(x=> Session.UserProfile.Items.Remove(x));
        }
    }
}
