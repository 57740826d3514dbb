/*
 * Shows a yes-or-no prompt whose text and callbacks come from a Param object. Both buttons ask the
 * window manager to close the window first and then run their action. OK can instead defer its
 * action until the view's close animation has finished.
 */
using System;
using Lib.Ui;
using UnityEngine;
using Lib.Ui.Comp;
using UnityEngine.UI;

namespace App.Ui
{
    public class ConfirmationController : WindowController
    {
        public class Param {
            public Action OkAction;
            public Action CancelAction;
            public Action OnCloseAction;
            public string Text;
            public bool ActionAfterCloseAnim;
        }

        private ConfirmationView confView;
        private Param param;

        public override void Init(object param)
        {
            confView = View as ConfirmationView;
            // An object of another type becomes null here rather than throwing.
            this.param = param as Param;
            confView.BtnCancel.BackKeyClick = true;
            confView.BtnCancel.InjectUiContext(Context);
            confView.BtnCancel.onClick.AddListener(() =>
                {
                    // The cancel action runs after the close request, and only if one was given.
                    Close();
                    if(this.param.CancelAction != null)
                    {
                        this.param.CancelAction();
                    }
                });
            confView.BtnOK.onClick.AddListener(() =>
                {
                    Close();
                    // With ActionAfterCloseAnim set, OkAction is attached to the view's
                    // CloseFinished event instead of being run now, so it fires when the close
                    // animation ends.
                    if(this.param.ActionAfterCloseAnim)
                    {
                        View.CloseFinished += (x) => this.param.OkAction();
                    } else if(this.param.OkAction != null) 
                    {
                            this.param.OkAction();
                    }
                    
                });

            confView.Text.text = this.param.Text;
        }

        private void Close() {
            Context.WindowManager.CloseWindow(this.name);
        }
    }
}
