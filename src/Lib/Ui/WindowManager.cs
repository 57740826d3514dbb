/*
 * Opens windows from prefabs under WindowsPath, stacks them by canvas sorting order and tracks
 * them in a list whose last entry is the top window. OpenWindow instantiates, parents and orders
 * the window and adds it to the list, then runs the view's Init, the controller's Init and the
 * open animation. CloseWindow removes the window from the list at once and destroys its object
 * when the view's close finishes. Init must run before any window opens, since opening uses the
 * stored UiManager and context.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Lib.Ui.Comp;
using Lib.Ui.Evt;

namespace Lib.Ui
{
    /// <summary>
    /// Opens windows by prefab name (from WindowsPath) on the scene canvas, each on its own canvas
    /// above the last one, and keeps them in opening order; the last one is the actual window.
    /// Sends WindowOpen, WindowOpenFinished, WindowClose and WindowCloseFinisihed with the name.
    /// </summary>
    public class WindowManager : MonoBehaviour, IWindowManager
    {
        public const string WindowsPath = "Prefabs/Ui/Windows/";
        /// <summary>
        /// Each new window's canvas goes ORDER_STEP above the current top window; e.g. a top window
        /// at order T gives T+10, and the next one T+20.
        /// </summary>
        private const int ORDER_STEP = 10;

        public bool UseBlurring { get; set; }

        /// <summary>
        /// Called first in OpenWindow with name, param, addBG and toFrontLayer, before anything is
        /// created.
        /// </summary>
        public Action<string, object, bool, bool> ActionOpenWindowCalled { get; set; }
        public Action<string> ActionCloseWindowCalled { get; set; }

        private UiManager uiManager;
        private UiContext context;
        private readonly List<WindowController> windows = new List<WindowController>();

        public void Init(UiManager uiManager, UiContext context)
        {
            this.uiManager = uiManager;
            this.context = context;
        }

        public WindowController OpenWindow(string name, object param = null, bool addBG = true, bool toFrontLayer = false, bool skipAnim = false)
        {
            if (ActionOpenWindowCalled != null)
                ActionOpenWindowCalled(name, param, addBG, toFrontLayer);
            new Evt.Event(Types.WindowOpen, name).Send();

            GameObject go = context.ResourceManager.Instantiate(WindowsPath + name);
            go.name = name;
            (context.Factory as UiFactory).Resolve(go);

            SceneCanvas sceneCanvas = uiManager.Env.SceneCanvas;
            // toFrontLayer puts the window under the top canvas instead of the top panel.
            go.transform.SetParent(toFrontLayer ? sceneCanvas.TopCanvas.transform : sceneCanvas.TopPanel);
            Canvas canvas = uiManager.InsertCanvas(go);
            // Read before the window is added, so the new window stacks on the previous top
            // window, or on SceneCanvas.TOP_ORDER when none is open.
            canvas.sortingOrder = GetLastWindowCanvasOrder() + ORDER_STEP;

            WindowController window = go.GetComponent<WindowController>();
            window.InjectUiContext(context);
            window.HasBackground = addBG;
            windows.Add(window);

            if (addBG && sceneCanvas.WindowBackground != null)
                sceneCanvas.WindowBackground.Init(window);

            // Subscribed before the view opens, so the finish event is sent for this open.
            window.View.OpenFinished += x => new Evt.Event(Types.WindowOpenFinished, name).Send();
            // The view gets param before the controller's Init, and both run before the open
            // animation starts.
            window.View.Init(param);
            window.Init(param);
            window.View.Open(skipAnim);
            return window;
        }

        /// <summary>
        /// The window leaves the list at once; its object is destroyed when its close finishes.
        /// </summary>
        public void CloseWindow(string name, bool immediately = false)
        {
            // Closes the last window with this name; an unknown name does nothing and sends no
            // events.
            WindowController window = GetWindow(name);
            if (window == null)
                return;

            if (ActionCloseWindowCalled != null)
                ActionCloseWindowCalled(name);
            new Evt.Event(Types.WindowClose, name).Send();

            // Removed before the close animation, so IsOpen and GetActualWindow already ignore a
            // window that is still closing.
            windows.Remove(window);
            window.View.CloseFinished += x =>
            {
                Destroy(x.gameObject);
                new Evt.Event(Types.WindowCloseFinisihed, name).Send();
            };
            window.View.Close(immediately);
        }

        public bool IsOpen(string name)
        {
            return GetWindow(name) != null;
        }

        public WindowController GetActualWindow()
        {
            return windows.Count > 0 ? windows[windows.Count - 1] : null;
        }

        public WindowController GetWindow(string windowName)
        {
            return windows.FindLast(x => x.Name == windowName);
        }

        /// <summary>
        /// The topmost open window whose Window component is full-screen.
        /// </summary>
        public bool ExistsFullScreenWindow(out WindowController fullScreenWindow)
        {
            // Every open window must carry a Window component.
            fullScreenWindow = windows.FindLast(x => x.GetComponent<Window>().FullScreen);
            return fullScreenWindow != null;
        }

        public void CloseAllWindows()
        {
            // The loop ends because each CloseWindow removes the top window at once; windows close
            // from the top down, with immediately set.
            while (windows.Count > 0)
                CloseWindow(GetActualWindow().Name, true);
        }

        public int GetLastWindowCanvasOrder()
        {
            WindowController window = GetActualWindow();
            // With no windows open, the base is SceneCanvas.TOP_ORDER.
            return window != null ? window.GetComponent<Canvas>().sortingOrder : SceneCanvas.TOP_ORDER;
        }

        public int GetWindowsCount()
        {
            return windows.Count;
        }

        /// <summary>
        /// Unity calls this after a scene load; FindAll returns a copy, so closing windows during
        /// the loop does not disturb it.
        /// </summary>
        private void OnLevelWasLoaded(int level)
        {
            foreach (WindowController window in windows.FindAll(x => x.DestroyOnSceneLoad))
                CloseWindow(window.Name, true);
        }
    }
}
