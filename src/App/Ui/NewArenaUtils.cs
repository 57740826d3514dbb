/*
 * Static helpers for the arena screen. They read the user's quest progress and quest definitions
 * from the session, and they build a read-only reward card for a unit.
 */
using App.Usr;
using App.Usr.Data;
using UnityEngine;

namespace App.Ui
{
    public static class NewArenaUtils
    {
        public static string ResolveQuestState(string questId)
        {
            bool isOneTaskComplete = false;
            // Claimed takes priority, so the progress list is only searched for quests that are
            // not yet claimed.
            bool isClaimed = Root.Instance.Session.User.QuestProgress.Claimed.Contains(questId);
            
            if (!isClaimed)
            {
                QuestProgress.ProgressData progress = Root.Instance.Session.User.QuestProgress.Progress.Find(x => x.Id == questId);
                // Only the first task's progress is checked. A quest with no progress entry, or
                // with zero progress, falls through to "Running".
                if (progress != null && progress.TaskProgress[0] > 0)
                {
                    isOneTaskComplete = true;
                }
            }
            
            if (isClaimed)
            {
                return "Claimed";
            }
            if (isOneTaskComplete)
            {
                return "ForClaim";
            }
            return "Running";
        }

        public static System.Collections.Generic.List<Db.QuestDefinition> GetQuestForLeague(int league)
        {
            // The league is zero-based and padded to two digits: league 0 gives "01", so the ids
            // are "PvpQuestArenaLeague01Easy" and "…Normal".
            string leagueOffset = string.Format("{0:00}", league + 1);
            
            string idReward = string.Format("PvpQuestArenaLeague{0}Easy", leagueOffset);
            string idGold = string.Format("PvpQuestArenaLeague{0}Normal", leagueOffset);
            // The list order is fixed: the Normal quest comes first and the Easy quest second.
            return new System.Collections.Generic.List<Db.QuestDefinition>() { Root.Instance.Session.Data.Quests[idGold], Root.Instance.Session.Data.Quests[idReward] };
        }
        
        public static CardController CreateRewardCard(string cardId)
        {
            CardInfo cardInfo = null;
            Db.UnitDefinition unitDefinition = Root.Instance.Session.Data.Units[cardId];
            // The info stays null when the user does not own the card, which selects the
            // definition-only fill below.
            Root.Instance.Session.User.Profile.Cards.OwnedCards.TryGetValue(cardId, out cardInfo);
            
            GameObject prefab = Root.Instance.Res.LoadPrefab("Prefabs/Ui/Components/Menu/MainFrame/Components/Card");
            var cardInstance = Root.Instance.Res.Instantiate(prefab, true);
            var cardController = cardInstance.GetComponent<CardController>();
            cardController.Init();

            if (cardInfo != null)
            {
                BaseCardContentLoader.FillCard(cardInfo, cardController);
            }
            else
            {
                // A fallback info is built here only so the tooltip below has a name and star
                // count to read. The card itself is filled from the definition.
                cardInfo = BaseCardContentLoader.CreateUnitInfo(unitDefinition, 1);
                BaseCardContentLoader.FillCard(unitDefinition, cardController, false);
            }
            
            // Every interaction is switched off, and the energy, level and counter are hidden, so
            // the card works only as a display with a tooltip.
            cardController.View.CardButton.interactable = false;
            cardController.View.ShowEnergyEgg(false);
            cardController.View.ShowLevel(false);
            cardController.ShowCardCounter(false);
            cardController.SetDraggable(false);
            
            string currCardName = TextUtils.GetUnitName(cardInfo.Definition.Name, cardInfo.Stars, Root.Instance.Text);
            cardController.View.SetTooltip(currCardName);
            
            return cardController;
        }
    }
}
