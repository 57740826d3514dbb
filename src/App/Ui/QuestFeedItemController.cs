/*
 * Binds one quest feed item to a quest definition and its task progress, and keeps both for the
 * click handler to pass on.
 */
namespace App.Ui {

	using UnityEngine;
	using System.Collections.Generic;
	using System;

	using Lib.Ui.Comp;
	using Lib.Ui;

	public class QuestFeedItemController : Controller {

		private QuestFeedItemView view;

		public Db.QuestDefinition Quest { get; private set; }
		public List <int> Progress { get; private set; }

		protected override void Awake () {
			base.Awake ();
			this.view = GetComponent <QuestFeedItemView>();
		}

		public void Init(Db.QuestDefinition quest, List<int> progress, Action onClick) {
			Quest = quest;
			Progress = progress;

			// The portrait is loaded, and the click action set, only when the icon's name differs
			// from img_ plus the lowercased quest icon; otherwise the earlier click action stays.
			if (!view.ImgIcon.name.Equals("img_" + quest.QuestIcon.ToLower())) {
				StartCoroutine(Root.Instance.AsyncFactory.Ui.GetCardPortrait(quest.QuestIcon, 1, delegate(Sprite spr) {
					view.Init(spr, onClick);
				}, this.view.ImgIcon));
			}
			this.view.BtnMain.SetName("Quest_" + quest.Id);
		}

		public void SetAlert(bool alert) {
			this.view.SetAlert(alert);
		}


	}
}
