/*
 * Fills an arena window owned by an ArenaContentController with league progress and icons, the
 * three PvP quest slots, leaderboard rows and a battle log. Load first collects the row and log
 * objects already under the rank and fight containers and hides them. The Create methods then hand
 * those objects back out before they instantiate new prefabs. As an inbox visitor, the class
 * collects AttackedMessages through Visit, sorts them newest first and keeps at most seven.
 * Filling a log entry only queues enemy unit and slot pairs, and a coroutine on the controller
 * builds the cards afterwards.
 */
using App.Db;
using App.Net.Api;
using App.Usr.Data;
using App.Usr.Data.Inbox;
using Dbg;
using Lib;
using Lib.Ui;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace App.Ui
{
    public class ArenaContentLoader : BaseInboxMessageVisitor
    {
        /// <summary>
        /// Upper bound on battle log entries; LoadFightLogs drops every message after the seven
        /// newest.
        /// </summary>
        const int MaxMessages = 7;

        protected Lib.Res.IResourceManager res;

		ArenaContentController controller;

        /// <summary>
        /// Pools of hidden, reusable objects collected by GatherExistingItemsForFutureReUse;
        /// entries are removed as they are handed out, so whatever is left stays hidden. Both lists
        /// stay null until Load runs.
        /// </summary>
        List<ArenaLeaderboardItem> leaderboardItems;
        List<ArenaBattleLogController> battleLogItems;
        /// <summary>
        /// Filled by Visit during LoadFightLogs and cleared at the start of each fight log load.
        /// </summary>
        List<AttackedMessage> attackedMessages = new List<AttackedMessage>();
        /// <summary>
        /// Enemy unit and target slot pairs queued by FillArenaBattleLogItem and consumed by
        /// CreateBattleLogUnitsOverTime.
        /// </summary>
        List<KeyValuePair<PublicUnit, SlotController>> battleLogCardsToCreate = new List<KeyValuePair<PublicUnit, SlotController>>();

		public ArenaContentLoader(ArenaContentController arenaController, Lib.Res.IResourceManager res)
		{
			controller = arenaController;
            this.res = res;
		}

        /// <summary>
        /// Gathering must run first because the Create methods read the pools; on a first load,
        /// calling them earlier would hit null lists.
        /// </summary>
        public void Load()
        {
            GatherExistingItemsForFutureReUse();
            LoadBase();
            LoadQuests();
            LoadFightLogs();
        }

        #region Helper Methods
        private void GatherExistingItemsForFutureReUse()
        {
            // Passing true includes inactive children, so objects hidden by an earlier load are
            // found again.
            leaderboardItems = controller.View.RanksContentTr.GetComponentsInChildren<ArenaLeaderboardItem>(true).ToList();
            leaderboardItems.ForEach(x => x.gameObject.SetActive(false));

            battleLogItems = controller.View.FightsContentTr.GetComponentsInChildren<ArenaBattleLogController>(true).ToList();
            battleLogItems.ForEach(x => x.gameObject.SetActive(false));
        }

        public ArenaLeaderboardItem CreateArenaLeaderBoardItem()
        {
            ArenaLeaderboardItem resultItem = null;
            // Reuses the first pooled row when one is left. For example, with two pooled rows and
            // five records, rows one and two are reused and three new ones are instantiated.
            if (leaderboardItems.Count > 0)
            {
                resultItem = leaderboardItems[0].GetComponent<ArenaLeaderboardItem>();
                resultItem.gameObject.SetActive(true);
                leaderboardItems.RemoveAt(0);
            }

            if (resultItem == null)
            {
                // The pool is empty, so a new row is built from the "LeaderboardItem" prefab in
                // the controller's prefab list.
                resultItem = GameObject.Instantiate(controller.PrefabList.Get("LeaderboardItem")).GetComponent<ArenaLeaderboardItem>();
            }

            return resultItem;
        }

        /// <summary>
        /// Prefers a pooled entry whose GameObject name equals id, and only such a match clears
        /// needDeepRefresh. Otherwise it takes the first pooled entry, or instantiates the
        /// "BattleLogItem" prefab when the pool is empty, and needDeepRefresh stays true.
        /// </summary>
        public ArenaBattleLogController CreateArenaBattleLogItem(string id, out bool needDeepRefresh)
        {
            ArenaBattleLogController resultItem = null;
            needDeepRefresh = true;
            if (battleLogItems.Count > 0)
            {
                int index = battleLogItems.FindIndex(x => x.name == id);
                if (index != -1)
                {
                    needDeepRefresh = false;
                }
                else
                {
                    // No name match, so the first pooled entry is used. With a pool of [a, b] and
                    // no match, a is reused and the pool becomes [b].
                    index = 0;
                }
                    
                resultItem = battleLogItems[index].GetComponent<ArenaBattleLogController>();
                resultItem.gameObject.SetActive(true);
                battleLogItems.RemoveAt(index);
            }

            if (resultItem == null)
            {
                resultItem = GameObject.Instantiate(controller.PrefabList.Get("BattleLogItem")).GetComponent<ArenaBattleLogController>();
            }

            return resultItem;
        }

        /// <summary>
        /// pos is the 1-based rank shown as text, and the row's GameObject name becomes the record
        /// id. NameTxt shows the nick, or the id when the nick is null or empty.
        /// </summary>
        public ArenaLeaderboardItem FillArenaLeaderboardItem(ArenaLeaderboardItem item, int pos, GetLeaderboardResponse.Record rec)
        {
            item.name = rec.Id;
            item.PosTxt.text = pos.ToString();
            item.NameTxt.text = string.IsNullOrEmpty(rec.Nick) ? rec.Id : rec.Nick;
            item.TrophiesTxt.text = rec.Trophies.ToString();

            if (rec.Customization != null)
            {
                // The loader is not a MonoBehaviour, so the portrait coroutine runs on the
                // controller. The sprite is replaced only when a non-null one arrives; otherwise
                // the current portrait stays.
                controller.StartCoroutine(UiHelper.GetProfilePhoto(
                    (spr) => 
                    {
                        if (spr != null)
                        {
                            item.PortraitImage.sprite = spr;
                        }
                    },
                    rec.Customization));
            }

            return item;
        }
        
        public ArenaBattleLogController FillArenaBattleLogItem(ArenaBattleLogController item, AttackedMessage rec, bool needDeepRefresh)
        {
            // Without an enemy name, the id is shown as the name and the separate id text is
            // hidden.
            if (!String.IsNullOrEmpty(rec.Enemy.Name ))
            {
                item.View.NameTxt.text = rec.Enemy.Name;
                item.View.IdTxt.text = rec.Enemy.Id;
            }
            else
            {
                item.View.NameTxt.text = rec.Enemy.Id;
                item.View.IdTxt.enabled = false;
            }

            // A trophy change of zero counts as a defeat. The trophy text for 0 is "0", for 12 it
            // is "+12" and for -8 it is "-8".
            item.View.ResultDefeatTxt.enabled = rec.TrophiesUpdate <= 0;
            item.View.ResultVictoryTxt.enabled = rec.TrophiesUpdate > 0;

            // Stays 0 when the message has no arena, when the enemy has no trophy map, or when the
            // map has no entry for this arena.
            int opponentTrophies = 0;
            if (rec.Arena != null && rec.Enemy.LastKnownTrophies != null && rec.Enemy.LastKnownTrophies.ContainsKey(rec.Arena))
            {
                opponentTrophies = rec.Enemy.LastKnownTrophies[rec.Arena];
            }
            item.View.OpponentTrophiesTxt.text = opponentTrophies.ToString();
            item.View.TrophiesTxt.text = rec.TrophiesUpdate > 0 ? ("+" + rec.TrophiesUpdate) : (rec.TrophiesUpdate.ToString());
            
            if (rec.Enemy.Customization != null)
            {
                controller.StartCoroutine(UiHelper.GetProfilePhoto(
                    (spr) => 
                    {
                        if (spr != null)
                        {
                            item.View.PortraitImg.enabled = true;
                            item.View.PortraitImg.sprite = spr;
                        }
                    },
                    rec.Enemy.Customization));
            }

            item.View.LevelTxt.text = rec.Enemy.LastKnownLevel.ToString();

            item.SetElapsedBattleTimer(rec.TimeOfBattle);

            // Pairs the i-th enemy unit with the i-th slot, so the view needs at least as many
            // slots as the enemy has units, or indexing Slots throws.
            for (int i = 0; i < rec.Enemy.Units.Count; i++)
            { 
                battleLogCardsToCreate.Add(new KeyValuePair<PublicUnit, SlotController>(rec.Enemy.Units[i], item.View.Slots[i]));
            }

            // Hidden by default so a reused entry does not keep a button from an earlier fill.
            item.View.RevengeBtn.gameObject.SetActive(false);
            // The name is the message id followed by Created, and CreateArenaBattleLogItem matches
            // pooled entries against this name.
            item.name = "" + rec.Id + rec.Created;

			// Offers a rematch only when the "arena_revenge" experiment passes, the battle gave no
			// trophies, and no action was taken on the message. An attacker gets Retry cost and
			// text with the button left hidden; a defender gets Revenge and a visible button.
			if (Root.Instance.Experimentation.Passes("arena_revenge") && rec.TrophiesUpdate <= 0 && rec.ActionsTaken == 0)
			{
                Cost cost = null;
                if (rec.Attacker)
                {
                    cost = Root.Instance.Session.User.Data.Utils.GetDirectCumulativeCost(Root.instance.Session.User, "Retry");
                    item.View.RevengeTxt.text = Root.Instance.Text.GetText("STR_ARENA_RETRY");
                }
                else
                {
                    cost = Root.Instance.Session.User.Data.Utils.GetDirectCumulativeCost(Root.instance.Session.User, "Revenge");
                    item.View.RevengeTxt.text = Root.Instance.Text.GetText("STR_ARENA_REVENGE");
                    item.View.RevengeBtn.gameObject.SetActive(true);
                }
				// Shows the soft cost when it is positive, else the hard cost. For Soft 0 and Hard
				// 5, the text is "5", the gems icon is on and the coins icon is off.
				item.View.RevengeCostTxt.text = cost.Soft > 0 ? cost.Soft.ToString() : cost.Hard.ToString();
				item.View.RevengeCoinsImg.enabled = cost.Soft > 0;
				item.View.RevengeGemsImg.enabled = cost.Hard > 0;

				// The listener captures this cost and message; OnRevenge checks again whether the
				// user can pay.
				item.View.RevengeBtn.onClick.AddListener(() => 
				{
					controller.Handler.OnRevenge(cost, rec);
				});
			}
			
			return item;
        }

        /// <summary>
        /// Loads the card prefab once, then builds every pair queued in battleLogCardsToCreate.
        /// When delay is positive it waits that long before the first card and after each one. With
        /// 0 there is no yield, so the whole loop runs inside the StartCoroutine call.
        /// </summary>
        IEnumerator CreateBattleLogUnitsOverTime(float delay, List<KeyValuePair<PublicUnit, SlotController>> units)
        {
            GameObject prefab = BaseCardContentLoader.LoadCardPrefab();
            if (delay > 0) yield return new WaitForSeconds(delay);

            for(int i = 0; i < battleLogCardsToCreate.Count; i++)
            {
                var toCreate = battleLogCardsToCreate[i];
                CreateAndFillBattleLogUnit(prefab, toCreate.Key, toCreate.Value);
                if (delay > 0) yield return new WaitForSeconds(delay);
            }
        }

        /// <summary>
        /// Builds a display-only card: its counter bar is hidden, selecting it opens "detail_info",
        /// its drag component is removed and its upgrade button is hidden. Detail changes go to the
        /// handler, which freezes fight list scrolling while a detail is open.
        /// </summary>
        private CardController CreateAndFillBattleLogUnit(GameObject cardPrefab, PublicUnit unit, SlotController slot)
        {
            var cardController = BaseCardContentLoader.CreateCard(cardPrefab);
            cardController.CardCounterBar.Hide();
            cardController.SelectAction = new Action<CardController>((x) => 
            {
                x.ShowDetail("detail_info");
            });

            cardController.OnDetailChanged += controller.Handler.OnCardDetailChanged;

            // The unit id must exist in the session's unit definitions.
            BaseCardContentLoader.FillCard(BaseCardContentLoader.CreateUnitInfo(Root.Instance.Session.Data.Units[unit.Id], unit.Level), cardController);
            
            GameObject.Destroy(cardController.GetComponent<DragComponent>());
            cardController.View.UpgradeBtn.gameObject.SetActive(false);
            
            slot.AddCard(cardController);
            return cardController;
        }
        #endregion

        public void LoadFightLogs()
        {
            attackedMessages.Clear();
            // Accept drives this visitor, and the Visit override below adds each AttackedMessage
            // to attackedMessages.
            Root.Instance.Session.User.Inbox.Accept(this);

            attackedMessages.Sort((x, y) =>
            {
                // The negated comparison sorts by Created in descending order, so the newest
                // message comes first.
                return -(x).Created.CompareTo(y.Created);
            });

            if (attackedMessages.Count > MaxMessages)
            {
                // With ten messages, this removes three starting at index 7 and keeps the seven
                // newest.
                attackedMessages.RemoveRange(MaxMessages, attackedMessages.Count - MaxMessages);
            }

            foreach (AttackedMessage attackedMessageLog in attackedMessages)
            {
                bool needDeepRefresh = true;
                ArenaBattleLogController item = CreateArenaBattleLogItem(attackedMessageLog.Id + attackedMessageLog.TimeOfBattle.ToString(), out needDeepRefresh);
                FillArenaBattleLogItem(item, attackedMessageLog, needDeepRefresh);
                controller.AddFightLogItem(item);
            }
            
            // Started only after every entry is filled, so all queued unit pairs exist before the
            // cards are built.
            controller.StartCoroutine(CreateBattleLogUnitsOverTime(0, battleLogCardsToCreate));

            // The first child of the fight container is shown only when there are no messages.
            controller.View.FightsContentTr.GetChild(0).gameObject.SetActive(attackedMessages.Count == 0);
        }

        #region Base/Quests methods
        void LoadBase()
        {
            var user = Root.Instance.Session.User;

            // Leaderboard rows are built later through CreateArenaLeaderBoardItem and
            // FillArenaLeaderboardItem, as ArenaHandler.OnGetLeaderboardsResponse does.
            controller.GetLeaderboard(App.Net.LeaderboardTypes.Cohort, controller.Arena);
            
            controller.View.ArenaNameTxt.text = TextUtils.GetArenaName(controller.Arena);
            
            int leagueIndex = ArenaUtils.GetLeagueIndex(controller.Arena);
            int trophies = ArenaUtils.GetTrophies(controller.Arena);

            LeagueDefinition leagueDef = ArenaUtils.GetLeagueDefinition(controller.Arena, leagueIndex);
            LeagueDefinition ldNextLeague = ArenaUtils.GetLeagueDefinition(controller.Arena, leagueIndex + 1);
            // Progress is the share of the current league's trophy span already earned. With Start
            // 400, End 800 and 500 trophies, this is 100/400 = 0.25.
            controller.LeagueController.View.SetProgress((float)(trophies - leagueDef.Start) / (leagueDef.End - leagueDef.Start));
            controller.LeagueController.View.LeagueName.text = Root.Instance.Text.GetText(leagueDef.LeagueName);
            Root.Instance.AsyncFactory.Ui.GetPvpLeagueIcon(leagueDef.League, (spr) => 
            { 
                controller.LeagueController.View.CurrentLeagueImg.sprite = spr;
            }, controller.LeagueController.View.CurrentLeagueImg);
            // Without a definition for the next league, the next-league icon is hidden.
            if (ldNextLeague != null)
            {
                Root.Instance.AsyncFactory.Ui.GetPvpLeagueIcon(ldNextLeague.League, (spr) => 
                { 
                    controller.LeagueController.View.NextLeagueImg.sprite = spr;
                }, controller.LeagueController.View.NextLeagueImg);
            }
            else
            {
                controller.LeagueController.View.NextLeagueImg.enabled = false;
            }
        }

        /// <summary>
        /// Fills three slots, 0 easy, 1 normal and 2 hard, by category order, using this arena and
        /// league's quests. Claimed quests are applied first, then running ones overwrite the same
        /// slots. numberOfFightRequirement holds the trophies each slot needs, counted from the
        /// league start.
        /// </summary>
        public void LoadQuests()
        {
            int trophies = ArenaUtils.GetTrophies(controller.Arena);

            int leagueIndex = ArenaUtils.GetLeagueIndex(controller.Arena);
            LeagueDefinition leagueDef = ArenaUtils.GetLeagueDefinition(controller.Arena, leagueIndex);
            
            DbDictionary<string, QuestDefinition> questsDefs = Root.Instance.Session.Data.Quests;
            List<QuestProgress.ProgressData> progress = Root.Instance.Session.User.QuestProgress.Progress;
            List<string> cliamed = Root.Instance.Session.User.QuestProgress.Claimed;
            List<string> claimedInCurLeagueArena = cliamed.FindAll(x => ArenaUtils.IsPvpQuestForArenaAndLeague(x, controller.Arena, leagueIndex));
            List<QuestProgress.ProgressData> runningInCurLeagueArena = progress.FindAll(x => ArenaUtils.IsPvpQuestForArenaAndLeague(x.Id, controller.Arena, leagueIndex));

            // Slot 2 is prefilled with HardQuestItem so quests[2].Value exists for the final
            // counter even without a hard quest. Slots 0 and 1 stay null until a quest fills them.
            List<KeyValuePair<QuestDefinition, QuestItem>> quests = new List<KeyValuePair<QuestDefinition, QuestItem>>
            {
                new KeyValuePair<QuestDefinition, QuestItem>(null, null),
                new KeyValuePair<QuestDefinition, QuestItem>(null, null),
                new KeyValuePair<QuestDefinition, QuestItem>(null, controller.HardQuestItem)
            };
            List<QuestItem> questItems = new List<QuestItem> { controller.EasyQuestItem, controller.NormalQuestItem, controller.HardQuestItem };
            // The hard slot's default requirement is the whole league span.
            List<int> numberOfFightRequirement = new List<int> { 0, 0, leagueDef.End - leagueDef.Start };

            for (int i = 0; i < claimedInCurLeagueArena.Count; i++)
            {
                string qid = claimedInCurLeagueArena[i];
                QuestDefinition questDef = questsDefs[qid];
                int order = ArenaUtils.GetPVPQuestCategoryOrder(questDef.Category);

                QuestItem item = questItems[order];
                item.SetState(QuestItem.State.Claimed);
                quests[order] = new KeyValuePair<QuestDefinition, QuestItem>(questDef, item);

                // The requirement is parsed from the first task's parameter and made relative to
                // the league start; a failed parse leaves 0. With Start 400, Param "600" and 500
                // trophies, the counter shows min(100, 200) = 100 of 200.
                int curLeagueTrophies = trophies - leagueDef.Start;
                int requiredLeagueTrophies = 0;
                int.TryParse(questDef.Tasks[0].Param, out requiredLeagueTrophies);
                requiredLeagueTrophies = requiredLeagueTrophies - leagueDef.Start;
                numberOfFightRequirement[order] = requiredLeagueTrophies;
                item.SetCounter(Math.Min(curLeagueTrophies, requiredLeagueTrophies), requiredLeagueTrophies);
            }
            
            int claims = 0;
            for (int i = 0; i < runningInCurLeagueArena.Count; i++)
            {
                QuestDefinition questDef = questsDefs[runningInCurLeagueArena[i].Id];
                int order = ArenaUtils.GetPVPQuestCategoryOrder(questDef.Category);
                QuestItem item = questItems[order];
                
                int curLeagueTrophies = trophies - leagueDef.Start;
                int requiredLeagueTrophies = 0;
                int.TryParse(questDef.Tasks[0].Param, out requiredLeagueTrophies);
                requiredLeagueTrophies = requiredLeagueTrophies - leagueDef.Start;
                numberOfFightRequirement[order] = requiredLeagueTrophies;

                var questState = QuestItem.State.ForClaim;
                var progressData = runningInCurLeagueArena.Find(x => x.Id == questDef.Id);
                // Any progress of 1 or more on the first task makes the quest claimable, and
                // claims counts such quests.
                questState = progressData.TaskProgress[0] >= 1 ? QuestItem.State.ForClaim : QuestItem.State.Running;
                if (questState == QuestItem.State.ForClaim) 
                {
                    ++claims;
                }

                item.SetCounter(curLeagueTrophies, requiredLeagueTrophies);
                item.SetState(questState);
                quests[order] = new KeyValuePair<QuestDefinition, QuestItem>(questDef, item);
            }

            // Slots still empty are passed with null and only produce an error log in
            // FillQuestItem.
            foreach (KeyValuePair<QuestDefinition, QuestItem> quest in quests)
            {
                FillQuestItem(quest.Key, quest.Value);
            }

            // The hard slot always ends Running, with a counter over the span plus one, which
            // overrides what the loops set. With Start 400, End 800 and 500 trophies, it shows
            // 100/401.
            quests[2].Value.SetCounter(trophies - leagueDef.Start, leagueDef.End - leagueDef.Start + 1);
            quests[2].Value.SetState(QuestItem.State.Running);

            // Only the first slot whose requirement is not yet reached gets its lock and fight
            // button set. It shows the fight button when nothing awaits claiming, else the lock.
            // With requirements [100, 200, 400] and 150 league trophies, that is slot 1.
            for (int i = 0; i < numberOfFightRequirement.Count; i++)
            {
                if(trophies - leagueDef.Start < numberOfFightRequirement[i])
                {
                    if (claims == 0)
                    {
                        quests[i].Value.LockGo.SetActive(false);
                        quests[i].Value.FightBtn.gameObject.SetActive(true);
                    }
                    else
                    {
                        quests[i].Value.LockGo.SetActive(true);
                        quests[i].Value.FightBtn.gameObject.SetActive(false);
                    }
                    
                    break;
                }
            }

            // The normal slot's unique reward card is shown, filled from the owned card info when
            // the user has the unit and from the definition otherwise.
            if (quests[1].Key != null)
            {
                string unit = quests[1].Key.UniqueRewardId;
                if (!String.IsNullOrEmpty(unit))
                {
                    controller.LeagueRewardCard.Init();
                    UnitDefinition ud = Root.Instance.Session.Data.Units[unit];
                    CardInfo ci = null;
                    Root.Instance.Session.User.Profile.Cards.OwnedCards.TryGetValue(unit, out ci);
                    if (ci != null)
                    {
                        BaseCardContentLoader.FillCard(ci, controller.LeagueRewardCard);
                    }
                    else
                    {
                        BaseCardContentLoader.FillCard(ud, controller.LeagueRewardCard);
                    }
                    controller.LeagueRewardCard.View.SetLocked(false);
                    controller.LeagueRewardCard.View.EnergyGo.SetActive(false);
                    controller.LeagueRewardCard.CardCounterBar.Hide();
                }
                else
                {
                    controller.LeagueRewardCard.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// "Easy" maps to 0, "Normal" to 1, and any other category to 2.
        /// </summary>
        int GetCategoryOrder(string category)
        {
            if (category == "Easy") return 0;
            if (category == "Normal") return 1;
            return 2;
        }

        public void FillQuestItem(QuestDefinition questDef, QuestItem item)
        {
            if (questDef != null && item != null)
            {
                item.Id = questDef.Id;
                // The chest type is looked up in the user's chest data by the quest's reward
                // chest, and the icon path is built from that type.
                string chestId = Root.Instance.Session.User.Data.Chests[questDef.RewardChest].ChestType;
                Root.Instance.AsyncFactory.Ui.GetShopItemIcon("Sprites/Icons/BattleChest_" + chestId,
                                                              (spr) => 
                {
                    item.ChestImg.sprite = spr;
                }, null);
            }
            else
            {
                Log.Error("ArenaContentController-check quests for arena " + controller.Arena);
            }
        }
        #endregion

        /// <summary>
        /// Called for each AttackedMessage while the inbox accepts this visitor.
        /// </summary>
        public override void Visit(AttackedMessage message)
        {
            attackedMessages.Add(message);
        }
    }
}
