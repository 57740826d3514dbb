/*
 * Tutorial condition that holds when the window manager reports no current window, or the current
 * window is named "LoadingWindow", which counts as none.
 */
using UnityEngine;
using Lib.Ui;

namespace App.Tut {
    public class NoWindowOpenedCondition : Condition
    {
        public NoWindowOpenedCondition()
        {
        }
        public override bool IsFulfilled()
        {
            var actualWindow = Root.Instance.UiManager.WindowManager.GetActualWindow();
            if (actualWindow == null || actualWindow.Name.Equals("LoadingWindow"))
            {
                return true;
            }
            return false;
        }
    }
}
