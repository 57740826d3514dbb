/*
 * Keeps notification items under one panel: added items get unit scale and zero local position,
 * and items are destroyed by child name or all at once.
 */
namespace App.Ui {
	using UnityEngine;

	public class MapNotifView : MonoBehaviour {

		[SerializeField] RectTransform pnlNotif;

		public void AddNotif(GameObject item) {
			var itemRt = item.GetComponent <RectTransform>();
			itemRt.SetParent(this.pnlNotif);
			itemRt.localScale = Vector3.one;
			itemRt.localPosition = Vector3.zero;
		}

		public void RemoveNotif(string name) {
			// The lookup is by the item's GameObject name, such as the ChestNotifItem name
			// MapNotifController gives its item.
			Destroy(this.pnlNotif.FindChild(name).gameObject);
		}

		public void ClearItems() {
			for (var i=0; i< pnlNotif.childCount; i++) {
				Destroy (this.pnlNotif.GetChild (i).gameObject);
			}
		}
	}
}
