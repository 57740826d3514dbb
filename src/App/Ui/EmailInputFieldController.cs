/*
 * Wraps one email entry row. It records the row's index, shows the remove button only on rows
 * after the first, and toggles a warning label that shows a given message.
 */
using System;
using Lib.Ui;
using UnityEngine;
using Lib.Ui.Comp;
using UnityEngine.UI;

namespace App.Ui
{
    public class EmailInputFieldController : Lib.Ui.Controller
    {
        public int Index{ get; private set; }

        public EmailInputFieldView View { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            View = GetComponent<EmailInputFieldView>();
        }

        public void Init(int index)
        {
            Index = index;
            View.Init();
            ShowRemoveBtn();
        }

        public void ShowRemoveBtn()
        {
            // Index 0 is the first row, which gets no remove button.
            View.BtnRemove.gameObject.SetActive(Index>0);
        }

        public void ShowWarningLbl(bool state, string text = "")
        {
            View.LblWrongEmail.text = text;
            View.LblWrongEmail.gameObject.SetActive(state);
        }        
    }
}
