/*
 * Tutorial action that opens a named window with a parameter through the context's window manager
 * and keeps the returned controller in WindowController for later steps.
 */
using Lib.Ui;

namespace App.Tut
{
    public class OpenWindowAction: TAction
    {
        public WindowController WindowController;
        private string windowName;
        private object param;
        private bool addBg;
        private UiContext context;

        public OpenWindowAction(string windowName, object param, UiContext context, bool addBg = false)
        {
            this.windowName = windowName;
            this.context = context;
            this.param = param;
            this.addBg = addBg;
        }

        public override void Perform()
        {
            base.Perform();
            WindowController = context.WindowManager.OpenWindow(windowName, param, addBg, false, false);
        }
    }
}
