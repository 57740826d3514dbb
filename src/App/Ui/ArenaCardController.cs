/*
 * Forwards a UI click to whatever handler is set in SelectAction, passing this card so one handler
 * can serve many cards.
 */
using System;
using Core;
using UnityEngine;

namespace App.Ui
{
    public class ArenaCardController : MonoBehaviour
    {
        public Action<ArenaCardController> SelectAction;
        public ArenaCardView View;

        #region Callback

        public void OnClick()
        {
            if (SelectAction != null)
            {
                SelectAction(this);
            }
        }
        #endregion
    }
}
