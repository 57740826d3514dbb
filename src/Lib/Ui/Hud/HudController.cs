/*
 * Controls the HUD object. ShowHUD deactivates the GameObject only for HM_ALL_HIDDEN and activates
 * it for every other mode, leaving finer handling to overrides. SetParent moves the HUD under a
 * new RectTransform, resets its scale and position and, while active, switches the parent's Canvas
 * off for one frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Lib.Ui.Comp;
using System.Collections.Generic;

namespace Lib.Ui.Hud
{
	public class HudController : Controller
	{
		#region HudMode

		public enum HudMode
		{
			HM_ALL_HIDDEN = 0, // all hidden
			HM_ALL_VISIBLE = 1, // all visible
			HM_NO_STAMINA = 2, // no stamina
			HM_NO_MEDALS = 3, // no medals info
			HM_PVP = 4,
		}

		public Hud.HudView View { get; private set; }

		public virtual void ShowHUD(HudMode mode)
		{
			this.gameObject.SetActive(mode != HudMode.HM_ALL_HIDDEN);
		}

		#endregion

		protected override void Awake ()
		{
			base.Awake ();
			View = GetComponent<Hud.HudView> ();

		}

		public void SetParent(RectTransform tr){
			this.transform.SetParent (tr);
			this.transform.localScale = Vector3.one;
			(this.transform as RectTransform).anchoredPosition = Vector3.zero;
            // A coroutine can't start on an inactive GameObject, so the canvas toggle runs only
            // when the HUD is active.
            if (this.gameObject.activeSelf)
            {
                StartCoroutine(this.CanvasRefreshFixCoroutine());
            }
		}

		private IEnumerator CanvasRefreshFixCoroutine()
		{
			// The new parent must carry a Canvas. It is disabled until the end of the frame and
			// then enabled again.
			var c = this.transform.parent.gameObject.GetComponent<Canvas> ();
			c.enabled = false;
			yield return new WaitForEndOfFrame();
			c.enabled = true;
		}
	}
}
