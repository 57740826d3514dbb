/*
 * Shows the win or lose art after a hotseat battle. When either animation ends, the window closes
 * itself and reopens the versus window for the next match. No server request is made in this flow.
 */
namespace App.WthOMat
{
    using Lib.Ui;
    using static App.Vis.BattleVisual;
    using Ui;
    using UnityEngine;

    public class WthOMatWinLoseController : WindowController
    {
        [SerializeField] AnimationHelpController winCntr;
        [SerializeField] AnimationHelpController loseCntr;

        WinLoseView winLoseView;
        BattleResult battleResult;

        protected override void Awake()
        {
            base.Awake();
            winLoseView = View as WinLoseView;
        }

        public override void Init(object param)
        {
            battleResult = param as BattleResult;

            if (battleResult != null)
            {
                winCntr.OnAnimEnd += this.OnAnimationEnd;
                loseCntr.OnAnimEnd += this.OnAnimationEnd;
                winLoseView.Initialize(battleResult.Won);
            }
        }

        public void OnAnimationEnd()
        {
            // Closes this window before opening the versus window.
            Root.Instance.UiManager.WindowManager.CloseWindow(Name);
            Root.Instance.UiManager.WindowManager.OpenWindow(WthOMatRCUiConfig.Window.WthOMatVersusWindow, null, true);
        }
    }
}
