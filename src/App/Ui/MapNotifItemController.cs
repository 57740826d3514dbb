/*
 * Sets up one map notification item. An optional sprite, loaded asynchronously, becomes its icon.
 * Its button is named after the notification type, and a click calls the given callback with
 * param.
 */
namespace App.Ui {

	using System;

	using UnityEngine;
	using UnityEngine.UI;

	using Lib.Ui.Comp;
	using Lib.Ui;

	public class MapNotifItemController : Controller {
		
		public enum MapNotifType {
			CHEST, QUESTS, HERO_UPGRADE
		}

		private MapNotifItemView view;

		public MapNotifItemController() {
		}

		protected override void Awake () {
			base.Awake ();
			this.view = GetComponent <MapNotifItemView> ();
		}

		public void Init(MapNotifType type, Action <string> onClick, string spritePath = null, string param = "") {
			if (spritePath != null) {
				// A null sprite from the loader leaves the icon unchanged, and with no spritePath
				// nothing is loaded.
				StartCoroutine(Root.Instance.AsyncFactory.LoadSprite(spritePath, delegate(Sprite spr) {
					if (spr != null) {
						this.view.Init(spr);
					}
				}));
			}

			this.view.BtnWhole.SetName("BtnMapNotif_" + type.ToString());
			this.view.BtnWhole.onClick.AddListener(() => {
				onClick(param);
			});
		}

	}
}
