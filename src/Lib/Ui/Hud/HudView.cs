/*
 * A HUD view that, after the base reparenting, resets its scale to one and its anchored position
 * to zero.
 */
using Lib.Ui.Comp;
using UnityEngine;
using UnityEngine.UI;

namespace Lib.Ui.Hud
{
	public class HudView : Component 
	{
		public override void SetParent (RectTransform parent)
		{
			base.SetParent (parent);
			(this.transform as RectTransform).localScale = Vector3.one;
			(this.transform as RectTransform).anchoredPosition = Vector3.zero;
		}
	}
}
