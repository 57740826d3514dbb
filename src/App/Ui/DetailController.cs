/*
 * Controls a DetailView: Show opens it and activates one bookmark, Hide closes it, and a
 * full-screen image click goes to ClickAction when one is set.
 */
using System;
using Lib.Ui;
using UnityEngine;

namespace App.Ui {
	public class DetailController : Controller {
		public Action ClickAction;

		public DetailView View;

		public BookmarkController BookmarkController;
		public CardDetailInfo DetailInfo;
		public CardSkills Skills;

		public void OnFullScreenImageClick() {
			if(ClickAction != null)
				ClickAction();
		}

		public override void Init() {
			View.Init();
		}

		public void Show(string bookmarkId) {
			this.View.Open();
			this.BookmarkController.SetOneBookMarkActive(bookmarkId);
		}

		public void Hide() {
			this.View.Close();
		}
	}
}
