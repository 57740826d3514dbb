/*
 * A window holding the back button for the EULA page. Init stretches its RectTransform to fill its
 * parent with zero offsets, unit scale and zero local position.
 */
using UnityEngine;
using Lib.Ui;

namespace App.Ui
{
	public class EulaView : Window 
	{
		public Lib.Ui.Comp.CButton BtnBack;

		public override void Init(System.Object param)
		{
			RectTransform rectTranform = gameObject.GetComponent<RectTransform>();
			rectTranform.offsetMin = new Vector2(0, 0);
			rectTranform.offsetMax = new Vector2(0, 0);
			rectTranform.localScale = Vector3.one;
			rectTranform.localPosition = Vector3.zero;
		}
	}
}
