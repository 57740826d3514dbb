/*
 * A window that makes itself fullscreen on Init and ignores its param.
 */
using Lib.Ui;

namespace App.Ui {
    public class ChestRewardView : Window {

        public override void Init(object param) {
            MakeFullscreen();
        }
    }
}
