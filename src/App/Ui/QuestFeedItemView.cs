/*
 * Shows a quest feed icon, its button and an alert image.
 */
namespace App.Ui {

	using UnityEngine;
	using UnityEngine.UI;
	using System;

	using Lib.Ui.Comp;
	using Lib.Ui;

	public class QuestFeedItemView : MonoBehaviour {

		public Image ImgIcon;
		public CButton BtnMain;

		[SerializeField] Image imgAlert;

		public void Init(Sprite icon, Action onClick) {
			// The image object takes the sprite's name, which QuestFeedItemController compares to
			// decide whether to reload. Old listeners are removed so only the latest click action
			// runs.
			this.ImgIcon.name = icon.name;
			this.ImgIcon.sprite = icon;
			this.BtnMain.onClick.RemoveAllListeners();
			this.BtnMain.onClick.AddListener(() => {
				onClick();
			});
		}

		public void SetAlert(bool alert) {
			this.imgAlert.gameObject.SetActive(alert);
		}


	}

}
