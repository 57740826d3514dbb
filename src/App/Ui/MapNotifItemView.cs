/*
 * Holds a notification item's button and optional icon image; Init sets the icon only when an
 * image is assigned.
 */
namespace App.Ui {

	using UnityEngine;
	using UnityEngine.UI;

	using Lib.Ui;
	using Lib.Ui.Comp;

	public class MapNotifItemView : MonoBehaviour {

		public CButton BtnWhole;
	
		[SerializeField] Image imgIcon;
	
		public void Init(Sprite icon) {
			if (this.imgIcon != null) {
				this.imgIcon.sprite = icon;
			}
		}

	}
}
