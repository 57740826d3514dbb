using System;
using System.Collections.Generic;
using System.Linq;
using Lib.Ui;
using Lib.Ui.Comp;
using UnityEngine;

namespace App.Tut
{
	/// <summary>
	/// Tutorial step that disables buttons on scene and top canvases, remembering their states, and
	/// later restores them.
	/// </summary>
	public class EnableAllButtons : TAction
	{
		private bool enabled;
		private Dictionary<CButton, bool> buttonsState = new Dictionary<CButton, bool>();

		public EnableAllButtons (bool enable)
		{
			this.enabled = enable;

		}

		public void SetEnabled(bool state)
		{
			this.enabled = state;
		}

		public override void Perform ()
		{
			base.Perform ();
			// store the state of all cButtons in the Scene_canvas
			if (!enabled) {
				GameObject _topCanvas = GameObject.Find ("TopCanvas");
				var cButtons = Root.Instance.UiManager.Env.SceneCanvas.gameObject.GetComponentsInChildren<CButton>(true);
				if (_topCanvas != null)
				{
					cButtons = cButtons.Concat (_topCanvas.GetComponentsInChildren <CButton>(true)).ToArray();
				}

				for (int i = 0; i < cButtons.Length; i++) {
					// If Messagebox Okay button, skip this. 
				    if (cButtons [i].name.Equals ("BtnMessageOk")) {
						continue;
					}

					// Adding a button already stored throws, so disabling twice on one instance
					// fails.
					buttonsState.Add (cButtons [i], cButtons [i].Interactable);
					if (cButtons [i] != null) {
						cButtons [i].Interactable = enabled;
					}
				}
			} else {
				// restore the state of all cButtons in the Scene_canvas
				foreach (var item in buttonsState) {
					if (item.Key != null) {
						item.Key.Interactable = item.Value;
					}
				}

				// if this handled instance were executed more than once (hypotetically), this acts to enable all of buttons as a fail-safe just in case. 
				if (buttonsState.Count == 0) {
					Array.ForEach (Root.Instance.UiManager.Env.SceneCanvas.gameObject.GetComponentsInChildren <CButton> (true), (x) => x.Interactable = enabled);  
					GameObject _topCanvas = GameObject.Find ("TopCanvas");
					if (_topCanvas != null) {
						Array.ForEach (_topCanvas.GetComponentsInChildren <CButton> (true), (x) => x.Interactable = enabled);
					}
				}
			}
		}

	}
}
