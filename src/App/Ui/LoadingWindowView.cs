/*
 * On Init, pins the window rect's edges onto its anchors with zero offsets and resets its scale
 * and position.
 */
using UnityEngine;
using UnityEngine.UI;
using Lib.Ui;
using Lib.Ui.Comp;

namespace App.Ui {
	public class LoadingWindowView : Window {
		public override void Init (object param) {
			RectTransform rect = gameObject.GetComponent <RectTransform> ();
			
			rect.offsetMin = Vector2.zero;
			rect.offsetMax = Vector2.zero;
			
			rect.localScale = Vector3.one;
			rect.localPosition = Vector3.zero;
		}
	}
}
