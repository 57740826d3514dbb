/*
 * Keeps the loading window alive across scene loads by clearing DestroyOnSceneLoad after the base
 * setup.
 */
using Lib.Ui;
using UnityEngine;

namespace App.Ui {
	public class LoadingWindowController : WindowController {
		protected override void Awake() {
			base.Awake();

			DestroyOnSceneLoad = false;
		}
	}
}
