using UnityEngine;
using System;

using Lib.Res;

namespace Lib.Ui
{
    public interface IWindowManager
    {
        bool UseBlurring { get; set; }

        /// <summary>
        /// This is a settable Action, not an event, so assigning with = drops every handler added
        /// earlier. Use += to add one.
        /// </summary>
        Action<string, object, bool, bool> ActionOpenWindowCalled { get; set; }
        /// <summary>
        /// The same applies here: = replaces, += adds.
        /// </summary>
        Action<string> ActionCloseWindowCalled { get; set; }

        /// <summary>
        /// immediately defaults to false.
        /// </summary>
        void CloseWindow(string name, bool immediately = false);

        bool IsOpen(string name);

        /// <summary>
        /// addBG defaults to true, while toFrontLayer and skipAnim default to false.
        /// </summary>
        WindowController OpenWindow(string name, object param = null, bool addBG = true, bool toFrontLayer = false, bool skipAnim = false);

        WindowController GetActualWindow();

        WindowController GetWindow(string windowName);

        bool ExistsFullScreenWindow(out WindowController fullScreenWindow);

        /// <summary>
        /// Call this if you loaded a new scene and don't care about windows closing animations.
        /// This ensures that network reconnection window will be on top of everything.
        /// </summary>
        void CloseAllWindows();

        int GetLastWindowCanvasOrder();

        int GetWindowsCount();
    }
}
