/*
 * Scene controller that, after the base Awake, opens the versus window through the UI manager's
 * window manager.
 */
namespace App.Ui {
    using Lib.Ui;
    using Lib.Ui.Comp;
    using Lib;
    using UnityEngine;
    using UnityEngine.UI;
    using App.Usr.Data;
    using App.Net.Api;
    using App.Db;
	using App.WthOMat;

    public class WthOMatLandingSceneController : UiSceneController {

		protected override void Awake ()
		{
			base.Awake();
			Root.Instance.UiManager.WindowManager.OpenWindow(WthOMatRCUiConfig.Window.WthOMatVersusWindow);
		}


    }
}
