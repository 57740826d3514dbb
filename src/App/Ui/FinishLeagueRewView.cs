/*
 * Window view for the league-end transition; it hides the white-out on Awake and stretches to fill
 * its parent on Init.
 */
using UnityEngine;
using Lib.Ui;
using Lib.Ui.Comp;

namespace App.Ui {
	public class FinishLeagueRewView : Window {

		public GameObject WhiteOut;

		protected override void Awake() {
			base.Awake();
			WhiteOut.SetActive(false);
		}

		public override void Init(object param) {
			base.Init(param);

			// kill some margins
			RectTransform rt = gameObject.GetComponent<RectTransform>();
			// Zero offsets make the rect fill its anchors exactly.
			rt.offsetMin = Vector2.zero;
			rt.offsetMax = Vector2.zero;
		}
	}
}
