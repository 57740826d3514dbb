/*
 * Drives one quest task row. Init stores the task, shows the row and rebinds Go and Skip to the
 * given callbacks, then UpdateQuestData fills the text and picks which controls show. The text
 * comes from GetTaskDescription, which maps the task's type string to an enum value and returns
 * the localized text for it, sometimes filled with the task's Param. Through an out flag it also
 * reports whether Go applies to that type. Progress at or above the task count shows a checkmark
 * instead of the buttons.
 */
using System;
using UnityEngine;
using Lib.Ui;
using Lib.Ui.Evt;

namespace App.Ui
{
	public class QuestTaskController : Controller
	{
		/// <summary>
		/// Set by Init; stays null until the first Init.
		/// </summary>
		public App.Db.QuestDefinition.TaskDefinition Task { get; private set; }
		public QuestTaskView View { get; private set; }

		protected override void Awake()
		{
			base.Awake();
			// View is fetched in Awake so Init and UpdateQuestData can use it.
			View = GetComponent<QuestTaskView>();
		}

		public void Init(App.Db.QuestDefinition.TaskDefinition task, int progress, Action onSkip, Action onShow)
		{
            Task = task;
			// Activates the row in case it was hidden before.
			gameObject.SetActive(true);

			// Clearing first means a second Init on the same row replaces the callbacks instead of
			// adding to them; otherwise one click would fire both tasks' handlers.
			View.BtnGo.onClick.RemoveAllListeners();
			View.BtnSkip.onClick.RemoveAllListeners();
			// The lambdas call whatever callbacks were passed; a null one fails only when its
			// button is clicked.
			View.BtnGo.onClick.AddListener(() => onShow());
			View.BtnSkip.onClick.AddListener(() => onSkip());
            UpdateQuestData(task, progress);
		}

		public void UpdateQuestData(App.Db.QuestDefinition.TaskDefinition task, int progress)
		{
            // Overwritten by the out parameter, so the initial value is never read.
            bool hasShowBtn = true;
            string description = GetTaskDescription(task, Context.TextManager, out hasShowBtn);
			// Tasks with a count of 1 get no fraction; progress 2 of count 5 appends " (2/5)".
			if (task.Count > 1)
			    description += " (" + progress + "/" + task.Count + ")";
	
			View.LblTask.text = description;
			// The skip price is written even when the Skip button ends up hidden.
			View.LblSkipPrice.text = task.SkipPrice.ToString();

			// Progress past the count still counts as done; 7 of 5 shows the checkmark and the
			// text " (7/5)".
			if (progress >= task.Count)
			{
				View.CompletedCheckmark.SetActive(true);
				View.BtnGo.gameObject.SetActive(false);
				View.BtnSkip.gameObject.SetActive(false);
			}
			else
			{
				View.CompletedCheckmark.SetActive(false);
				// Go shows only when the task type allows it; Skip always shows for unfinished
				// tasks.
				View.BtnGo.gameObject.SetActive(hasShowBtn);
				View.BtnSkip.gameObject.SetActive(true);
			}

            
		}

		/// <summary>
		/// Picks a text key per task type, passing any placeholder as a name-then-value string
		/// array. hasShowBtn is set false only for spentSoft, boughtHard and killedMinionRanged,
		/// and stays true for every other type, including the default case.
		/// </summary>
		public static string GetTaskDescription(App.Db.QuestDefinition.TaskDefinition task, Lib.Res.ITextManager textManager,out bool hasShowBtn)
		{
            hasShowBtn = true;
			// Unknown type strings throw here, before the switch; the default branch only covers
			// enum values that have no case.
			App.Db.QuestDefinition.TaskType taskType = GetTaskTypeFromString(task.Type);
			switch (taskType)
			{
				case App.Db.QuestDefinition.TaskType.gotSoft:
					return textManager.GetText("STR_QUEST_TASK_GOT_SOFT");
				
				case App.Db.QuestDefinition.TaskType.gotHard:
					return textManager.GetText("STR_QUEST_TASK_GOT_HARD");

				case App.Db.QuestDefinition.TaskType.spentSoft:
                    hasShowBtn=false;
					return textManager.GetText("STR_QUEST_TASK_SPENT_SOFT");

				case App.Db.QuestDefinition.TaskType.spentHard:
					return textManager.GetText("STR_QUEST_TASK_SPENT_HARD");

				case App.Db.QuestDefinition.TaskType.unlockedUpgrade:
					// Param is inserted unchanged under the "upgrade" name.
					return textManager.GetText("STR_QUEST_TASK_UNLOCKED_UPGRADE", new string[] { "upgrade", task.Param });

				case App.Db.QuestDefinition.TaskType.boughtHard:
                    hasShowBtn = false;
					return textManager.GetText("STR_QUEST_TASK_BOUGHT_HARD");
				
				case App.Db.QuestDefinition.TaskType.leveledUp:
					// Compared with string.Empty, so only an empty Param picks the generic text; a
					// null Param takes the level branch.
					if (task.Param == string.Empty)
						return textManager.GetText("STR_QUEST_TASK_LEVELED_UP");
					else
						return textManager.GetText("STR_QUEST_TASK_LEVELED_UP_TO_LEVEL", new string[] { "level", task.Param });

				case App.Db.QuestDefinition.TaskType.usedConsumable:
					return textManager.GetText("STR_QUEST_TASK_USED_CONSUMABLE");
				
				case App.Db.QuestDefinition.TaskType.usedFriendMinion:
					return textManager.GetText("STR_QUEST_TASK_USED_FRIEND_CHAMPION");

				case App.Db.QuestDefinition.TaskType.wonMissionPVP:
					return textManager.GetText("STR_QUEST_TASK_WON_MISSION_PVP");

				case App.Db.QuestDefinition.TaskType.wonMissionPVE:
					if (task.Param == string.Empty)
						return textManager.GetText("STR_QUEST_TASK_WON_MISSION_PVE");
					else
						return textManager.GetText("STR_QUEST_TASK_WON_MISSION_PVE_PARAM", new string[] { "mission", Root.Instance.Session.User.Data.Missions[task.Param].Order.ToString() });

				case App.Db.QuestDefinition.TaskType.killedMinionInFaction:
					// The faction is lowercased before insertion, so "North" becomes "north".
					return textManager.GetText("STR_QUEST_TASK_KILLED_MINION_IN_FACTION", new string[] { "faction", task.Param.ToLower() } );

                case App.Db.QuestDefinition.TaskType.killedMinionRanged:
                    hasShowBtn = false;
					// Only the exact string "true" selects ranged; anything else, including "True"
					// or empty, selects close combat.
					if (task.Param=="true")
                        return textManager.GetText("STR_QUEST_TASK_KILLED_MINION_RANGED");
					else
                        return textManager.GetText("STR_QUEST_TASK_KILLED_MINION_CLOSE_COMBAT");
					
				case App.Db.QuestDefinition.TaskType.killedMinion:
					if (task.Param == string.Empty)
						return textManager.GetText("STR_QUEST_TASK_KILLED_MINION");
					else
						return textManager.GetText("STR_QUEST_TASK_KILLED_MINION_NAME", new string[] { "hero", task.Param });

                case App.Db.QuestDefinition.TaskType.killedMinionType:
                    return textManager.GetText("STR_QUEST_TASK_KILLED_MINION_TYPE", new string[] { "type", task.Param });

				case App.Db.QuestDefinition.TaskType.gotMinionWithRarity:
					return textManager.GetText("STR_QUEST_TASK_GOT_MINION_WITH_RARITY", new string[] { "rarity", task.Param });
				
				case App.Db.QuestDefinition.TaskType.gotMinion:
					return textManager.GetText("STR_QUEST_TASK_GOT_MINION");

				case App.Db.QuestDefinition.TaskType.changedPartySize:
					return textManager.GetText("STR_QUEST_TASK_CHANGED_PARTY_SIZE", new string[] { "count", task.Param });

				case App.Db.QuestDefinition.TaskType.gotMissionStar:
					return textManager.GetText("STR_QUEST_TASK_GOT_MISSION_STAR", new string[] { "count", task.Param }); 

				case App.Db.QuestDefinition.TaskType.minionLeveledUp:
					if (task.Param == string.Empty)
						return textManager.GetText("STR_QUEST_TASK_MINION_LEVELED_UP");
					else
						return textManager.GetText("STR_QUEST_TASK_MINION_LEVELED_UP_TO_LEVEL", new string[] { "level", task.Param });

				case App.Db.QuestDefinition.TaskType.playMissionPVP:
					return textManager.GetText("STR_QUEST_TASK_PLAY_MISSION_PVP");

				case App.Db.QuestDefinition.TaskType.appliedSkillRune:
					return textManager.GetText("STR_QUEST_TASK_APPLIED_SKILL_RUNE");

				case App.Db.QuestDefinition.TaskType.gotMinionType:
					return textManager.GetText("STR_QUEST_TASK_GOT_MINION_TYPE", new string[] { "type", task.Param });

				case App.Db.QuestDefinition.TaskType.facebookLogin:
					return textManager.GetText("STR_QUEST_TASK_FACEBOOK_LOGIN");

				case App.Db.QuestDefinition.TaskType.findFacebookFriends:
					return textManager.GetText("STR_QUEST_TASK_FIND_FACEBOOK_FRIENDS");

				case App.Db.QuestDefinition.TaskType.setNick:
					return textManager.GetText("STR_QUEST_TASK_SET_NICK");

				case App.Db.QuestDefinition.TaskType.setChampion:
					return textManager.GetText("STR_QUEST_TASK_SET_CHAMPION");

				case App.Db.QuestDefinition.TaskType.sentFriendRequest:
					return textManager.GetText("STR_QUEST_TASK_SENT_FRIEND_REQUEST");

				case App.Db.QuestDefinition.TaskType.claimedFreeChest:
					return textManager.GetText("STR_QUEST_TASK_CLAIMED_FREE_CHEST");
				
				case App.Db.QuestDefinition.TaskType.wonTrophies:
					return textManager.GetText("STR_QUEST_TASK_WON_TROPHIES"); 
				
				case App.Db.QuestDefinition.TaskType.requestCard:
					return textManager.GetText("STR_QUEST_TASK_REQUEST_CARD");
				
				case App.Db.QuestDefinition.TaskType.donateCard:
					return textManager.GetText("STR_QUEST_TASK_DONATE_CARD");
				
				case App.Db.QuestDefinition.TaskType.useSpell:
				{
					// A null or empty Param gives the any-spell text; otherwise the spell's
					// display name is looked up first and inserted.
					if (!string.IsNullOrEmpty(task.Param))
					{
						string spellName = Ui.TextUtils.GetSpellName(task.Param, textManager);
						return textManager.GetText("STR_QUEST_TASK_USE_SPELL", new string[] { "spellName", spellName});
					}

					return textManager.GetText("STR_QUEST_TASK_USE_ANYSPELL");
				}

				default:
					// Logs the type and returns empty text, leaving hasShowBtn true.
					Dbg.Log.Error("Localization for task type " + task.Type + " undefined!");
					return string.Empty;
			}
		}

		public static App.Db.QuestDefinition.TaskType GetTaskTypeFromString(string taskTypeString)
		{
			// Compares enum member names case-sensitively: "gotSoft" matches, but "GotSoft"
			// reaches the throw below.
			foreach (App.Db.QuestDefinition.TaskType taskType in Enum.GetValues(typeof(App.Db.QuestDefinition.TaskType)))
			{
				if (taskType.ToString() == taskTypeString)
					return taskType;
			}
			throw new InvalidOperationException(taskTypeString + " is not a known quest task.");
		}
	}
}
