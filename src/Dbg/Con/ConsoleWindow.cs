/*
 * Debug console that draws a row of buttons, one per sub-window, and shows at most one sub-window
 * at a time. AddSubWindow creates a child object with the given component type, initialises it
 * with the main rectangle and rebuilds the button models. Each GUI pass then draws the buttons and
 * the active sub-window. Clicking a button opens its sub-window, and clicking the open one again
 * closes it.
 */
using System;
using App;
using Lib;
using UnityEngine;
using System.Collections.Generic;

namespace Dbg.Con
{
    public class ConsoleWindow : MonoBehaviour, IConsoleWindow
    {
        private class ButtonModel
        {
            public string Name;
            public Vector2 Size;
            public Action<ButtonModel> ActionToPerform;
        }

        private const float EGDE_GAP = 5f;
        private const float WINDOW_GAP = 45f;
        private const float BUTTON_WIDTH = 100f;
        private const float BUTTON_HEIGHT = 40f;

        private Rect mainRect;
        private List<ConsoleSubWindow> subWindows;

        private List<ButtonModel> buttonModels;

        /// <summary>
        /// -1 means no sub-window is open; any other value is an index into subWindows.
        /// </summary>
        private int activeWindow = -1;

        public static ConsoleWindow CreateInstance ()
        {
            // Instantiates the console prefab through the root's resource manager, so
            // Root.Instance must already exist.
            return Root.Instance.Res.Instantiate<ConsoleWindow> ("Prefabs/Lib/Dbg/Console/ConsoleWindow");
        }

        public ConsoleSubWindow AddSubWindow(Type subWindowType, string name)
        {
            var subWindowGameObject = new GameObject("SubWindow " + subWindowType.Name);
            subWindowGameObject.transform.SetParent(transform);

            // subWindowType must derive from ConsoleSubWindow. Otherwise the cast yields null and
            // setting Name throws.
            ConsoleSubWindow subWindow = subWindowGameObject.AddComponent(subWindowType) as ConsoleSubWindow;
            subWindow.Name = name;

            subWindows.Add(subWindow);

            subWindow.Init(mainRect);

            Refresh ();

            return subWindow;
        }

        void Awake()
        {
            // Screen size is read once, here. On a 1920x1080 screen this gives x 5, y 50, width
            // 1910 and height 1080 - 5 - 45 = 1030.
            mainRect = new Rect(EGDE_GAP, 50f, Screen.width - 2 * EGDE_GAP, Screen.height - EGDE_GAP - WINDOW_GAP);
            subWindows = new List<ConsoleSubWindow>();
            buttonModels = new List<ButtonModel>(subWindows.Count);
        }

        /// <summary>
        /// Rebuilds every model from the current sub-windows. All models share OnButtonAction and a
        /// 100x40 size.
        /// </summary>
        void Refresh ()
        {
            buttonModels.Clear ();
            for (int i = 0; i < subWindows.Count; i++)
            {
                buttonModels.Add (new ButtonModel () {
                    Name = subWindows[i].Name,
                    ActionToPerform = OnButtonAction,
                    Size = new Vector2 (BUTTON_WIDTH, BUTTON_HEIGHT)
                });
            }
        }

        void OnDrawButtons()
        {
            float x = mainRect.x;
            // Buttons sit WINDOW_GAP above the main rectangle, at y 5, laid out left to right. For
            // example, the third button starts at x 5 + 200 = 205.
            float y = mainRect.y - WINDOW_GAP;

            for (int i = 0; i < buttonModels.Count; i++)
            {
                var model = buttonModels[i];
                if (GUI.Button (new Rect (x, y, model.Size.x, model.Size.y), model.Name))
                {
                    model.ActionToPerform (model);
                }
                x += model.Size.x;
            }
        }

        void OnGUI()
        {
            OnDrawButtons ();

            OnDrawActiveSubWindow ();

		}

        void OnButtonAction(ButtonModel buttonModel)
        {
            // Finds the first sub-window with the button's name, so sub-windows with the same name
            // all open the first one.
            var subWindowIndex = subWindows.FindIndex (x => x.Name == buttonModel.Name);

            // Clicking the open window's button hides it and sets the index back to -1. Any other
            // button makes its window the open one.
            if (subWindowIndex == activeWindow)
            {
                subWindows [activeWindow].IsVisible = false;
                activeWindow = -1;
            } 
            else
            {
                activeWindow = subWindowIndex;
                subWindows[activeWindow].IsVisible = true;
            }
        }

        void OnDrawActiveSubWindow ()
        {
            if (activeWindow != -1)
            {
                ConsoleSubWindow subWindow = subWindows[activeWindow];

                var subWindowRect = new Rect(mainRect.x, mainRect.y, subWindow.Size.x, subWindow.Size.y);
                // The active index also serves as the GUI window id. The window is placed at the
                // main rectangle's corner with the sub-window's own Size.
                GUI.Window (activeWindow, subWindowRect, subWindow.OnDraw, subWindow.Name);

            }
        }
    }
}
