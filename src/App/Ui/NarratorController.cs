/*
 * Shows a narrator dialog. Init hands the Param's placement, emotion, text and tap hint to
 * NarratorView. It then either wires the view's button as an OK button or marks the window to
 * ignore raycasts.
 */
using UnityEngine;
using System;
using App.Ui;
using Lib.Ui;


namespace App.Ui
{
    public class NarratorController : WindowController
    {
        public enum NaratorType
        {
            UP_LEFT,
            UP_RIGHT,
            DOWN_RIGHT
        }

        public enum NaratorEmotion
        {
            HAPPY,
            NEUTRAL,
            OOO,
            GOOD,
            FEAR
        }

        /// <summary>
        /// Init payload. Init casts its argument to this type and reads its fields directly.
        /// </summary>
        public class Param
        {
            public NaratorType Type;
            public NaratorEmotion Emotion;
            public string Text;
            public bool TapToContinue;
            public bool UseOkButton;
            public bool CloseWindow;
            public Action OkAction;
        }

        private NarratorView naratorView;

        public override void Init(object param)
        {
            naratorView = View as NarratorView;
            if (param != null)
            {

                Param p = param as Param;
                naratorView.Init(p.Type, p.Emotion, p.Text, p.TapToContinue);
                if (p.UseOkButton)
                {
                    // With an OK button the window has to receive clicks, so any IgnoreRaycast
                    // component on it is removed.
                    IgnoreRaycast ignore = gameObject.GetComponent<IgnoreRaycast>();
                    if (ignore != null)
                    {
                        Destroy(ignore);
                    }

                    // Clearing first keeps a repeated Init from stacking click handlers on the
                    // same button.
                    naratorView.Button.onClick.RemoveAllListeners();
                    naratorView.Button.onClick.AddListener(() =>
                    {
                        if (p.CloseWindow)
                        {
                            Root.Instance.UiManager.WindowManager.CloseWindow(Name);
                        }

                        if (p.OkAction != null)
                        {
                            p.OkAction();
                            // Clearing the delegate after the first call means later clicks can
                            // still close the window, but they don't rerun the action.
                            p.OkAction = null;
                        }
                    });

                }
                else
                {
                    // Without an OK button the window is set to ignore raycasts.
                    gameObject.AddComponent<IgnoreRaycast>();
                }
            }

          
        }


    }
}
