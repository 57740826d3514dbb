/*
 * Keeps the map's quest feed in step with the user's quest progress. UpdateQuests walks the
 * progress entries in order and shows at most two Static, one Daily and one Weekly quest. It
 * reuses existing item controllers, creates new ones when it runs out, and hides any left over.
 * Each item shows an alert while its quest is unseen or completed. Clicking an item marks its
 * quest seen, saves the seen list as a comma-joined string, and opens the quest info window with
 * that item's quest, progress, position and index.
 */
namespace App.Ui {
	using UnityEngine;
	using System.Collections.Generic;
	using System;

	using Lib;
	using Lib.Ui;
	using Lib.Ui.Comp;
	using App.Net.Api;

	public class QuestFeedController : Controller {

		[SerializeField] QuestWindowController QuestInfoCntr;

		GameObject questFeedItemRes;
		List <string> seenQuests;
		List <QuestFeedItemController> quests;

		protected override void Awake() {
			base.Awake ();
			this.quests = new List <QuestFeedItemController> ();
		}

		/// <summary>
		/// Loaded from saved data on first read. The setter writes the whole list back, so callers
		/// change the list and then assign it to save it.
		/// </summary>
		private List<string> SeenQuests {
			get {
				if (this.seenQuests == null) {
					var sav = Root.instance.DataSaver;
					if (sav.HasKey(RCUiConfig.DataKey.SeenQuests)) {
						this.seenQuests = new List<string>(sav.GetString(RCUiConfig.DataKey.SeenQuests).Split(','));
					} else {
						this.seenQuests = new List<string>();
					}
				}
				return this.seenQuests;
			}
			set {
				Root.instance.DataSaver.Save(RCUiConfig.DataKey.SeenQuests, string.Join(",", value.ToArray()));
				this.seenQuests = value;
			}
		}

		public void UpdateQuests() {
			// allowed quest types
			var qTypes = new Dictionary<string, int> {
				{"Static", 2},
				{"Daily", 1},
				{"Weekly", 1},
			};
			var _cnt = 0;
			for (int i=0; i< Context.User.QuestProgress.Progress.Count; i++) {
				var qId = Context.User.QuestProgress.Progress[i].Id;
				var q = Context.User.Data.Quests[qId];
				if (qTypes.ContainsKey(q.QuestType) && qTypes[q.QuestType] > 0) {
					qTypes[q.QuestType]--;

					if (_cnt < quests.Count) {
						// The click lambda needs its own copy, because capturing _cnt would read
						// its value after the loop has finished.
						var index = _cnt;
						quests[_cnt].gameObject.SetActive (true);
						this.quests[_cnt].Init(q, Context.User.QuestProgress.Progress[i].TaskProgress, () => {
							this.OnQuestClick(this.quests[index]);
						});
						this.quests [_cnt].SetAlert (!this.SeenQuests.Contains(q.Id) || Context.User.Data.Utils.IsQuestCompleted(Context.User, q.Id));
					} else {
						AddQuest(q, Context.User.QuestProgress.Progress[i].TaskProgress);
					}
					_cnt++;
				}
			}
			// Items past the last filled slot are hidden rather than destroyed, so a later update
			// can reuse them.
			for (int i=_cnt; i< this.quests.Count; i++) {
				this.quests[i].gameObject.SetActive(false);
			}
		}

		private void AddQuest(Db.QuestDefinition quest, List <int> progress) {
			if (this.questFeedItemRes == null) {
				this.questFeedItemRes = Context.ResourceManager.LoadPrefab("Prefabs/Ui/Components/Menu/MapScene/QuestFeedItem");
			}
			var item = Instantiate(this.questFeedItemRes);
			var itemCntr = item.GetComponent<QuestFeedItemController>();
			itemCntr.InjectUiContext(Context);
			itemCntr.Init(quest, progress, () => { this.OnQuestClick(itemCntr); });
			itemCntr.SetAlert(!this.SeenQuests.Contains(quest.Id) || Context.User.Data.Utils.IsQuestCompleted(Context.User, quest.Id));

			var itemRt = item.GetComponent<RectTransform>();
			itemRt.SetParent(this.transform);
			itemRt.localScale = Vector3.one;
			itemRt.localPosition = Vector3.zero;

			this.quests.Add(itemCntr);
		}

		private void OnQuestClick(QuestFeedItemController questCntr) {
			this.SeenQuests.Add(questCntr.Quest.Id);
			// Assigning the list to itself runs the setter, which saves it.
			this.SeenQuests = this.SeenQuests;
			questCntr.SetAlert(false);
			var index = this.quests.FindIndex(x => ReferenceEquals(x, questCntr));
			this.QuestInfoCntr.Init (new QuestWindowController.QuestParams { Quest= questCntr.Quest, Progress = questCntr.Progress, FeedPos = questCntr.transform.position, Index = index});
		}

	}

}
